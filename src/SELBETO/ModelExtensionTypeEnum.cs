namespace SELBETO
{
    /// <summary>
    /// 拓展信息类型：ModelExtensionInfo.Type 中的名称，编号即编辑窗口下拉框的序号
    /// </summary>
    public enum ModelExtensionTypeEnum
    {
        /// <summary>
        /// Adding a member anywhere but the end shifts the numbers of those after it.
        /// </summary>
        MODEL,  //模型
        SCENE,  //场景
        WORD,   //文字
        PIC,    //图片
        VIDEO,  //视频
        AUDIO,  //音频
        URL,    //链接
        ANIM    //动画
    }
}
