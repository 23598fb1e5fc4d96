/// <summary>
/// 解剖室ui基类
/// </summary>
public class ModelZipUIViewBase : SELBETO.UI.UIViewBase
{
    public ModelZipUIViewBase() : base()
    {
		// Every window deriving from this class loads from ModelZipUI and uses the same popup
		// display settings.
		this.UIPath = "ModelZipUI";

		UIDisType.mUIViewType = SELBETO.UI.UIViewType.Popup;
		UIDisType.mUIViewMode = SELBETO.UI.UIViewMode.Normal;
		UIDisType.mUIPierceType = SELBETO.UI.UIPierceType.WithBg;
    }
}
