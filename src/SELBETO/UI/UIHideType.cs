namespace SELBETO.UI
{
    /// <summary>
    /// 页面隐藏方式
    /// </summary>
    public enum UIHideType
    {
        /// <summary>
        /// Normal is the zero value, so an unset field means this type.
        /// </summary>
        Normal,          //默认，不随其他页面隐藏
        HideIfOtherShow  //其他页面显示时隐藏
    }
}
