/*
 * Component that handles ShowModel and ShowAR requests and switches the scene between AR (scene 0)
 * and VR (scene 1). Before the first scene is ready, both requests only store their follow-up in
 * the static SenceFinish; afterwards they switch directly. SetScence swaps which toolbar exists,
 * sends UI show and hide messages and sets the run mode. The isLoading flag lets only one
 * AnatomyManager load run at a time. View model events for quit and load completion tear down the
 * toolbars and toggle the right-side buttons.
 */
using Loxodon.Framework.Observables;
using Loxodon.Framework.Services;
using Loxodon.Framework.Views;
using SELBETO.Anatomy;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace SELBETO
{
    public class ReceiveMsg : MonoBehaviour, IReceiveMsg
    {

        /// <summary>
        /// Deferred step that runs when something invokes it after scene setup; it is static, so
        /// every instance shares it, and Dispose clears it.
        /// </summary>
        public static System.Action SenceFinish = null;
        /// <summary>
        /// Assigned elsewhere; each switch into scene 0 passes it a callback that sets the AR run
        /// mode.
        /// </summary>
        public static System.Action<System.Action> StartARAction = null;
        /// <summary>
        /// True while the AR camera is active; ModelInfoUI hides the right-side buttons whenever it
        /// is set.
        /// </summary>
        bool isARStart = false;

        /// <summary>
        /// Stays true until the first deferred StartLoad or StartAR has run.
        /// </summary>
        bool fistStart = true;

        /// <summary>
        /// True means no load is running: it is set false when a load starts and back to true in
        /// the completion callback.
        /// </summary>
        bool isLoading = true;
        /// <summary>
        /// 加载模型的缩放大小
        /// </summary>
        public static float initSize = 160f;
        string curModelPath;

        /// <summary>
        /// Last scene passed to SetScence; LoadModel chooses VR for 1 and AR for any other value.
        /// </summary>
        int senceNum;
        /// <summary>
        /// 模型演示控制类
        /// </summary>
        ModelShowerBase modelShower;

        /// <summary>
        /// 书架界面
        /// </summary>
        private AnatomyViewModel anatomyViewModel;

        /// <summary>
        /// VR右侧系统工具栏
        /// </summary>
        SystemToolBar vrSystemToolbar;

        /// <summary>
        /// ARVR左侧系统工具栏
        /// </summary>
        ARSystemToolBar arSystemToolbar;

        /// <summary>
        /// 模型列表
        /// </summary>
        List<string> modelList;

        private void Awake()
        {
            fistStart = true;
            isLoading = true;
        }

        private void Start()
        {
            // Reuses an existing view model or registers a new one before subscribing to its
            // events.
            anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
            if (anatomyViewModel == null)
            {
                anatomyViewModel = ViewModelBinder.Add<AnatomyViewModel>();
            }
            anatomyViewModel.AppQuit += OnToolQuit;
            anatomyViewModel.LoadModelCompleted += ModelInfoUI;
           
            modelList = ARBookXML.GetModelList();
        }

        public void ShowModel(string modelPath)
        {
            isARStart = false;
            anatomyViewModel.OpenEasyAR.Value = false;
            Debug.Log("模型路径:" + modelPath);
            curModelPath = modelPath;
            // Before the first start only the latest request is kept: ShowAR followed by ShowModel
            // leaves StartLoad as the only deferred step.
            if (fistStart == false)
            {
                SetScence(1);
                LoadModel(modelPath);
            }
            else
            {
                SenceFinish = StartLoad;
            }
        }

        private void StartLoad()
        {
            Debug.Log("unity 场景初始化完成");
            SetScence(1);
            LoadModel(curModelPath);
            fistStart = false;
        }

        public void LoadModel(string modelPath)
        {
            if (senceNum == 1)
            {
                SimpleContext.Get<IVRARSetup>().SetVRAR(RUNMODEL.VR);
            }
            else
            {
                SimpleContext.Get<IVRARSetup>().SetVRAR(RUNMODEL.AR);
            }

            Debug.LogFormat("加载模型路径:{0}", modelPath);
            // The run mode has already been switched, but a missing directory skips the load
            // itself.
            if (!Directory.Exists(modelPath))
            {
                Debug.LogWarningFormat(" 不存在：{0}", modelPath);
                return;
            }

            
            // A request that arrives while a load is running is dropped, not queued.
            if (isLoading)
            {
                isLoading = false;
                AnatomyManager.Instance.Load(modelPath, () => { isLoading = true; });
            }
        }

        /// <summary>
        /// 移动端 设置模型加载的缩放大小
        /// </summary>
        /// <param name="size"></param>
        public void SetLoadSize(string size)
        {
            // float.Parse uses the current culture and throws on text it cannot parse.
            initSize = float.Parse(size);
        }

        public void ShowAR()
        {
            anatomyViewModel.OpenEasyAR.Value = true;
            isARStart = true;
            if (fistStart)
            {
                SenceFinish = StartAR;
            }
            else
            {
                SetScence(0);
            }
        }

        private void StartAR()
        {
            Debug.Log("unity 场景初始化完成");
            SetScence(0);
            fistStart = false;
        }

        //0 AR  1 VR
        private void SetScence(int ScenceNum)
        {
            // Scene 0 hides the model panels, removes the VR toolbar and creates the AR toolbar
            // only once, so its camera handler is wired once.
            senceNum = ScenceNum;
            if (ScenceNum == 0)
            {
                SetARScence();
                if (vrSystemToolbar != null)
                {
                    vrSystemToolbar.Dispose();
                    vrSystemToolbar = null;
                }
                if (arSystemToolbar == null)
                {
                    arSystemToolbar = new ARSystemToolBar();
                    // Turning AR on unloads the current model and frees unused assets; turning it
                    // off restores the VR panels, the button state and the saved camera data.
                    arSystemToolbar.ARCameraAction = (bool p) =>
                    {
                        isARStart = p;
                        anatomyViewModel.OpenEasyAR.Value = p;
                        if (p)
                        {
                            SetARScence();
                            SimpleContext.Get<IVRARSetup>().SetVRAR(RUNMODEL.AR);

                            AnatomyManager.Instance.Unload();
                            Resources.UnloadUnusedAssets();
                            arSystemToolbar.OnUpdateButtonState(true);
                        }
                        else
                        {
                            SimpleContext.Get<IVRARSetup>().SetVRAR(RUNMODEL.VR);
                            SetVRScence();
                            ModelInfoUI();
                            arSystemToolbar.OnUpdateButtonState(false);
                            ModelSetCamera();
                        }
                    };
                    arSystemToolbar.OnUpdateButtonState(true);
                }
                // Runs on every switch into scene 0, even when the AR toolbar already existed.
                if (StartARAction != null)
                {
                    StartARAction(() => { SimpleContext.Get<IVRARSetup>().SetVRAR(RUNMODEL.AR); });
                }
            }
            else
            {
                // Scene 1 mirrors scene 0: it removes the AR toolbar, creates the VR toolbar once
                // and shows the VR panels.
                if (arSystemToolbar != null)
                {
                    arSystemToolbar.Dispose();
                    arSystemToolbar = null;
                }
                if (vrSystemToolbar == null)
                {
                    vrSystemToolbar = new SystemToolBar();
                }
                SetVRScence();
            }
        }

        /// <summary>
        /// 退出工具事件
        /// </summary>
        private void OnToolQuit()
        {
            // The VR toolbar takes priority over the AR one, and the scene is unloaded only when
            // one of the two toolbars exists.
            IDisposable disposable = null;
            if (vrSystemToolbar != null)
            {
                disposable = vrSystemToolbar;
                ViewModelBinder.Get<AnatomyViewModel>().LoadModelCompleted -= ModelInfoUI;
            }else if (arSystemToolbar != null)
            {
                disposable = arSystemToolbar;
            }
            if (disposable != null)
            {
                SceneController.Instance.UnLoadScene();
                disposable.Dispose();
                disposable = null;
                arSystemToolbar = null;
                vrSystemToolbar = null;
            }
            anatomyViewModel.OpenEasyAR.Value = false;
        }


        private void SetVRScence()
        {
            ManagerCenter.Dispatch(SendMsg.UI_MSG, "UI_HIDE", "AnimationPlayPanel");
            ManagerCenter.Dispatch(SendMsg.UI_MSG, "UI_SHOW", "AnatomyModelButton");
            ManagerCenter.Dispatch(SendMsg.UI_MSG, "UI_SHOW", "AnatomyInfoPanel");
            ManagerCenter.Dispatch(SendMsg.UI_MSG, "UI_SHOW", "AnatomyToolBar");
        }

        private void SetARScence()
        {
            ManagerCenter.Dispatch(SendMsg.UI_MSG, "UI_HIDE", "AnimationPlayPanel");
            ManagerCenter.Dispatch(SendMsg.UI_MSG, "UI_HIDE", "AnatomyInfoPanel");
            ManagerCenter.Dispatch(SendMsg.UI_MSG, "UI_HIDE", "AnatomyToolBar");
            ManagerCenter.Dispatch(SendMsg.UI_MSG, "UI_HIDE", "AnatomyModelButton");
        }

        /// <summary>
        ///根据模型类型去显示相关工具信息
        /// </summary>

        private void ModelInfoUI()
        {
            modelShower = AnatomyManager.Instance.CurrentModelControl;
            if (modelShower != null)
            {
                // Right-side buttons appear only in VR mode and only for anatomy, animation and
                // single-anatomy models.
                if (isARStart == false)
                {
                    if (modelShower.modelType == ModelType.ANATOMY || modelShower.modelType == ModelType.ANIMATION || modelShower.modelType == ModelType.SINGLE_ANATOMY)
                    {
                        anatomyViewModel.RightUIBtnActive.Invoke(true);
                    }
                    else
                    {
                        anatomyViewModel.RightUIBtnActive.Invoke(false);
                    }
                }
                else
                {
                    anatomyViewModel.RightUIBtnActive.Invoke(false);
                }
            }
        }

        /// <summary>
        /// 场景摄像机设置自定义配置
        /// </summary>
        private void ModelSetCamera() {
            //AR时不执行
            if (!anatomyViewModel.OpenEasyAR.Value)
            {
                // Saved camera data is applied only outside AR and only when some data exists.
                if (anatomyViewModel.CurrentCameraBasicData.Value != null)
                {
                    SimpleContext.Get<ICameraController>().SetCameraData(anatomyViewModel.CurrentCameraBasicData.Value);
                }
            }
        }

        public void Dispose()
        {
            // Resetting these makes the next ShowModel or ShowAR wait for scene setup again.
            SenceFinish = null;
            fistStart = true;
            isLoading = true;
        }

        public void OnDestroy()
        {
            ViewModelBinder.Get<AnatomyViewModel>().LoadModelCompleted -= ModelInfoUI;
        }


    }
}
