/*
 * A popup video player built on an IVideoController from the service context. UpdateView
 * initializes the controller and stores the path. ShowView chains an open-and-play step onto its
 * callback. While the window is visible, Update calls the controller's OnUpdate, and the
 * controller reports progress back through the slider and time label callbacks. Play and pause are
 * shown or hidden by setting their scale to one or zero. Full screen switches the rect's offsets
 * between zero and the values captured in InitView.
 */
using System;
using SELBETO;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 视频播放窗口
/// </summary>
[CustomUIClass("VideoPlayerWindow", typeof(VideoPlayerWindow))]
public class VideoPlayerWindow : CommonUIBase
{
    GameObject btn_fullscreen;
    GameObject btn_close;
    GameObject btn_play;
    GameObject btn_pause;

    Slider slider;

    Text timeLabel;

    private bool isFullScreen;
    private Vector2 offsetMin;
    private Vector2 offsetMax;
    private RectTransform windowRect;

    private GameObject warningText;


    private IVideoController videoContoller;

    public VideoPlayerWindow()
    {
        UIDisType.mUIViewType = UIViewType.Popup;
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.WithBg;

        videoContoller = SimpleContext.Get<IVideoController>();
    }

    public override void InitView()
    {
        base.InitView();
        windowRect = UIObject.GetComponent<RectTransform>();
        isFullScreen = false;
        // The layout offsets are saved once at init, so FullScreen(false) can restore the windowed
        // size.
        offsetMin = windowRect.offsetMin;
        offsetMax = windowRect.offsetMax;

        var panel = videoContoller.GetVideoPanel(UIObject);

        warningText = Util.FindChildTrans(UIObject, "WarningText").gameObject;

        btn_close = Util.FindChildTrans(UIObject, "Button_关闭").gameObject;

        btn_play = Util.FindChildTrans(UIObject, "Button_播放").gameObject;
        btn_pause = Util.FindChildTrans(UIObject, "Button_暂停").gameObject;
        btn_fullscreen = Util.FindChildTrans(UIObject, "Button_全屏切换").gameObject;

        slider = UIObject.GetComponentInChildren<Slider>();
        timeLabel = Util.FindChildTrans(UIObject, "TimeText").GetComponent<Text>();

        RegistButtonClickEvent(btn_close, p => { HideSelf(null); });
        RegistButtonClickEvent(btn_pause, p =>
        {
           // The pause button shows the play button but leaves the slider visible. Clicking the
           // video panel instead also hides the slider.
           videoContoller.OnPause();
           btn_play.transform.localScale = Vector3.one;
        });

        RegistButtonClickEvent(btn_fullscreen, p =>
        {
            // FullScreen receives the new state before the flag is flipped, so the flag always
            // matches the layout that was applied.
            FullScreen(!isFullScreen);
            isFullScreen = !isFullScreen;
        });

        RegistButtonClickEvent(panel, p =>
        {
            if (videoContoller.IsPlaying)
            {
                videoContoller.OnPause();
                btn_play.transform.localScale = Vector3.one;
                slider.enabled = false;
                slider.transform.localScale = Vector3.zero;
            }
        });
        RegistButtonClickEvent(btn_play, p =>
        {
            if (videoContoller.IsPause)
            {
                videoContoller.OnPlay();
                btn_play.transform.localScale = Vector3.zero;
                slider.enabled = true;
                slider.transform.localScale = Vector3.one;
            }
        });
        
        // Seeking happens both at the start of a drag and during it, using the slider's current
        // value.
        RegistButtonEvent("Slider", EventTriggerType.OnBeginDrag, p => { videoContoller.OnSeek(slider.value); });
        RegistButtonEvent("Slider", EventTriggerType.OnDrag, p => { videoContoller.OnSeek(slider.value); });

        videoContoller.OnMediaPositionChanged = (o) => { slider.value = o; };
        // The label shows the current time over the total media length, both formatted by
        // GetVideoTimeText.
        videoContoller.OnMediaTimeChanged = (o) =>
        { timeLabel.text = GetVideoTimeText(o) + "/" + GetVideoTimeText(videoContoller.GetMediaLength); };
    }

    public override void Dispose()
    {
        videoContoller.OnClose();

        // The callbacks are cleared after the controller is closed, so they do not touch this
        // window's slider and label once it is disposed.
        videoContoller.OnMediaPositionChanged = null;
        videoContoller.OnMediaTimeChanged = null;
        base.Dispose();
    }

    private string _videoPath = string.Empty;

    public override void ShowView(System.Action _action = null)
    {
        // The delegate is added to the callback passed to base.ShowView. A missing path only logs
        // a warning. The slider is shown only if OnOpenAndPlay reports success.
        _action += delegate
        {
            if (string.IsNullOrEmpty(_videoPath))
            {
                Debug.LogWarning("视频地址为空！");
                return;
            }

            if (videoContoller.OnOpenAndPlay(_videoPath))
            {
                slider.enabled = true;
                slider.transform.localScale = Vector3.one;
            }
        };

        // Every show starts in windowed mode, whatever mode the window was last in.
        isFullScreen = false;
        FullScreen(isFullScreen);
        base.ShowView(_action);
    }

    public override void HideView(System.Action _action = null)
    {
        videoContoller.OnClose();
        // Hiding resets the controls: the play button is hidden and the slider is shown, ready for
        // the next video.
        btn_play.transform.localScale = Vector3.zero;
        slider.enabled = true;
        slider.transform.localScale = Vector3.one;

        base.HideView(_action);
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);

        videoContoller.OnInit();
        // Null data keeps the previously stored path.
        if (_uiData != null)
            _videoPath = _uiData.ToString();
        Debug.Log("视频地址：" + _videoPath);
    }

    private void FullScreen(bool _fullscreen)
    {
        if (_fullscreen)
        {
            windowRect.offsetMin = Vector2.zero;
            windowRect.offsetMax = Vector2.zero;
        }
        else
        {
            windowRect.offsetMin = offsetMin;
            windowRect.offsetMax = offsetMax;
        }
    }

    public override void Update()
    {
        base.Update();

        videoContoller.OnUpdate();
    }

    /// <summary>
    /// Turns a millisecond value into a minutes:seconds string. For example, 125000 gives 125 s, so
    /// minute 2 and second 5, padded to "02" and "05", producing "02:05". The arguments are already
    /// padded strings.
    /// </summary>
    private String GetVideoTimeText(float _time)
    {
        float minute = Mathf.Floor(_time * 0.001f / 60);
        float second = Mathf.Floor(_time * 0.001f % 60);

        var sMinute = (minute < 10 ? "0" : "") + minute.ToString("F0");
        var sSecond = (second < 10 ? "0" : "") + second.ToString("F0");

        return string.Format("{0:D2}:{1:D2}", sMinute, sSecond);
    }
}
