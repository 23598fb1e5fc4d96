namespace SELBETO
{
    /// <summary>
    /// 消息协议常量：区域代码（同 AreaCode）与 UI 事件代码（同 UIEventCode）
    /// </summary>
    public static class ProtocalConst
    {
        public const int UI = (int)AreaCode.UI;
        public const int CAMERA = (int)AreaCode.CAMERA;

        public const string UI_SHOW = UIEventCode.UI_SHOW;
        public const string UI_HIDE = UIEventCode.UI_HIDE;
    }
}
