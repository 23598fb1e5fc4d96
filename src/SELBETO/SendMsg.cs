namespace SELBETO
{
    /// <summary>
    /// 消息区域代码（同 AreaCode）
    /// </summary>
    public static class SendMsg
    {
        public const int UI_MSG = (int)AreaCode.UI;
    }
}
