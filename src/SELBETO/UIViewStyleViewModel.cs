/*
 * Holds bindable style values for UI views: four colours for window, bar and button states, and
 * four button text sizes. Colours are left at the default Color, transparent black, until
 * something assigns them. The constructor presets the text sizes, so bound views get usable sizes
 * before any style is applied.
 */
using Loxodon.Framework.ViewModels;
using UnityEngine;



namespace SELBETO
{
    /// <summary>
    /// 视图风格的数据类
    /// </summary>
    public class UIViewStyleViewModel : ViewModelBase
    {
        public BindableProperty<Color> WindowBgColor = new BindableProperty<Color>();

        public BindableProperty<Color> BarBgColor = new BindableProperty<Color>();
        public BindableProperty<Color> ButtonNormalColor = new BindableProperty<Color>();
        public BindableProperty<Color> ButtonHorverColor = new BindableProperty<Color>();
        public BindableProperty<Color> ButtonPressColor = new BindableProperty<Color>();
        public BindableProperty<int> ButtonTextBigSize = new BindableProperty<int>();
        public BindableProperty<int> ButtonTextMiddleSize = new BindableProperty<int>();
        public BindableProperty<int> ButtonTextSmallSize = new BindableProperty<int>();
        public BindableProperty<int> ButtonTextNormalSize = new BindableProperty<int>();
        public UIViewStyleViewModel() : base()
        {
            #region 按钮的文本字体大小
            // Preset sizes run Big 30, Middle 20, Normal 18, Small 13, so Normal sits between
            // Middle and Small rather than at the middle.
            ButtonTextBigSize.Value = 30;

            ButtonTextMiddleSize.Value = 20;

            ButtonTextSmallSize.Value = 13;

            ButtonTextNormalSize.Value = 18;

            #endregion
        }

    }
}
