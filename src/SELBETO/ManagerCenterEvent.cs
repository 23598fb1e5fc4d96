namespace SELBETO
{
    /// <summary>
    /// 消息区域代码（同 AreaCode）：CAM_RAY_ON_UI 事件属于相机区域
    /// </summary>
    public static class ManagerCenterEvent
    {
        public const int CAM_RAY_ON_UI = (int)AreaCode.CAMERA;
    }
}
