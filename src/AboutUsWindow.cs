/*
 * Popup window that shows one text section at a time from the children of Image_TextBg. Each of
 * the three toggles, when switched on, hides the visible sections and activates the child named
 * "Scroll View_" plus that toggle's section name, scrolled to its top. Showing the window selects
 * the first section and sends CAM_LOCK on the camera message channel. Hiding sends CAM_UNLOCK
 * before the base hide, so the camera stays locked while the popup is up.
 */
using UnityEngine;
using UnityEngine.UI;
using SELBETO;
using SELBETO.UI;
using System;

[CustomUIClass("AboutUsWindow", typeof(AboutUsWindow))]
public class AboutUsWindow : CommonUIBase
{
    #region 控件
    #region UI组件
    private Toggle toggle_EditorChief;              //主编
    private Toggle toggle_EditorTeam;               //编写团队
    private Toggle toggle_SELBETOPersonnel;

    private Transform textParent;
    #endregion
    #endregion

    #region 构造函数
    public AboutUsWindow()
    {
        UIDisType.mUIViewType = UIViewType.Popup;
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.WithBg;
    }
    #endregion

    #region 方法
    #region UI基类
    public override void InitView()
    {
        base.InitView();
        // Every section panel is a child of this transform, and both helper methods below search
        // only here.
        textParent = UIObject.FindChildTrans("Image_TextBg");

        toggle_EditorChief = UIObject.FindChildTrans("Toggle_主编").GetComponent<Toggle>();      //主编
        toggle_EditorChief.onValueChanged.AddListener(p =>
        {
            // Only the switch to on reacts, so a toggle being turned off changes nothing on
            // screen.
            if (p)
                SetTextContentActive("主编");
        });

        toggle_EditorTeam = UIObject.FindChildTrans("Toggle_编写团队").GetComponent<Toggle>();
        toggle_EditorTeam.onValueChanged.AddListener(p =>
        {
            if (p)
            {
                SetTextContentActive("编写团队");
            }
        });

        toggle_SELBETOPersonnel = UIObject.FindChildTrans("Toggle_人卫社").GetComponent<Toggle>();
        toggle_SELBETOPersonnel.onValueChanged.AddListener(p =>
        {
            if (p)
            {
                SetTextContentActive("人卫社");
            }
        });

        RegistButtonClickEvent("Button_按钮关闭", p =>
        {
            UIMgr.Instance.HideUI(UIObject.name);
        }); 
        RegistButtonClickEvent("Button_窗口关闭", p =>
        {
            UIMgr.Instance.HideUI(UIObject.name);
        });
    }

    private void SetTextContentActive(string txtName)
    {
        Transform contentTr = textParent.Find("Scroll View_" + txtName);
        // An unknown name leaves the current section showing, because the others are hidden only
        // after the lookup succeeds.
        if(contentTr!=null)
        {
            SetAllContentActive(false);
            contentTr.gameObject.SetActive(true);
            // Value 1 is the top end of a default bottom-to-top scrollbar, so each switch starts
            // reading at the top.
            contentTr.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
        }
    }

    private void SetAllContentActive(bool op)
    {
        for(int i=0;i<textParent.childCount;i++)
        {
            Transform tr = textParent.GetChild(i);
            // Only children that are active get touched, and since every call here passes false,
            // this hides whichever sections are visible.
            if (tr.gameObject.activeSelf)
                tr.gameObject.SetActive(op);
        }
    }

    public override void ShowView(Action _action = null)
    {
        // Clearing first means no section stays visible if the lookup of the first section fails.
        SetAllContentActive(false);
        SetTextContentActive("主编");
        base.ShowView(_action);
        ManagerCenter.Dispatch((int)MessageDispatcher.MessageType.Camera, "CAM_LOCK");
    }
    public override void HideView(Action _action = null)
    {
        ManagerCenter.Dispatch((int)MessageDispatcher.MessageType.Camera, "CAM_UNLOCK");
        base.HideView(_action);
    }
    #endregion
    #endregion
}
