/*
 * Sets up the desktop anatomy scene. The constructor lists its bundles and subscribes to
 * model-load completion. InitScene registers the message bridge and screenshot manager and hooks
 * app quit. OpenScene loads the bundles, initialises the anatomy manager, shows the toolbar and
 * model button, and activates camera and light. After each model load, the right-side UI button is
 * enabled only for complete, animation and single-anatomy models.
 */
using SELBETO.Anatomy;
using System.Collections;
using UnityEngine;

namespace SELBETO
{
    [CustomSceneClass("AnatomyPCScene", typeof(AnatomyPCScene))]
    public class AnatomyPCScene : AnatomyScene
    {

        public AnatomyPCScene()
        {
            //初始化需要加载的bundles
            assetBundles = new string[]
             {
            "bundles/ui/common",
            "bundles/ui/anatomy/windows",
            "bundles/ui/objectshower"
            };
            anatomyViewModel.LoadModelCompleted += ModelInfoUI;
        }

        public override void InitScene()
        {
            // Requires ISendMsgMobile to hold a UnityMobileMsgControll; otherwise the as-cast
            // registers null.
            SimpleContext.Regist<IMenuListMsg>((IMenuListMsg)(SimpleContext.Get<ISendMsgMobile>() as UnityMobileMsgControll));

            base.InitScene();
            anatomyViewModel.AppQuit += OnAnatoyPCSceneExit;
            SimpleContext.Regist<ImageManagerController>(new ImageManagerController("ScreenShot", "NoteConfig.json"));
        }


        //协程调度
        public override IEnumerator OpenScene()
        {
            anatomyViewModel.LoadReset += this.LoadReset;

            // The progress bar stays visible only while the bundles load.
            ActiveProgressBar(true);
            //加载包体
            yield return LoadBundles(assetBundles);
            AnatomyManager.Instance.OnInitialized();
            ManagerCenter.Dispatch(ProtocalConst.UI, ProtocalConst.UI_SHOW, "AnatomyToolBar");
            ManagerCenter.Dispatch(ProtocalConst.UI, ProtocalConst.UI_SHOW, "AnatomyModelButton");
            //激活主相机
            ManagerCenter.Dispatch(ProtocalConst.CAMERA, CameraProtocalConst.CAM_ACTIVE_CAMERA, "ROTATE_CAMERA");
            //激活灯光
            ManagerCenter.Dispatch(ProtocalConst.CAMERA, CameraProtocalConst.CAM_LIGHT, true);
            ActiveProgressBar(false);
        }

        public override void UnloadScene()
        {
            base.UnloadScene();
            // Removes the handler added in InitScene, so a later AppQuit event no longer quits the
            // application.
            anatomyViewModel.AppQuit -= OnAnatoyPCSceneExit;
        }

       private void ModelInfoUI()
        {
            ModelShowerBase modelShower = AnatomyManager.Instance.CurrentModelControl;
            Debug.Log("判断是否拆解：" + modelShower);
            // A null model leaves the right-side button in its previous state.
            if (modelShower != null)
            {
                if (modelShower.modelType == ModelType.COMPLETE || modelShower.modelType == ModelType.ANIMATION || modelShower.modelType == ModelType.SINGLE_ANATOMY)
                {
                    Debug.Log(modelShower.modelType.ToString());
                    anatomyViewModel.RightUIBtnActive(true);
                }
                else
                {
                    anatomyViewModel.RightUIBtnActive(false);
                }
            }
        }
        
        private void OnAnatoyPCSceneExit()
        {
            Debug.Log("quit()");
            // Application.Quit has no effect inside the Unity editor.
            Application.Quit();
        }
    }
}
