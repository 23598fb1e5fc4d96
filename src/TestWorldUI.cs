/*
 * World-space test view registered as "TestWorldUI" and marked NeedBack. Button1 hides this view,
 * Button2 opens TestWorldUI2, and the Update override only logs each frame.
 */
using SELBETO;
using SELBETO.AppFacade;
using SELBETO.UI;
using DG.Tweening;
using UnityEngine;
using Loxodon.Framework.Localizations.Formats.Xml;

[CustomUIClass("TestWorldUI", typeof(TestWorldUI))]
public class TestWorldUI : VRUIAnimBaseView
{
    public TestWorldUI() : base()
    {
        UIDisType.mUIViewMode = UIViewMode.NeedBack;
    }
    public override void InitView()
    {
        base.InitView();
        RegistButtonClickEvent("Button1", p =>
        {
            UIMgr.Instance.HideUI("TestWorldUI");
        });
        RegistButtonClickEvent("Button2", p =>
        {
            UIMgr.Instance.ShowUI("TestWorldUI2");
        });
    }

    public override void Update()
    {
        Debug.Log("TestWorldUI  ");
    }
}
