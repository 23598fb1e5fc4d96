namespace SELBETO.UI
{
    /// <summary>
    /// 页面类型
    /// </summary>
    public enum UIViewType
    {
        /// <summary>
        /// Normal is the zero value, so unset pages count as normal pages.
        /// </summary>
        Normal, //普通页面
        Fixed,  //固定页面
        Popup   //弹出窗口
    }
}
