namespace SELBETO
{
    /// <summary>
    /// Behaviour codes. Only the string values are compared, never the constant names.
    /// </summary>
    public class CameraCode
    {
        /// <summary>
        /// FPS相机行为
        /// </summary>
        public const string FPS_CAMERA = "FPSCAMERA";

        /// <summary>
        /// 飞行相机行为
        /// </summary>
        public const string FLY_CAMERA = "FLY_CAMERA";

        /// <summary>
        /// 旋转相机行为
        /// </summary>
        public const string ROTATE_CAMERA = "ROTATE_CAMERA";

        /// <summary>
        /// VR相机行为
        /// </summary>
        public const string VR_CAMERA = "VR_CAMERA";
    }
}
