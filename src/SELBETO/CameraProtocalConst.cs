/*
 * Exposes two CameraEventCode strings as constants here, so either class name yields the same
 * value.
 */
namespace SELBETO
{
    /// <summary>
    /// 相机消息事件代码（同 CameraEventCode）
    /// </summary>
    public static class CameraProtocalConst
    {
        public const string CAM_ACTIVE_CAMERA = CameraEventCode.CAM_ACTIVE_CAMERA;
        public const string CAM_LIGHT = CameraEventCode.CAM_LIGHT;
    }
}
