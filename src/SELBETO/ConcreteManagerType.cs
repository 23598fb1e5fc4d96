namespace SELBETO
{
    /// <summary>
    /// 消息区域代码（同 AreaCode）
    /// </summary>
    public static class ConcreteManagerType
    {
        public const int MANAGER_CAMERA = (int)AreaCode.CAMERA;
    }
}
