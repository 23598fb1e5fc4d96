/*
 * A popup that shows a text tip, slides it in, and hides it again after a delay. UpdateView sets
 * the text and calls Open, which fades and slides the window in. When each tween finishes it
 * starts a timer, and Update counts that timer up. Once it passes three seconds, Close slides the
 * window up and fades it out.
 */
using System.Timers;
using DG.Tweening;
using SELBETO;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示窗口
/// </summary>
[CustomUIClass("TipWindow", typeof(TipWindow))]
public class TipWindow : CommonUIBase
{
    private Text guidText;
    private bool isClose = false;
    private float time = 0;

    private Tweener closeTweener;

    public TipWindow()
    {
        UIPath = "Common";
        UIDisType.mUIViewType = UIViewType.Popup;
        UIDisType.mUIViewMode = UIViewMode.NoNeedBack;
        UIDisType.mUIPierceType = UIPierceType.None;
    }

    public override void InitView()
    {
        base.InitView();

        guidText = UIObject.GetComponentInChildren<Text>();
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);
        // The view is shown even when there is no data, but nothing is written or animated in that
        // case.
        base.ShowView(null);

        if (_uiData == null)
        {
            return;
        }

        guidText.text = _uiData.ToString();

        Open();
    }

    private void Open()
    {
        isClose = false;
        time = 0;
        // Any close tween still running is killed so it does not fight the new show tweens.
        if (closeTweener != null)
        {
            closeTweener.Kill(false);
        }

        // Both tweens end by setting isClose and resetting time. The slide takes 0.5 s and the
        // fade 0.2 s, so the slide's completion restarts the count.
        UIObject.GetComponent<CanvasGroup>().DOFade(1, 0.2f).OnComplete(() =>
        {
            isClose = true;
            time = 0;
        });

        UIObject.transform.GetComponent<RectTransform>().DOAnchorPosY(-55, 0.5f).OnComplete(() =>
        {
            isClose = true;
            time = 0;
        });

    }

    private void Close()
    {
        closeTweener = UIObject.transform.GetComponent<RectTransform>().DOAnchorPosY(45, 0.5f);
        closeTweener = UIObject.GetComponent<CanvasGroup>().DOFade(0, 0.2f);
    }

    public override void Update()
    {
        if (isClose)
        {
            time += Time.deltaTime;
            // The delay comes from the timer: the tip starts closing about 3.5 s after Open, which
            // is the 0.5 s slide plus more than 3 s of countdown.
            if (time > 3)
            {
                Close();
                time = 0;
                isClose = false;
            }
        }
    }
}
