namespace SELBETO
{
    /// <summary>
    /// 消息区域代码（同 AreaCode）：MAN_COMMON 是 UI 区域
    /// </summary>
    public static class MANID
    {
        public const int MAN_COMMON = (int)AreaCode.UI;
    }
}
