/*
 * A popup that lists videos as thumbnail panels. UpdateView takes a List<VideoInfo>, clones a
 * template panel for each entry, and caches Camera.main. ShowView and HideView disable and
 * re-enable that camera and send the camera lock and unlock messages. Clicking a panel asks the UI
 * to show VideoPlayerWindow with that video's path.
 */
using System;
using System.Collections.Generic;
using SELBETO;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 视频列表界面
/// </summary>
[CustomUIClass("VideoListWindow", typeof(VideoListWindow))]
public class VideoListWindow : CommonUIBase
{
    private IImageOperation imageOperation;
    string imagePath = "";
    Camera mainCam;

    public VideoListWindow()
    {
        UIDisType.mUIViewType = UIViewType.Popup;
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.None;
        // The image loader comes from the service context in the constructor, so it is available
        // before InitView.
        imageOperation = SimpleContext.Get<IImageOperation>();
    }

    Transform btn_thumb;
    List<GameObject> panelList = new List<GameObject>();

    public override void InitView()
    {
        base.InitView();
        imagePath = PathUtil.GetStreamingAssetsPath();

        btn_thumb = Util.FindChildTrans(UIObject, "ThumbImagePanel");

        RegistButtonClickEvent("Button_关闭", p => { HideSelf(null); });
    }

    public override void ShowView(System.Action _action = null)
    {
        base.ShowView(_action);
        // mainCam is assigned in UpdateView, so UpdateView must have run before the window is
        // shown.
        mainCam.enabled = false;
        ManagerCenter.Dispatch(AreaCode.CAMERA, "CAM_LOCK");
    }

    public override void HideView(System.Action _action = null)
    {
        base.HideView(_action);
        mainCam.enabled = true;
        ManagerCenter.Dispatch(AreaCode.CAMERA, "CAM_UNLOCK");
        // Hiding destroys the panels. Because of this, each UpdateView after a show adds its
        // panels to an empty list; repeated UpdateView calls without a hide add more panels.
        Clear();
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);

        // The list is read from the base's UIData after base.UpdateView, not from the parameter.
        // Data that is not a List<VideoInfo> yields null, and no panels are made.
        var _videoInfos = UIData as List<VideoInfo>;

        CreatePanelList(_videoInfos);

        mainCam = Camera.main;
    }

    /// <summary>
    /// 创建视频列表的面板
    /// </summary>
    /// <param name="videoInfos"></param>
    public void CreatePanelList(List<VideoInfo> videoInfos)
    {
        if (videoInfos == null)
        {
            return;
        }

        foreach (var item in videoInfos)
        {
            CreatePanel(item);
        }
    }

    protected void CreatePanel(VideoInfo _videoInfo)
    {
        var _imgPanel = GameObject.Instantiate(btn_thumb.gameObject);
        panelList.Add(_imgPanel);
        _imgPanel.gameObject.SetActive(true);
        _imgPanel.transform.SetParent(btn_thumb.parent);
        _imgPanel.transform.localScale = Vector3.one;
        _imgPanel.GetComponentInChildren<Text>().text = _videoInfo.Name;
        _imgPanel.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The video's Path becomes the data for VideoPlayerWindow, which turns it back into a
            // string with ToString.
            ManagerCenter.Dispatch(AreaCode.UI, "UI_SHOW", new MessageData<object, object>("VideoPlayerWindow", _videoInfo.Path));
        });

        // Thumb is appended directly to the streaming assets path. The sprite is loaded in a
        // coroutine run on the UIManager singleton and set on the panel's "Button_Preview" image
        // when it arrives.
        var loadtexture = imageOperation.LoadAsynSprite(imagePath + _videoInfo.Thumb, null, s =>
        {
            Util.FindChildTrans(_imgPanel, "Button_Preview").GetComponent<Image>().sprite = s;
        });
        MonoSingleton<UIManager>.Instance.StartCoroutine(loadtexture);
    }

    private void Clear()
    {
        foreach (var item in panelList)
        {
            GameObject.Destroy(item);
        }

        panelList.Clear();

        // The camera is re-enabled here too, so Dispose leaves it on even if HideView did not run.
        mainCam.enabled = true;
        GC.Collect();
    }

    public override void Dispose()
    {
        base.Dispose();
        Clear();
    }
}
