namespace SELBETO.Manager
{
    /// <summary>
    /// 消息区域代码（同 AreaCode）：EVENT 是 UI 区域
    /// </summary>
    public static class MessageType
    {
        public const int EVENT = (int)AreaCode.UI;
        public const int CAMERA = (int)AreaCode.CAMERA;
    }
}
