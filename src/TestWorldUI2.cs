/*
 * Second view in the test chain, registered as "TestWorldUI2" and marked NeedBack. Button1 hides
 * it, Button2 opens TestWorldUIBack, and Update only logs.
 */
using SELBETO;
using SELBETO.AppFacade;
using SELBETO.UI;
using DG.Tweening;
using UnityEngine;
using Loxodon.Framework.Localizations.Formats.Xml;

[CustomUIClass("TestWorldUI2", typeof(TestWorldUI2))]
public class TestWorldUI2 : VRUIAnimBaseView
{
    public TestWorldUI2() : base()
    {
        UIDisType.mUIViewMode = UIViewMode.NeedBack;
    }
    public override void InitView()
    {
        base.InitView();
        RegistButtonClickEvent("Button1", p =>
        {
            // GetType().Name gives "TestWorldUI2", the same name as in the attribute, so this view
            // hides itself.
            UIMgr.Instance.HideUI(GetType().Name);
        });
        RegistButtonClickEvent("Button2", p =>
        {
            UIMgr.Instance.ShowUI("TestWorldUIBack");
        });
    }

    public override void Update()
    {
        Debug.Log("TestWorldUI2  ");
    }
}
