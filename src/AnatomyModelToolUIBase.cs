/*
 * Shared base view for the model tool screens, setting the "ModelTools" UI path and normal display
 * settings.
 */
using SELBETO.UI;

public class AnatomyModelToolUIBase : UIViewBase
{
    public AnatomyModelToolUIBase()
    {
        UIPath = "ModelTools";
        UIDisType.mUIViewType = UIViewType.Normal;
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.None;
    }
}
