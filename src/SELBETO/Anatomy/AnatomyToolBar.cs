/*
 * Holds three pieces of the anatomy screen. AnatomyToolBar shows the mark point, hot point, menu
 * and animation controls, forwards them to AnatomyUIController, pushes tree-menu data through
 * ModelMenuMsgControl, and lets the AnatomyViewModel show, hide or switch those controls through
 * events, bindings and delegate slots that Dispose clears and UpdateView restores. AnatomyTopBar
 * is a fixed title bar that maximizes, restores, minimizes, quits and drags the application window
 * through WinTools, polling the window state and the mouse every frame. AnatomyUIController turns
 * UI actions into messenger broadcasts named after AnatomyMessageType values, ManagerCenter
 * dispatches, mark point calls or view model writes.
 */
using DG.Tweening;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace SELBETO.Anatomy
{
    [CustomUIClass("AnatomyToolBar", typeof(AnatomyToolBar))]
    public class AnatomyToolBar : AnimationUIViewBase
    {
        private AnatomyUIController anatomyUIController;
        private IMessenger messenger;
        protected AnatomyViewModel AnatomyViewModel;

        private Toggle tg_markpoint;
        private Toggle tg_hotpoint;
        private Button tg_hotpointMenu;
        private ToggleGroup tgGroup;

        /// <summary>
        /// Open state of the tree menu as flipped by the menu button; OnEnableMenuBtn lets the view
        /// model overwrite it, so the next click flips from the state it set.
        /// </summary>
        bool menuBtn;

        private Toggle btn_anim;

        public AnatomyToolBar()
        {
            UIDisType.mUIViewType = UIViewType.Normal;
            UIDisType.mUIViewMode = UIViewMode.Normal;
            UIDisType.mUIPierceType = UIPierceType.None;

            messenger = SimpleContext.Get<IMessenger>();
            AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();//获取模型数据对象
            anatomyUIController = SimpleContext.Get<AnatomyUIController>();
        }

        /// <summary>
        /// 初始化面板
        /// </summary>
        public override void InitView()
        {

            AnatomyViewModel.LoadReset += OnReset;
            // The panel's own ToggleGroup, which OnReset uses to switch off every toggle
            // registered with it.
            tgGroup = UIObject.GetComponent<ToggleGroup>();

            //标识
            tg_markpoint = UIObject.transform.FindChildByName<Toggle>("Toggle_标识");
            //热点
            tg_hotpoint = UIObject.transform.FindChildByName<Toggle>("Toggle_热点");
            //热点目录
            tg_hotpointMenu = UIObject.transform.FindChildByName<Button>("Button_目录");

            //点击标识按钮弹出标识面板
            tg_markpoint.onValueChanged.AddListener(o =>
            {
                // Mark points are shown or hidden first; the menu data is then built from the
                // current model's extension info and sent only when an IMenuListMsg is registered
                // in SimpleContext.
                anatomyUIController.OnMarkPoint(o);
                if (o)
                {
                    if (SimpleContext.Get<IMenuListMsg>() != null)
                    {
                        TreeMenuDataList menudata = Singleton<ModelMenuMsgControl>.Instance.GetListByMExtension(MonoSingleton<AnatomyManager>.Instance.CurrentModelControl.ModelExtensionInfoList);
                        Singleton<ModelMenuMsgControl>.Instance.SendMsgBy(menudata, SimpleContext.Get<IMenuListMsg>());
                    }
                }
                // Turning the toggle off also hides the mobile tree menu panel; turning it on
                // leaves that panel alone.
                HideMobielTreeMenuPanel(o);
            });

            //点击热点按钮弹出热点列表
            tg_hotpoint.onValueChanged.AddListener(o =>
            {
                if (o)
                {
                    if (SimpleContext.Get<IMenuListMsg>() != null)
                    {
                        // Unlike the mark point toggle, the hot point list is sent as the current
                        // model's TreeMenuDataList without conversion, and before OnHotPoint is
                        // called.
                        Singleton<ModelMenuMsgControl>.Instance.SendMsgBy(MonoSingleton<AnatomyManager>.Instance.CurrentModelControl.TreeMenuDataList, SimpleContext.Get<IMenuListMsg>());
                    }
                }
                HideMobielTreeMenuPanel(o);
                anatomyUIController.OnHotPoint(o);
            });

            menuBtn = false;
            // Each click flips menuBtn: a click that opens sends the extension-based menu data, a
            // click that closes hides the mobile tree menu panel.
            tg_hotpointMenu.onClick.AddListener(() =>
            {
                menuBtn = !menuBtn;
                HideMobielTreeMenuPanel(menuBtn);
                if (menuBtn && SimpleContext.Get<IMenuListMsg>() != null)
                {
                    TreeMenuDataList menudata = Singleton<ModelMenuMsgControl>.Instance.GetListByMExtension(MonoSingleton<AnatomyManager>.Instance.CurrentModelControl.ModelExtensionInfoList);
                    Singleton<ModelMenuMsgControl>.Instance.SendMsgBy(menudata, SimpleContext.Get<IMenuListMsg>());
                }
            });

            // Events use += while the four UI delegate slots use plain assignment, so each slot
            // drives only the toolbar that was last initialized or updated.
            AnatomyViewModel.SetEnableHotpoint += OnEnableHotpintButton;
            AnatomyViewModel.SetEnableMarkpoint += OnEnableMarkpointButton;
            AnatomyViewModel.SetEnableMemuBtn += SetEnableMemuBtn;
            AnatomyViewModel.MarkUIBtnActive = OnEnableMarkToggle;
            AnatomyViewModel.HotUIBtnActive = OnEnableHotToggle;
            AnatomyViewModel.AnimUIBtnActive = OnEnableAnimToggle;
            AnatomyViewModel.MenuUIBtnActive = OnEnableMenuBtn;
            // EnableAnim shows or hides the animation toggle; systemToolCount moves the whole
            // toolbar down as system tool items are added.
            AnatomyViewModel.Bind<bool>("EnableAnim", OnEnableAnimButton);
            AnatomyViewModel.Bind<int>("systemToolCount", OnToolBarPosChange);

            //动画按钮
            btn_anim = UIObject.transform.FindChildByName<Toggle>("Toggle_动画");

            btn_anim.onValueChanged.AddListener(o =>
            {
                if (o)
                {
                    // The animation toggle opens or closes the AnimationPlayPanel through
                    // ManagerCenter rather than through the controller.
                    ManagerCenter.Dispatch(0, "UI_SHOW", "AnimationPlayPanel");
                }
                else
                {
                    ManagerCenter.Dispatch(0, "UI_HIDE", "AnimationPlayPanel");
                }
                HideMobielTreeMenuPanel(o);
            });


            // The animation toggle starts hidden until EnableAnim becomes true.
            OnEnableAnimButton(false, false);

        }

        public override void UpdateView(object _uiData = null)
        {
            Debug.Log("========AnatomyToolBar.UpdateView");
            base.UpdateView(_uiData);
            // A null SetEnableHotpoint means Dispose has removed the handlers. Re-adding them only
            // then avoids subscribing twice. All the view-model handlers that Dispose removes
            // are restored here.
            if (AnatomyViewModel.SetEnableHotpoint == null)
            {
                Debug.Log("========AnatomyToolBar.UpdateView ok!==");
                AnatomyViewModel.SetEnableHotpoint += OnEnableHotpintButton;
                AnatomyViewModel.SetEnableMarkpoint += OnEnableMarkpointButton;
                AnatomyViewModel.Bind<bool>("EnableAnim", OnEnableAnimButton);
                AnatomyViewModel.LoadReset += OnReset;
                AnatomyViewModel.SetEnableMemuBtn += SetEnableMemuBtn;
                AnatomyViewModel.MarkUIBtnActive = OnEnableMarkToggle;
                AnatomyViewModel.HotUIBtnActive = OnEnableHotToggle;
                AnatomyViewModel.AnimUIBtnActive = OnEnableAnimToggle;
                AnatomyViewModel.MenuUIBtnActive = OnEnableMenuBtn;
                AnatomyViewModel.Bind<int>("systemToolCount", OnToolBarPosChange);
            }
            // Repositions on every update using the current count, since the binding fires only
            // when the count changes.
            OnToolBarPosChange(0, AnatomyViewModel.systemToolCount.Value);

        }

        void OnToolBarPosChange(int oldValue, int newValue)
        {
            Debug.Log("===========system tool bar count:" + newValue);
            // The count is read from the view model, not from the arguments; for example item
            // height 40, count 3 and systemToolPos (10, 200) place the toolbar at (10, 80).
            float offsety = AnatomyViewModel.systemToolItemHeight * AnatomyViewModel.systemToolCount.Value;
            offsety = AnatomyViewModel.systemToolPos.y - offsety;
            UIObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(AnatomyViewModel.systemToolPos.x, offsety);
        }

        /// <summary>
        /// 冻结界面
        /// </summary>
        public override void FreezeView()
        {
            // Switching the active toggles off before freezing runs their listeners, so mark
            // points, hot points and the animation panel are closed rather than left open behind a
            // frozen view.
            if (tg_markpoint.isOn)
            {
                tg_markpoint.isOn = false;
            }

            if (tg_hotpoint.isOn)
            {
                tg_hotpoint.isOn = false;
            }
            if (btn_anim.isOn)
            {
                btn_anim.isOn = false;
            }
            base.FreezeView();
        }

        /// <summary>
        /// 隐藏界面操作
        /// </summary>
        /// <param name="_action"></param>
        public override void HideView(Action _action = null)
        {
            base.HideView(_action);
        }



        /// <summary>
        /// Hides only: a true argument does nothing, so callers pass the new toggle state and the
        /// menu closes whenever a feature is turned off.
        /// </summary>
        void HideMobielTreeMenuPanel(bool op)
        {
            if (!op)
                ManagerCenter.Dispatch(AreaCode.UI, "UI_HIDE", "MobileTreeMenuPanel");
        }

        /// <summary>
        /// 直接关闭释放处理逻辑
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Removes what InitView registered; UpdateView checks whether SetEnableHotpoint is
            // null to decide whether to subscribe again.
            AnatomyViewModel.LoadReset -= OnReset;

            AnatomyViewModel.UnBind<bool>("EnableAnim", OnEnableAnimButton);
            AnatomyViewModel.UnBind<int>("systemToolCount", OnToolBarPosChange);
            AnatomyViewModel.SetEnableHotpoint -= OnEnableHotpintButton;
            AnatomyViewModel.SetEnableMarkpoint -= OnEnableMarkpointButton;
            AnatomyViewModel.SetEnableMemuBtn -= SetEnableMemuBtn;
            // Clearing the delegate slots stops the view model from driving the toggles of a
            // disposed panel.
            AnatomyViewModel.MarkUIBtnActive = null;
            AnatomyViewModel.HotUIBtnActive = null;
            AnatomyViewModel.AnimUIBtnActive = null;
            AnatomyViewModel.MenuUIBtnActive = null;
        }


        void OnReset()
        {
            // Clears the group and then each toggle explicitly; any toggle that was on fires its
            // listener and switches its feature off.
            tgGroup.SetAllTogglesOff();
            tg_markpoint.isOn = false;
            btn_anim.isOn = false;
            tg_hotpoint.isOn = false;
        }

        /// <summary>
        /// 设置标识按钮的可见性
        /// </summary>
        /// <param name="_newEnable"></param>
        void OnEnableMarkpointButton(bool _newEnable)
        {
            Debug.Log("设置标识按钮可见性" + _newEnable.ToString());
            // The toggle is switched off before being hidden, so an active mark point display is
            // closed through its listener instead of staying on with no visible control.
            tg_markpoint.isOn = false;
            tg_markpoint.gameObject.SetActive(_newEnable);
        }

        /// <summary>
        /// 设置热点按钮的可见性
        /// </summary>
        /// <param name="_newEnable"></param>
        void OnEnableHotpintButton(bool _newEnable)
        {
            Debug.Log("设置标识按钮可见性" + _newEnable.ToString());
            // Same order as for mark points: the hot point display is closed before its toggle
            // disappears.
            tg_hotpoint.isOn = false;
            tg_hotpoint.gameObject.SetActive(_newEnable);
        }

        void SetEnableMemuBtn(bool _value)
        {
            tg_hotpointMenu.gameObject.SetActive(_value);
        }

        /// <summary>
        /// 设置动画按钮的可见性
        /// </summary>
        /// <param name="_oldEnable"></param>
        /// <param name="_newEnable"></param>
        void OnEnableAnimButton(bool _oldEnable, bool _newEnable)
        {
            btn_anim.gameObject.SetActive(_newEnable);
        }

        void OnEnableMarkToggle(bool op)
        {
            // Writes isOn only when it differs, so the listener and the menu and panel dispatches
            // it makes run only on a real change.
            if (tg_markpoint.isOn != op) tg_markpoint.isOn = op;
        }
        void OnEnableHotToggle(bool op)
        {
            if (tg_hotpoint.isOn != op) tg_hotpoint.isOn = op;
        }
        void OnEnableAnimToggle(bool op)
        {
            if (btn_anim.isOn != op) btn_anim.isOn = op;
        }
        void OnEnableMenuBtn(bool op)
        {
            // Only stores the flag; the menu panel itself is not shown or hidden here.
            menuBtn = op;
        }
    }



    [CustomUIClass("AnatomyTopBar", typeof(AnatomyTopBar))]
    public class AnatomyTopBar : AnimationUIViewBase
    {
        private ICameraController cameraController;
        private IMessenger messenger;
        private WinTools WinTools;

        GameObject dragPanel;

        Button btn_Close;
        Button btn_Max;
        Button btn_Win;
        Button btn_Min;
        Button btn_topBar;

        bool isWindowTrag;
        float curTragTime;

        GameObject uiCanvas;
        CanvasScaler uiCanvasScaler;


        protected AnatomyViewModel AnatomyViewModel;

        bool isMax;


        public AnatomyTopBar()
        {
            // Uses the Fixed view type, unlike the Normal panels in this file.
            UIDisType.mUIViewType = UIViewType.Fixed;
            UIDisType.mUIViewMode = UIViewMode.Normal;
            UIDisType.mUIPierceType = UIPierceType.None;


            cameraController = SimpleContext.Get<ICameraController>();
            messenger = SimpleContext.Get<IMessenger>();
            AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();//获取模型数据对象
            WinTools = SimpleContext.Get<WinTools>();
            uiCanvas = MonoSingleton<UIManager>.Instance.CanvasObject;
            uiCanvasScaler = uiCanvas.GetComponent<CanvasScaler>();
        }


        public override void InitView()
        {
            dragPanel = UIObject.transform.FindChildByName("Image").gameObject;
            btn_Close = UIObject.transform.FindChildByName<Button>("Button_Close");
            btn_Max = UIObject.transform.FindChildByName<Button>("Button_Max");
            btn_Win = UIObject.transform.FindChildByName<Button>("Button_Win");
            btn_Min = UIObject.transform.FindChildByName<Button>("Button_Min");
            btn_Close.onClick.AddListener(() =>
            {
                // Closes the whole application, not just this view.
                Application.Quit();
            });
            btn_Max.onClick.AddListener(() => { WinTools.SetMax(); });

            btn_Min.onClick.AddListener(() => { WinTools.SetMin(); });
            btn_Win.onClick.AddListener(() => { WinTools.SetRestore(); });

            // Pressing the Image area starts a window drag; Update then follows the mouse until
            // the left button is released.
            RegistButtonEvent("Image", EventTriggerType.OnDown, (p) =>
            {
                curTragTime = Time.time;
                isWindowTrag = true;
                WinTools.BegainDragWindow();
            });


            // Leaving the Image area clears the drag flag, so Update stops moving the window.
            RegistButtonEvent("Image", EventTriggerType.OnExit, (p) =>
            {
                isWindowTrag = false;
            });

            // Double-clicking the title area toggles between maximized and restored, according to
            // WinTools.IsMax.
            RegistButtonEvent("Image", EventTriggerType.OnDbClick, (p) =>
            {
                if (!WinTools.IsMax)
                {
                    WinTools.SetMax();
                }
                else
                {
                    WinTools.SetRestore();
                }
            });

        }

        public override void Update()
        {

            if (WinTools == null)
                return;

            // When the reported state is true the restore button is shown and the maximize button
            // hidden, and the opposite when false, so only one of the two is visible at a time.
            WinTools.GetWindowState((o) =>
            {
                btn_Win.gameObject.SetActive(o);
                btn_Max.gameObject.SetActive(!o);
            });

            if (isWindowTrag)
            {
                // Skips the frame in which the button was just pressed; on release the drag is
                // ended, and while the button is held the window is moved.
                if (!Input.GetMouseButtonDown(0))
                {
                    if (Input.GetMouseButtonUp(0))
                    {
                        isWindowTrag = false;
                        WinTools.EndDragWindow();
                    }
                    else
                    { 
                        if (Input.GetMouseButton(0))
                        {
                            WinTools.DragWindow();
                        }
                    }
                }
            }
        }
    }



    /// <summary>
    /// 处理界面相关信息
    /// </summary>
    public class AnatomyUIController
    {
        /// <summary>
        /// Shows and hides the point displays; OnMarkPoint and OnHotPoint both use it with
        /// different type strings.
        /// </summary>
        private IMarkPointCtrl markPointCtrl;
        private IMessenger messenger;

        protected AnatomyViewModel anatomyViewModel;

        public AnatomyUIController()
        {

            messenger = SimpleContext.Get<IMessenger>();
            anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();//获取模型数据对象
            markPointCtrl = SimpleContext.Get<IMarkPointCtrl>();
        }


        #region Selected模型隐藏透明显示按钮事件
        /// <summary>
        /// 选中模型隐藏
        /// </summary>
        public void HideSelected()
        {
            // Each broadcast uses the enum member's name as the message key, so listeners have to
            // register under that same string.
            messenger.Broadcast(AnatomyMessageType.HIDE_SELECTION.ToString());
        }

        /// <summary>
        ///模型其他部隐藏
        /// </summary>
        public void HideOther()
        {
            messenger.Broadcast(AnatomyMessageType.HIDE_OTHER.ToString());
        }

        /// <summary>
        /// 选中模型透明
        /// </summary>
        public void TransparentSelected()
        {
            messenger.Broadcast(AnatomyMessageType.TRANSPARENT_SELECTION.ToString());
        }

        /// <summary>
        /// 模型其他部透明
        /// </summary>
        public void TransparentOther()
        {
            messenger.Broadcast(AnatomyMessageType.TRANSPARENT_OTHER.ToString());
        }

        /// <summary>
        /// 反选模型
        /// </summary>
        public void SelectOther()
        {
            messenger.Broadcast(AnatomyMessageType.INVERT_SELECTION.ToString());
        }

        #endregion

        /// <summary>
        /// 撤销
        /// </summary>
        public void Undo()
        {
            messenger.Broadcast(AnatomyMessageType.CANCEL.ToString());
        }

        /// <summary>
        /// 模型居中显示
        /// </summary>
        public void OnForcus()
        {
            messenger.Broadcast(AnatomyMessageType.FORCUS.ToString());
        }

        /// <summary>
        /// 模型重置
        /// </summary>
        public void OnResetModel()
        {
            messenger.Broadcast(AnatomyMessageType.RESET.ToString());
        }

        /// <summary>
        /// 隐藏模型
        /// </summary>
        /// <param name="_flag"></param>
        public void OnHideModel(bool _flag)
        {
            // Flag-carrying messages pass the toggle state as the broadcast argument.
            messenger.Broadcast(AnatomyMessageType.ANATOMY.ToString(), _flag);
        }

        /// <summary>
        /// 拖拽模型
        /// </summary>
        /// <param name="_flag"></param>
        public void OnDragMove(bool _flag)
        {
            messenger.Broadcast(AnatomyMessageType.DRAG_MOVE.ToString(), _flag);
        }
        /// <summary>
        /// 选择单个部位还是多个部位
        /// </summary>
        /// <param name="_isMulti"></param>
        public void OnSelectState(bool _isMulti)
        {
            messenger.Broadcast(AnatomyMessageType.SELECT_MULTI.ToString(), _isMulti);
        }

        /// <summary>
        /// 截图功能
        /// </summary>
        public void OnScreenShot(Action shotCallBack = null)
        {
            // The work happens in the Capture callback: the captured image is shown in an
            // ImageShowWinow, and shotCallBack runs only after that.
            MonoSingleton<ImageManager>.Instance.Capture(false, (p) =>
            {
                MonoSingleton<UIManager>.Instance.ShowUIView<ImageShowWinow>(p, null);
                if (shotCallBack != null)
                {
                    shotCallBack.Invoke();
                }
            });
        }

        /// <summary>
        /// 笔记
        /// </summary>
        public void OnNote()
        {
            ManagerCenter.Dispatch(0, "UI_SHOW", "NoteControlWindow");
        }

        /// <summary>
        /// 设置
        /// </summary>
        public void OnSetUp()
        {
            ManagerCenter.Dispatch(0, "UI_SHOW", "SystemSetWindow");
        }

        /// <summary>
        /// 帮助
        /// </summary>
        public void OnHelp()
        {
            ManagerCenter.Dispatch(AreaCode.UI, "UI_SHOW", "HelpWindow");
        }

        /// <summary>
        /// 隐藏界面
        /// </summary>
        public void OnHideUI(bool _flag)
        {
            if (_flag)
            {
                // True freezes every UI view currently shown; false shows the frozen ones again.
                MonoSingleton<UIManager>.Instance.FreezeCurrentShowUIViews();
            }
            else
            {
                MonoSingleton<UIManager>.Instance.ReShowFreezeUIViews();
            }
        }

        /// <summary>
        /// 标识点
        /// </summary>
        public void OnMarkPoint(bool _flag)
        {
            if (_flag)
            {
                // Both this method and OnHotPoint call Hide() when turned off, whichever type was
                // shown.
                markPointCtrl.ShowByType("MK");
            }
            else
            {
                markPointCtrl.Hide();
            }
        }

        public void OnHotPoint(bool _flag)
        {
            if (_flag)
            {
                markPointCtrl.ShowByType("HT");
            }
            else
            {
                markPointCtrl.Hide();
            }
        }

        /// <summary>
        /// 退出程序
        /// </summary>
        public void OnApplicationQuit()
        {
            // Invokes AppQuit only when a handler is set; this method does not itself end the
            // application.
            if (anatomyViewModel.AppQuit != null)//退出按钮
            {
                anatomyViewModel.AppQuit();
            }
            Debug.Log("退出程序");
        }



        public void OnBackModel()
        {
            MonoSingleton<AnatomyManager>.Instance.BackOff();
        }

        /// <summary>
        /// 右下角信息栏视图显示
        /// </summary>
        /// <param name="_flag"></param>
        public void OnVisibleInfoPanle(bool _flag)
        {
            // Writes the observable InfoPanelVisible value, so whatever is bound to it shows or
            // hides the info panel.
            anatomyViewModel.InfoPanelVisible.Value = _flag;
        }




    }

}
