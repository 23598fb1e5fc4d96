/*
 * A fixed top bar. It builds its buttons from UIGlobeVariable.TopBarActions by cloning a template
 * button through DynamicButton, and it shows UIGlobeVariable.TopBarModuleName as a label. Dispose
 * releases the DynamicButton after the base cleanup.
 */
using SELBETO;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 顶栏
/// </summary>
[CustomUIClass("TopBar", typeof(TopBar))]
public class TopBar : CommonUIBase
{
    private GameObject button;
    private Text guidText;
    private DynamicButton<ButtonActionBase> dynamicButton;


    public TopBar()
    {
        UIDisType.mUIViewType = UIViewType.Fixed;
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.None;
    }

    public override void InitView()
    {
        base.InitView();

        button = Util.FindChildTrans(UIObject, "Button").gameObject;
        guidText = Util.FindChildTrans(UIObject, "GuidText").GetComponent<Text>();

        // The template is the child named "Button", and the action list is the shared static
        // TopBarActions.
        dynamicButton = new DynamicButton<ButtonActionBase>(button, UIGlobeVariable.TopBarActions);

        dynamicButton.CreateButtonList();

        SetModuleName();
    }

    void SetModuleName()
    {
        var name = UIGlobeVariable.TopBarModuleName;
        // When the name is null or empty, the label's whole parent is hidden, not just the text.
        if (string.IsNullOrEmpty(name))
        {
            guidText.text = "";
            guidText.transform.parent.gameObject.SetActive(false);
            return;
        }
        guidText.transform.parent.gameObject.SetActive(true);
        guidText.text = name;
    }


    public override void Dispose()
    {
        base.Dispose();
        dynamicButton.Dispose();
    }
}
