using easyar;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// AR 会话：设备摄像头的开关与切换，相机画面背景与图片跟踪器的引用
    /// </summary>
    public class EasyARSession : MonoBehaviour
    {
        private bool cameraOpened;
        private bool frontCamera;

        /// <summary>
        /// Draws the camera image as background; null shows no camera image.
        /// </summary>
        public CameraImageRenderer CameraBackgroundRenderer { get; set; }

        public EasyImageTrackerBehaviour ImgTracker { private get; set; }

        private void Start()
        {
            // The session opens the back camera when it starts, like the device session does.
            if (!cameraOpened)
            {
                StartOpenCamera(false);
            }
        }

        /// <summary>
        /// Opens the front (true) or back camera. The device camera is the host; no frames arrive.
        /// </summary>
        public void StartOpenCamera(bool _front)
        {
            frontCamera = _front;
            cameraOpened = true;
            Debug.Log("[EasyAR] 打开摄像头：" + (frontCamera ? "前置" : "后置"));
        }

        public void CloseCamera()
        {
            if (!cameraOpened)
            {
                return;
            }
            cameraOpened = false;
            Debug.Log("[EasyAR] 关闭摄像头");
        }

        /// <summary>
        /// Reopens with the other camera.
        /// </summary>
        public void SwitchCamera()
        {
            CloseCamera();
            StartOpenCamera(!frontCamera);
        }

        private void OnDestroy()
        {
            CloseCamera();
        }
    }
}
