/*
 * A left-side bar in the ObjectShower UI whose wired action, the catalog button, dispatches a
 * UI_SHOW message naming ShowObjectTreeMenu.
 */
using UnityEngine;
using SELBETO;

[CustomUIClass("ModelLeftControlBar", typeof(ModelLeftControlBar))]
public class ModelLeftControlBar : ObjectShowerUIBase
{
    private Transform btn_bg;
    private Transform btn_open;
    private Transform btn_catalogs;
    private Transform btn_catalogs_checkMark;
    private Transform btn_notes;
    private Transform btn_captures;
    private bool catalogFlag;

    public ModelLeftControlBar()
    {
        // Normal view type and mode with no pierce type, the same settings ModelViewWindow uses.
        UIDisType.mUIViewType = SELBETO.UI.UIViewType.Normal;
        UIDisType.mUIViewMode = SELBETO.UI.UIViewMode.Normal;
        UIDisType.mUIPierceType = SELBETO.UI.UIPierceType.None;
    }

    public override void InitView()
    {
        base.InitView();

        //目录
        RegistButtonClickEvent("Button_目录", (p) =>
        {
            ManagerCenter.Dispatch(0, "UI_SHOW", "ShowObjectTreeMenu");
        });
    }
}
