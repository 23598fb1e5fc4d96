namespace SELBETO.Anatomy
{
    /// <summary>
    /// 消息区域代码（同 AreaCode）
    /// </summary>
    public static class Manager
    {
        public const int CAMERA = (int)AreaCode.CAMERA;
    }
}
