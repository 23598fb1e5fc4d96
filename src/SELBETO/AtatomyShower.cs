/*
 * Drives one 3D model viewing scene. InitScene prepares the camera controller and registers the
 * screenshot and saved-view managers. The OpenScene coroutine then loads the asset bundles, builds
 * the right and top toolbar actions and publishes them through UIGlobeVariable. It goes on to load
 * the model, set up the rotating camera around the loaded root object and show the UI panels.
 * Toolbar callbacks act through ShowObjectManager and ManagerCenter messages, and UnloadScene
 * detaches the click handler and empties the action lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    [CustomSceneClass("AtatomyShower", typeof(AtatomyShower))]
    public class AtatomyShower : EyeSceneBase
    {
        /// <summary>
        /// Bundle paths passed to LoadBundles at the start of OpenScene; set in the constructor.
        /// </summary>
        protected string[] assetBundles;
        /// <summary>
        /// Real time taken at construction; OpenScene subtracts it to log how long everything up to
        /// the end of model loading took.
        /// </summary>
        private float _t1;

        /// <summary>
        /// Image components of the anatomy button, cached from the click handler's arguments on its
        /// first press; SetAnatomy returns early while anatomy_btn_big is still null.
        /// </summary>
        protected UnityEngine.UI.Image anatomy_btn_big;
        protected UnityEngine.UI.Image anatomy_btn_small;

        /// <summary>
        /// Same caching for the disassemble button, read by SetAssemble.
        /// </summary>
        protected UnityEngine.UI.Image disassemble_btn_big;
        protected UnityEngine.UI.Image disassemble_btn_small;

        /// <summary>
        /// Both lists are only appended to and are handed by reference to UIGlobeVariable in
        /// OpenScene.
        /// </summary>
        protected List<ButtonAction> rightBarAction = new List<ButtonAction>();
        protected List<ButtonActionBase> TopBarAction = new List<ButtonActionBase>();

        /// <summary>
        /// Model identifier passed to IELoadModel and, once loading completes, used as the
        /// ModelViewManager config file name.
        /// </summary>
        protected string ModelID = "";

        public AtatomyShower()
        {
            _t1 = Time.realtimeSinceStartup;
            ModelID = "EyeModel";

            assetBundles =
               new string[]
               {
                    "bundles/datas",
                    "bundles/ui/common",
                    "bundles/ui/ObjectShower",
                    "bundles/prefabs/ModelSignLabel"
               };
        }
        public override void InitScene()
        {
            // The ModelViewManager registered below is fetched from SimpleContext by the
            // load-complete callback in IELoadModel, so InitScene must run before OpenScene.
            CameraControlManager.Instance.OnInit();
            Debug.Log("分支测试");
            SimpleContext.Regist(new ImageManagerController("ScreenShot", "NoteConfig.json"));
            SimpleContext.Regist(new ModelViewManager("ViewData", "NoteConfig.json"));
        }
        public override IEnumerator OpenScene()
        {
            //AssetBundles
            ActiveProgressBar(true);
            // Waits for every bundle before building the toolbars or loading the model.
            yield return LoadBundles(assetBundles);
            SetRightToolBar();
            SetTopBar();
            // Published before the model loads; the same list objects are shared, not copied.
            UIGlobeVariable.RightButtonActions = rightBarAction;
            UIGlobeVariable.TopBarActions = TopBarAction;
            // The camera setup below reads ShowObjectManager.Instance.RootShowObject, so it waits
            // for this coroutine to finish.
            yield return IELoadModel(ModelID);

            float _t2 = Time.realtimeSinceStartup;
            Debug.Log("生成模型完毕！耗时：" + (_t2 - _t1));

            ManagerCenter.Dispatch(1, "CAM_ACTIVE_CAMERA", "ROTATE_CAMERA");

            RotateCameraData data = resLoad.LoadAsset<RotateCameraData>("Bundles/Datas/EyeCameraData");
            // CAM_INIT receives the loaded camera data before CAM_EXCUTE resets the view at once
            // onto the model root.
            ManagerCenter.Dispatch(1, "CAM_INIT", data);
            ManagerCenter.Dispatch(1, "CAM_EXCUTE", new MessageData<object, object>("RESET_AT_ONCE", ShowObjectManager.Instance.RootShowObject));

            ManagerCenter.Dispatch(1, "CAM_LIGHT", true);
            // Paired with the unsubscribe in UnloadScene; a non-null selection opens the
            // selected-object window and a null one hides it.
            ShowObjectManager.Instance.ClickObjectAction += SelectAction;
            ActiveProgressBar(false);

            ShowUI();
        }
        protected virtual void ShowUI()
        {
            ManagerCenter.Dispatch(0, "UI_SHOW", "RightToolBar");
            ManagerCenter.Dispatch(0, "UI_SHOW", "ModelLeftControlBar");
        }
        public override void UnloadScene()
        {
            // Base unloading runs first, then the light is switched off and the click handler
            // detached.
            base.UnloadScene();
            ManagerCenter.Dispatch(1, "CAM_LIGHT", false);
            ShowObjectManager.Instance.ClickObjectAction -= SelectAction;
            for (int i = 0; i < rightBarAction.Count; i++)
            {
                rightBarAction[i] = null;
            }
            // SetRightToolBar and SetTopBar only append, so without this clearing a reopened scene
            // would list every button twice.
            rightBarAction.Clear();
            for (int i = 0; i < TopBarAction.Count; i++)
            {
                TopBarAction[i] = null;
            }
            // UIGlobeVariable.TopBarActions still points at this same list and therefore sees it
            // empty, while RightButtonActions is set to null.
            TopBarAction.Clear();
            UIGlobeVariable.RightButtonActions = null;
            ShowObjectManager.Instance.Clear();
            NoteController.Instance.Clear();
        }
        protected void SelectAction(IShowObjectView p)
        {
            if (p != null)
            {
                ManagerCenter.Dispatch(0, "UI_SHOW", new MessageData<object, object>("SelectedObjectWindow", p));
            }
            else
            {
                ManagerCenter.Dispatch(0, "UI_HIDE", "SelectedObjectWindow");
            }
        }
        protected virtual IEnumerator IELoadModel(string _modelID)
        {
            // Reports progress through OnProgress; the delegate runs once loading is done and
            // points ModelViewManager at the config named after the model ID, for example
            // "EyeModel".
            yield return ShowObjectManager.Instance.LoadModelAsyn(_modelID, OnProgress,
                delegate
                {
                    // 设置配置表
                    SimpleContext.Get<ModelViewManager>().SetConfigFileName(_modelID);
                });
        }
        public override void OnUpdate()
        {
            // The A key restores all objects and resets the camera without passing the root object
            // or touching the mode toggles.
            if (Input.GetKeyDown(KeyCode.A))
            {
                ShowObjectManager.Instance.ResetAll();
                ManagerCenter.Dispatch(1, "CAM_EXCUTE", "RESET");
            }
        }
        /// <summary>
        /// Builds the right toolbar in display order. Most handlers end by switching both
        /// disassemble and anatomy modes off. The disassemble and anatomy handlers flip their own
        /// mode and turn the other off, and the screenshot handler leaves both modes alone.
        /// </summary>
        protected virtual void SetRightToolBar()
        {


            rightBarAction.Add(new ButtonAction("还  原", "UIImages/Icon/还原", (o) =>
            {
                ManagerCenter.Dispatch(1, "CAM_EXCUTE", new MessageData<object, object>("RESET", ShowObjectManager.Instance.RootShowObject));
                ShowObjectManager.Instance.ResetAll();
                SetAssemble(false);
                SetAnatomy(false);
            }));
            rightBarAction.Add(new ButtonAction("全  显", "UIImages/Icon/全显", (o) =>
            {
                ShowObjectManager.Instance.ShowAll();
                SetAssemble(false);
                SetAnatomy(false);
            }));
            rightBarAction.Add(new ButtonAction("撤  销", "UIImages/Icon/撤销", (o) =>
            {
                ShowObjectManager.Instance.UndoCommand();
                SetAssemble(false);
                SetAnatomy(false);
            }));

            rightBarAction.Add(new ButtonAction("居  中", "UIImages/Icon/居中", (o) =>
            {
                // Centres on the last clicked object's GameObject, or on the whole model root when
                // nothing is clicked.
                IShowObjectView ioView = ShowObjectManager.Instance.CurrentClickedObject;
                if (ioView != null)
                {
                    ManagerCenter.Dispatch(1, "CAM_MOVT_TO_TARGET", ioView.GameObject);
                }
                else
                {
                    ManagerCenter.Dispatch(1, "CAM_MOVT_TO_TARGET", ShowObjectManager.Instance.RootShowObject);
                }
                SetAssemble(false);
                SetAnatomy(false);
            }));
            rightBarAction.Add(new ButtonAction());
            // Three-argument form: m and n give the big and small button objects whose Image
            // components are cached on the first press.
            rightBarAction.Add(new ButtonAction("拆  解", "UIImages/Icon/拆解", (o, m, n) =>
            {
                if (disassemble_btn_big == null)
                {
                    disassemble_btn_big = m.GetComponent<UnityEngine.UI.Image>();
                }
                if (disassemble_btn_small == null)
                {
                    disassemble_btn_small = n.GetComponent<UnityEngine.UI.Image>();
                }
                // Toggles from ShowObjectManager's current flag, so the label follows the flag
                // even when another handler changed the mode.
                SetAssemble(!ShowObjectManager.Instance.IsDisassemble);
                SetAnatomy(false);
            }));
            rightBarAction.Add(new ButtonAction("解  剖", "UIImages/Icon/解剖", (o, m, n) =>
            {
                if (anatomy_btn_big == null)
                {
                    anatomy_btn_big = m.GetComponent<UnityEngine.UI.Image>();
                }
                if (anatomy_btn_small == null)
                {
                    anatomy_btn_small = n.GetComponent<UnityEngine.UI.Image>();
                }
                SetAnatomy(!ShowObjectManager.Instance.IsAnatomyMode);
                SetAssemble(false);
            }));
            rightBarAction.Add(new ButtonAction());

            rightBarAction.Add(new ButtonAction("截  屏", "UIImages/Icon/截屏", (o) =>
            {
                MonoSingleton<ImageManager>.Instance.Capture(CameraManage.Instance.CurrentCamera, false,
                    p => { MonoSingleton<UIManager>.Instance.ShowUIView<ImageShowWinow>(p); });
            }));
            rightBarAction.Add(new ButtonAction("笔  记", "UIImages/Icon/笔记管理", (o) =>
            {
                ManagerCenter.Dispatch(0, "UI_SHOW", "ImageManagerWindow");
                SetAssemble(false);
                SetAnatomy(false);
            }));
            rightBarAction.Add(new ButtonAction("标  注", "UIImages/Icon/标注", (o) =>
            {
                ManagerCenter.Dispatch(0, "UI_SHOW", "NoteControlWindow");
                SetAssemble(false);
                SetAnatomy(false);
            }));
            rightBarAction.Add(new ButtonAction("视  图", "UIImages/Icon/笔记管理", (o) =>
            {
                ManagerCenter.Dispatch(0, "UI_SHOW", "ModelViewWindow");
                SetAssemble(false);
                SetAnatomy(false);
            }));
        }
        /// <summary>
        /// Sets the disassemble flag, swaps the button label between its two texts, and enables
        /// both button images only while the mode is on. Before the disassemble button's first
        /// press the images are not cached, so every call returns without touching IsDisassemble.
        /// </summary>
        protected void SetAssemble(bool _isTrue)
        {
            if (disassemble_btn_big == null)
            {
                return;
            }
            UnityEngine.UI.Text txt = disassemble_btn_big.GetComponentInChildren<UnityEngine.UI.Text>();
            if (_isTrue == true)
            {
                txt.text = "查  看";
            }
            else
            {
                txt.text = "拆  解";
            }
            ShowObjectManager.Instance.IsDisassemble = _isTrue;
            disassemble_btn_big.enabled = _isTrue;
            disassemble_btn_small.enabled = _isTrue;
        }
        /// <summary>
        /// Mirror of SetAssemble for IsAnatomyMode, with the same early return before the anatomy
        /// button's first press.
        /// </summary>
        protected void SetAnatomy(bool _isTrue)
        {
            if (anatomy_btn_big == null)
            {
                return;
            }
            UnityEngine.UI.Text txt = anatomy_btn_big.GetComponentInChildren<UnityEngine.UI.Text>();
            if (_isTrue == true)
            {
                txt.text = "恢  复";
            }
            else
            {
                txt.text = "解  剖";
            }

            ShowObjectManager.Instance.IsAnatomyMode = _isTrue;
            anatomy_btn_big.enabled = _isTrue;
            anatomy_btn_small.enabled = _isTrue;
        }
        protected virtual void SetTopBar()
        {
            // The only top bar entry quits the application.
            TopBarAction.Add(new ButtonActionBase("关 闭", "UIImages/CmnIcon/clear-button", (o) =>
            {
                Application.Quit();
            }));
        }
    }
}
