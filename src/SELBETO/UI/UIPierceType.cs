namespace SELBETO.UI
{
    /// <summary>
    /// 弹窗遮罩（穿透）类型
    /// </summary>
    public enum UIPierceType
    {
        /// <summary>
        /// Normal is the zero value, the type an unset field holds.
        /// </summary>
        Normal, //普通
        None,   //不可穿透
        WithBg  //带背景遮罩
    }
}
