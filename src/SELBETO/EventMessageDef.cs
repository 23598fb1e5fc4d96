namespace SELBETO
{
    /// <summary>
    /// UI 消息事件代码（同 UIEventCode）
    /// </summary>
    public static class EventMessageDef
    {
        public const string UI_HIDE = UIEventCode.UI_HIDE;
    }
}
