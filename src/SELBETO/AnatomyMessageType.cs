namespace SELBETO
{
    /// <summary>
    /// 解剖操作消息（以 ToString() 作为消息名广播）
    /// </summary>
    public enum AnatomyMessageType
    {
        /// <summary>
        /// Listeners match on ToString(), so renaming a member changes the message name they must
        /// use.
        /// </summary>
        RESET,                  //复位
        HIDE_SELECTION,         //隐藏选中
        HIDE_OTHER,             //隐藏其他
        INVERT_SELECTION,       //反选
        CANCEL,                 //撤销
        FORCUS,                 //聚焦
        ANATOMY,                //解剖
        DRAG_MOVE,              //拖拽移动
        SELECT_MULTI,           //多选
        TRANSPARENT_SELECTION,  //透明选中
        TRANSPARENT_OTHER       //透明其他
    }
}
