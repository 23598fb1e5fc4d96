/*
 * Holds the four display settings a UI view carries: view type, view mode, hide type and pierce
 * type. Both constructors leave mUIHideType at its enum default.
 */
namespace SELBETO.UI
{
    /// <summary>
    /// UI显示的类型信息
    /// </summary>
    public class UIDisplayType
    {
        public UIViewType mUIViewType;
        public UIViewMode mUIViewMode;
        public UIHideType mUIHideType;
        public UIPierceType mUIPierceType = UIPierceType.Normal;

        public UIDisplayType()
        {
            mUIViewType = UIViewType.Normal;
            mUIViewMode = UIViewMode.Normal;
            mUIPierceType = UIPierceType.Normal;
        }

        public UIDisplayType(UIViewType _mUIViewType, UIViewMode _mUIViewMode, UIPierceType _mUIPierceType)
        {
            this.mUIViewType = _mUIViewType;
            this.mUIViewMode = _mUIViewMode;
            this.mUIPierceType = _mUIPierceType;
        }


    }
}
