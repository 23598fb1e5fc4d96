/*
 * Drives the EasyAR camera and image tracking for the current book. ARinit picks the camera and
 * must run first, because InitCamera attaches a CameraImageRenderer to that camera. ARStart
 * prepares the renderer and builds the EasyAR_Setup prefab once, then reopens camera and tracker
 * on later calls. It also rebuilds one EasyImageTargetController per ARBookXML card whenever the
 * common path differs from the last one built. ARStop closes the camera, destroys the renderer and
 * clears lastCommonPath so targets get rebuilt next time. Quit also destroys every target.
 */
using System.Collections.Generic;
using UnityEngine;
using easyar;
using Loxodon.Framework.Contexts;
using SELBETO.Anatomy;

namespace SELBETO
{
    /// <summary>
    /// 增强现实摄像控制
    /// </summary>
    public class ARMgr : IARSetup
    {
        #region 字段 属性
        /// <summary>
        /// Holds every controller created by InitImageTargets so ClearTarget can destroy them all.
        /// </summary>
        readonly List<EasyImageTargetController> easyImageCrlList = new List<EasyImageTargetController>();

        Camera curMainCam;

        CameraImageRenderer cameraIRenderer;

        GameObject EasyAR_Setup;

        EasyARSession arSession;

        EasyImageTrackerBehaviour imageTracker;

        /// <summary>
        /// The common path whose targets currently exist. Null forces ARStart to rebuild the
        /// targets even for the same book.
        /// </summary>
        string lastCommonPath = null;

        private EasyImageTargetController targetImag;
        #endregion

        #region 方法
        public void ARinit()
        {
            curMainCam = CameraManage.Instance.CurrentCamera;
            if (curMainCam == null)
            {
                curMainCam = Camera.main;
            }
        }
         
        public void ARStart()
        {
            Debug.Log("===========ARStart");
            //初始化AR 纹理
            InitCamera();
            //初始化AR 识别
            InitEasyAR();
            //初始化或 切换识别图
            string curPath = SimpleContext.Get<ISendMsgMobile>().GetCommonPath();
            // Targets are rebuilt only when the book changes, e.g. the same path on a second
            // ARStart reuses the existing controllers.
            if (lastCommonPath != curPath)
            {
                Debug.Log("easyar 初始化识别图");
                //该书有AR信息，则清除从新初始化识别图
                List<ARCardInfo> aRCardInfos = ARBookXML.ARCardInfoList;
                // Old targets are cleared only when the new book has cards; when the list is empty
                // the existing controllers stay.
                if (aRCardInfos.Count > 0)
                {
                    ClearTarget();
                }
                //初始化识别图
                for (int i = 0; i < aRCardInfos.Count; i++)
                {
                    InitImageTargets(aRCardInfos[i].modelPath, aRCardInfos[i]);
                }
                // Recorded after the loop so the next ARStart with this path skips the rebuild.
                lastCommonPath = curPath;
            }
            // EasyImageTargetController.OnFound starts a model load only while this flag is true.
            ARViewModel viewModel = ViewModelBinder.Get<ARViewModel>();
            viewModel.IsARLoading.Value = true;
        }
        public void ARStop()
        {
            // The renderer is null once stopped or before any start, so repeated ARStop calls do
            // nothing. After ARStart, arSession and imageTracker already exist when this runs.
            if (cameraIRenderer != null)
            {
                imageTracker.StopTracker();
                arSession.CloseCamera();
                arSession.CameraBackgroundRenderer = null;
                // The renderer is destroyed here, so InitCamera adds a fresh one on the next
                // ARStart.
                GameObject.Destroy(cameraIRenderer);
                cameraIRenderer = null;
                ARViewModel viewModel = ViewModelBinder.Get<ARViewModel>();
                viewModel.ARTrackered.Value = false;
                // Reset so the next ARStart rebuilds the image targets.
                lastCommonPath = null;
            }
        }
        /// <summary>
        /// 开关前后置摄像头
        /// </summary>
        /// <param name="index"></param>
        public void SetARCamera(int index)
        {
            if (arSession == null)
            {
                return;
            }
            // The session toggles between the front and back cameras on each call.
            arSession.SwitchCamera();
        }
        /// <summary>
        /// 将相机图像设置成背景
        /// </summary>
        /// <param name="open"></param>
        public void SetARCameraBackGround(bool open)
        {
            if (arSession == null)
            {
                return;
            }
            // Attaching the renderer draws the camera image as the background; null stops drawing
            // it.
            if (open)
            {
                arSession.CameraBackgroundRenderer = cameraIRenderer;
            }
            else
            {
                arSession.CameraBackgroundRenderer = null;
            }
        }
        /// <summary>
        /// 设置识别开关
        /// </summary>
        /// <param name="tracker"></param>
        public void SetARTracker(bool tracker)
        {
            if (imageTracker == null)
            {
                return;
            }
            ARViewModel viewModel = ViewModelBinder.Get<ARViewModel>();
            // The tracked flag is reset on every toggle; EasyImageTargetController.OnTracking
            // ignores poses until OnFound sets it true again.
            viewModel.ARTrackered.Value = false;

            if (tracker)
            {
                imageTracker.StartTracker();
            }
            else
            {
                imageTracker.StopTracker();
            }
        }
        /// <summary>
        /// 初始化相机显示
        /// </summary>
        void InitCamera()
        {
            // An existing CameraImageRenderer on the camera is reused; a new one is added only
            // when none is found.
            if (cameraIRenderer == null)
            {
                cameraIRenderer = curMainCam.GetComponent<CameraImageRenderer>();
            }
            if (cameraIRenderer == null)
            {
                cameraIRenderer = curMainCam.gameObject.AddComponent<CameraImageRenderer>();
            }
        }
        /// <summary>
        /// 初始化EasyAR(初始化该界面之前先调用UIManage.DoDestroyKeepObj(),抛弃之前的AR界面用于初始化)
        /// </summary>
        void InitEasyAR()
        {
            // The first call builds the setup from the prefab; later calls only restart what
            // ARStop closed.
            if (Equals(EasyAR_Setup, null))
            {
                GameObject go = MonoSingleton<ResManager>.Instance.LoadResource<GameObject>("EasyAR/EasyAR_Setup");
                go = GameObject.Instantiate(go) as GameObject;
                EasyAR_Setup = go;
                arSession = EasyAR_Setup.transform.FindChildByName<EasyARSession>("ARSession");
                imageTracker = EasyAR_Setup.transform.FindChildByName<EasyImageTrackerBehaviour>("ImageTracker");
                // The session is linked to the tracker and the renderer, and the tracker is aimed
                // at the same camera that InitCamera used.
                arSession.ImgTracker = imageTracker;
                arSession.CameraBackgroundRenderer = cameraIRenderer;
                imageTracker.CenterTarget = EasyImageTrackerBehaviour.CenterMode.Camera;
                imageTracker.TargetCamera = curMainCam;
                // Kept across scene loads, so later calls take the else branch instead of
                // instantiating a second setup.
                GameObject.DontDestroyOnLoad(go);
            }
            else
            {
                // Reopens the camera closed by ARStop and restarts tracking. The renderer is
                // reattached because ARStop detached and destroyed it, and InitCamera has just
                // created a new one.
                arSession.StartOpenCamera(true);
                imageTracker.StartTracker();
                arSession.CameraBackgroundRenderer = cameraIRenderer;
            }
        }
        /// <summary>
        /// 加载识别图
        /// </summary>
        /// <param name="path">外部文件夹路径既识别图与模型放置的地方</param>
        public void InitImageTargets(string path = null, ARCardInfo aRCardInfo = null)
        {
            // A null path creates nothing.
            if (path != null)
            {
                ARCardInfo aRCard = aRCardInfo;

                // ARConfig.dat is optional. When it is present, its transform overwrites the
                // card's transform in place, and that card is the same object held in ARBookXML's
                // list.
                string data = FileUtil.ReadFileNoCompress(path + "/ARConfig.dat");
                if (data != null)
                {
                    ARCardInfo info = JsonUtility.FromJson<ARCardInfo>(data);

                    aRCard.transform = info.transform;
                }
                else
                {
                    Debug.LogWarningFormat("ARConfig 不存在,路径:{0}", path);
                }

                GameObject go = MonoSingleton<ResManager>.Instance.LoadResource<GameObject>("EasyAR/ImageTarget");
                go = GameObject.Instantiate(go) as GameObject;
                targetImag = go.GetComponent<EasyImageTargetController>();
                targetImag.TargetName = aRCard.imageName;
                targetImag.TargetPath = aRCard.imagePath;
                targetImag.modelCN = aRCard.modelName;
                targetImag.modelPath = aRCard.modelPath;
                GameObject.DontDestroyOnLoad(go);
                // This child carries the configured offset pose. OnTracking reports GetChild(0),
                // which is this object when the prefab instance has no other children.
                GameObject game = new GameObject(aRCard.imageName);
                game.transform.SetParent(go.transform);

                if (data != null)
                {
                    // Size and offsets are passed on only when a config was read; otherwise the
                    // controller keeps scale 1 and zero offsets.
                    targetImag.modleSize = aRCard.transform.scale;
                    Vector3 pos = new Vector3(aRCard.transform.localPosition.x, aRCard.transform.localPosition.y, aRCard.transform.localPosition.z);
                    targetImag.OffPosition = pos;
                    Vector3 euler = new Vector3(aRCard.transform.localEulerAngles.x, aRCard.transform.localEulerAngles.y, aRCard.transform.localEulerAngles.z);
                    targetImag.OffEulerAngle = euler;

                    game.transform.localPosition = pos;
                    game.transform.localEulerAngles = euler;
                }

                // Absolute tells the controller to load TargetPath as a local file rather than
                // from StreamingAssets.
                targetImag.Type = PathType.Absolute;
                targetImag.ImageTracker = imageTracker;
                // The card's numeric imageType selects how the controller builds its target; 0 is
                // LocalImage.
                targetImag.targetType = (EasyImageTargetController.TargetType)aRCard.imageType;
                easyImageCrlList.Add(targetImag);
            }
        }
        /// <summary>
        /// 退出
        /// </summary>
        public void Quit()
        {
            ARStop();
            // ARStop runs first, so the camera is closed before the target objects are destroyed.
            ClearTarget();
            // Needed because ARStop resets this only when a renderer still exists.
            lastCommonPath = null;
        }
        /// <summary>
        /// 清除识别图
        /// </summary>
        void ClearTarget()
        {
            for (int i = 0; i < easyImageCrlList.Count; i++)
            {
                // Unity's null check skips controllers whose objects were already destroyed.
                if (easyImageCrlList[i] != null)
                {
                    // Both the component and its GameObject are destroyed, which also removes the
                    // offset child created in InitImageTargets.
                    GameObject.Destroy(easyImageCrlList[i]);
                    GameObject.Destroy(easyImageCrlList[i].gameObject);
                }
            }
            easyImageCrlList.Clear();
            targetImag = null;
        }
        #endregion
    }
}
