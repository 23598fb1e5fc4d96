namespace SELBETO
{
    /// <summary>
    /// 消息分发区域
    /// </summary>
    public class MessageDispatcher
    {
        /// <summary>
        /// 区域代码，数值同 AreaCode
        /// </summary>
        public enum MessageType
        {
            UI = (int)AreaCode.UI,
            Camera = (int)AreaCode.CAMERA
        }
    }
}
