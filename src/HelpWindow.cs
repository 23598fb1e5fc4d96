/*
 * Popup help window with a main button that does one of two things. If a help video path is set,
 * it sends a UI_SHOW message naming VideoPlayerWindow along with that path. Otherwise the button
 * just closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using SELBETO;

[CustomUIClass("HelpWindow", typeof(HelpWindow))]
public class HelpWindow : CommonUIBase
{
    private string videoPath;

    private Text buttonText;
    private GameObject buttonGo;

    #region 构造函数
    public HelpWindow()
    {
        UIDisType.mUIViewType = SELBETO.UI.UIViewType.Popup;
        UIDisType.mUIViewMode = SELBETO.UI.UIViewMode.Normal;
        UIDisType.mUIPierceType = SELBETO.UI.UIPierceType.WithBg;
    }
    #endregion

    #region 方法
    #region UI基类
    public override void InitView()
    {
        base.InitView();

        buttonGo = UIObject.FindChildTrans("Button_引导视频").gameObject;
        buttonText = UIObject.FindChildTrans("Button_引导视频/Text").GetComponent<Text>();

        // Checked once, with whatever videoPath holds when InitView runs; this class never changes
        // the label back.
        if (string.IsNullOrEmpty(videoPath))
        {
            buttonText.text = "确定";
        }

        RegistButtonClickEvent("Button_关闭", p =>
        {
            HideSelf(() => { });
        });

        RegistButtonClickEvent(buttonGo, p =>
         {
             // The path is checked at click time, so a path set by a later UpdateView is used even
             // though the label was chosen earlier.
             if (!string.IsNullOrEmpty(videoPath))
             {
                 ManagerCenter.Dispatch
                     ((int)MessageDispatcher.MessageType.UI, "UI_SHOW", new MessageData<object, object>("VideoPlayerWindow", videoPath));
             }
             else
             {
                 HideSelf(() => { });
             }
         });
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);
        // Refreshed from the global value on every update.
        videoPath = UIGlobeVariable.HelpVideoPath;
        
    }
    #endregion
    #endregion
}
