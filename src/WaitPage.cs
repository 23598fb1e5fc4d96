/*
 * A transition page that shows a spinning icon and a percentage. The constructor gets the shared
 * ProgressViewModel, and InitView binds its "Progress" value to SetProgress. Update then turns the
 * icon every frame.
 */
using System;
using System.Timers;
using DG.Tweening;
using SELBETO;
using SELBETO.UI;
using Timer = System.Timers.Timer;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 过渡界面
/// </summary>
[CustomUIClass("WaitPage", typeof(WaitPage))]
public class WaitPage : CommonUIBase
{
    private Text progressText;
    private Transform icon;
    private ProgressViewModel progressViewModel;

    public WaitPage()
    {
        UIDisType.mUIViewType = UIViewType.Popup;
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.WithBg;
        
        progressViewModel = ViewModelBinder.Get<ProgressViewModel>();
    }

    private RectTransform rect;
    public override void InitView()
    {
        base.InitView();

        icon = UIObject.transform.FindChildByName("Icon");
        progressText = UIObject.GetComponentInChildren<Text>();

        // The binding starts in InitView, after progressText is found. The text starts at "0%"
        // until the first change arrives.
        progressViewModel.Bind<float>("Progress", SetProgress);
        progressText.text = "0%";
    }

    void LoginEvent()
    {
    }


    public override void Update()
    {
        base.Update();

        // The rotation is a fixed 4 degrees per frame, so the spin speed depends on the frame
        // rate.
        icon.transform.Rotate(0, 0, -4);
    }


    void SetProgress(float _old, float _new)
    {
        // The new value is read as a fraction and truncated: 0.456 becomes 45, shown as "45%".
        if (progressText !=null)
            progressText.text = ((int) (_new*100)).ToString() + "%";
    }
}
