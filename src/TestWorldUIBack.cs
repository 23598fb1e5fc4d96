/*
 * Last view in the test chain, registered as "TestWorldUIBack" and marked NeedBack. Its
 * Button_Back hides it, and its Update override logs every frame.
 */
using SELBETO;
using SELBETO.AppFacade;
using SELBETO.UI;
using DG.Tweening;
using UnityEngine;
using Loxodon.Framework.Localizations.Formats.Xml;

[CustomUIClass("TestWorldUIBack", typeof(TestWorldUIBack))]
public class TestWorldUIBack : VRUIAnimBaseView
{
    public TestWorldUIBack() : base()
    {
        UIDisType.mUIViewMode = UIViewMode.NeedBack;
    }
    public override void InitView()
    {
        base.InitView();
        RegistButtonClickEvent("Button_Back", p =>
        {
            UIMgr.Instance.HideUI("TestWorldUIBack");
        });
    }

    public override void Update()
    {
        Debug.Log("TestWorldUIBack  ");
    }
}
