namespace SELBETO.UI
{
    /// <summary>
    /// 页面的返回模式
    /// </summary>
    public enum UIViewMode
    {
        /// <summary>
        /// Normal is the zero value, used when no mode is set.
        /// </summary>
        Normal,     //普通
        NeedBack,   //需要返回
        NoNeedBack  //不需要返回
    }
}
