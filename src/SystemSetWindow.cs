/*
 * A popup that sets the current camera's background color from three toggles. The first toggle is
 * selected at start. When a toggle is switched on, its target graphic's color becomes the camera's
 * background color.
 */
using SELBETO;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 系统设置窗口
/// </summary>
[CustomUIClass("SystemSetWindow", typeof(SystemSetWindow))]
public class SystemSetWindow : CommonUIBase
{
    Toggle bg1;
    Toggle bg2;
    Toggle bg3;

    public SystemSetWindow()
    {
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.WithBg;
        UIDisType.mUIViewType = UIViewType.Popup;
    }

    public override void InitView()
    {
        base.InitView();
        
        bg1 = UIObject.transform.FindChildByName<Toggle>("Toggle_Bg1");
        bg2 = UIObject.transform.FindChildByName<Toggle>("Toggle_Bg2");
        bg3 = UIObject.transform.FindChildByName<Toggle>("Toggle_Bg3");

        // These initial values are set before any listener is added, so they do not change the
        // camera color when the window opens.
        bg1.isOn = true;
        bg2.isOn = false;
        bg3.isOn = false;

        // The handler acts only when the value is true. Turning a toggle off therefore leaves the
        // color as it is, and only the toggle being switched on applies its color.
        bg1.onValueChanged.AddListener((p) => { if (p) SetCamBg(bg1.targetGraphic.color); });
        bg2.onValueChanged.AddListener((p) => { if (p) SetCamBg(bg2.targetGraphic.color); });
        bg3.onValueChanged.AddListener((p) => { if (p) SetCamBg(bg3.targetGraphic.color); });

        RegistButtonClickEvent("Button_close", p => { HideSelf(() => { }); });
    }

    /// <summary>
    /// 修改场景背景
    /// </summary>
    /// <param name="_color"></param>
    void SetCamBg(Color _color)
    {
        CameraManage.Instance.CurrentCamera.backgroundColor = _color;
    }

}
