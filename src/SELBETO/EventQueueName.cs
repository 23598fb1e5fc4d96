namespace SELBETO
{
    /// <summary>
    /// 消息区域代码（同 AreaCode）：EventCenter 是 UI 区域
    /// </summary>
    public static class EventQueueName
    {
        public const int EventCenter = (int)AreaCode.UI;
    }
}
