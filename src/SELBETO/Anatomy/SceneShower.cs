/*
 * Shows a package whose content is a whole Unity scene rather than prefabs. LoadAsynAllAssets
 * loads the scene named by the config's ModelIdentifier and wraps every MeshCollider in it as a
 * HotpointModelView. It also reads the initial camera pose from a tagged reference object and
 * publishes the views to the shared AnatomyViewModel. Freeze, Unload and Dispose leave the scene
 * by loading "Empty", and UnFreeze reloads the scene by name. The constructor subscribes
 * ClickObject to the view model's selection event, and Dispose removes that subscription.
 */
using System.Collections;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// 展示人体
    /// </summary>
    public class SceneShower : ModelShowerBase
    {
        private string sceneName;

        public string GetSceneName
        {
            get { return sceneName; }
        }
        private List<IModelView> modelViews = new List<IModelView>();
        protected CameraBasicData initCameraData;
        protected ICameraController cameraController;
        private IEnumerator LoadScene;
        protected AnatomyViewModel AnatomyViewModel;

        public SceneShower()
        {
            cameraController = SimpleContext.Get<ICameraController>();
            this.AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
            this.AnatomyViewModel.SelectModelEvent += ClickObject;
        }
        public override void Dispose()
        {
            // base.Dispose calls this class's Unload, so "Empty" is already loaded and the views
            // already cleared before the lines below repeat both steps.
            base.Dispose();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Empty");
            this.AnatomyViewModel.CurrentModelViews.Clear();
            this.AnatomyViewModel.SelectModelEvent -= ClickObject;
        }

        public override void Freeze()
        {          
            resLoad.UnloadScene(sceneName);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Empty");
        }

        public override IEnumerator LoadAsynAllAssets(string _bundleId)
        {
            string _path = BundleInfo.BundlePath;
            sceneName = BundleInfo.ModelIdentifier;
            // Single mode replaces every loaded scene, so only objects marked DontDestroyOnLoad
            // remain from before the load.
            LoadScene = resLoad.LoadSceneAsyn(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);
            yield return LoadScene;
            // Runs after the scene load finishes so the scene's colliders exist; it finds active
            // objects only, and each view is named after its GameObject.
            MeshCollider[] objs = MonoBehaviour.FindObjectsOfType<MeshCollider>();
            for (int i = 0; i < objs.Length; i++)
            {
                HotpointModelView modelView = new HotpointModelView(objs[i].name, objs[i].transform);
                modelViews.Add(modelView);
            }
            // Camera data is read after the load so the reference object can be found; when it is
            // null, ResetCamera falls back to the RESET message.
            initCameraData = GetTargetCameraData();
            Debug.Log("获取相机数据："+ initCameraData);
            ResetCamera();
            this.AnatomyViewModel.CurrentModelViews.Value = modelViews;
            this.AnatomyViewModel.EnableAnim.Value = false;
        }

        /// <summary>
        /// Without captured camera data, it sends a RESET command to the camera manager with Root
        /// as the target; otherwise it applies the pose captured at load time.
        /// </summary>
        public override void ResetCamera()
        {
            if (initCameraData == null)
            {
                ManagerCenter.Dispatch(Manager.CAMERA, "CAM_EXCUTE", new MessageData<object, object>("RESET", Root));
            }
            else
            {
                cameraController.SetCameraData(initCameraData);
            }
        }

         /// <summary>
         /// Reloads the scene by name but doesn't rebuild modelViews or recapture the camera data,
         /// so the camera returns to the pose captured at the first load.
         /// </summary>
         public override void UnFreeze()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
            ResetCamera();
            this.AnatomyViewModel.EnableAnim.Value = false;
        }

        public override void Unload()
        {
            resLoad.UnloadScene(sceneName);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Empty");
            this.AnatomyViewModel.CurrentModelViews.Clear();
        }

        /// <summary>
        /// Finds the first GameObject tagged GameController and named 相机参考对象, and derives a
        /// distance, two angles and a pivot position from it; it returns null when there is no such
        /// object.
        /// </summary>
        private CameraBasicData GetTargetCameraData()
        {
            GameObject[] objs = GameObject.FindGameObjectsWithTag("GameController");
            GameObject cameraSrcGO = null;
            for (int i = 0; i < objs.Length; ++i)
            {
                if (objs[i].name == "相机参考对象")
                {
                    cameraSrcGO = objs[i];
                    break;
                }
            }
            CameraBasicData data = new CameraBasicData();
            if (cameraSrcGO == null)
            {
                return null;
            }
            else
            {
                // A childless reference that carries a Camera is treated as the camera itself: its
                // parent is the pivot, the distance runs from parent to camera, and the result is
                // stored as (camera local x, parent local y, 0).
                if (cameraSrcGO.transform.childCount <= 0 && cameraSrcGO.GetComponent<Camera>())
                {
                    Transform father = cameraSrcGO.transform;
                    float InitDis = Vector3.Distance(father.parent.position, cameraSrcGO.transform.position);
                    float InitAngleV = cameraSrcGO.transform.localEulerAngles.x;
                    float InitAngleH = father.parent.localEulerAngles.y;
                    data.InitDis = InitDis;
                    data.InitAngle = new Vector3(InitAngleV, InitAngleH, 0);
                    data.Position = father.parent.position;
                    return data;
                }
                else
                {

                    // Otherwise the first child is taken as the camera and the reference as the
                    // pivot, and the angles are stored in the other order, as (child local y,
                    // child local x, 0).
                    var father = cameraSrcGO.transform.GetChild(0);


                    float InitDis = Vector3.Distance(father.position, cameraSrcGO.transform.position);
                    float InitAngleH = father.localEulerAngles.y;
                    float InitAngleV = father.localEulerAngles.x;
                    data.InitDis = InitDis;
                    data.InitAngle = new Vector3(InitAngleH, InitAngleV, 0);
                    data.Position = cameraSrcGO.transform.position;

                    Debug.Log(data);

                    return data;
                }
            }
        }

        /// <summary>
        /// Null clears both the model info and the current selection, while an object sets only the
        /// selection. In both cases the optional ClickObject callback receives the same argument.
        /// </summary>
        protected virtual void ClickObject(GameObject _obj)
        {
            if (_obj == null)
            {
                this.AnatomyViewModel.ModelInfo.Value = null;
                this.AnatomyViewModel.currentSelectObject.Value = null;
                if (this.AnatomyViewModel.ClickObject != null)
                {
                    this.AnatomyViewModel.ClickObject(null);
                }
            }
            else
            {
                this.AnatomyViewModel.currentSelectObject.Value = _obj;
                if (this.AnatomyViewModel.ClickObject != null)
                {
                    this.AnatomyViewModel.ClickObject(_obj);
                }
            }
        }
    }
}
