/*
 * Builds a toolbar with pen, interface-toggle, exit and AR buttons, plus a sliding name panel, and
 * keeps both in step with AnatomyViewModel. The toolbar is kept across scene loads. The
 * constructor creates the UI, stores the toolbar's layout figures in the view model and subscribes
 * to note closing. The AR button flips the private cameraAction flag and reports it through
 * ARCameraAction. While cameraAction is true, SetTool leaves the buttons alone and
 * OnUpdateButtonState decides which are visible, publishing the number of active buttons to
 * systemToolCount. Dispose destroys both objects and removes the bindings and handlers added here.
 */
using DG.Tweening;
using SELBETO.Anatomy;
using SELBETO.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
    public class ARSystemToolBar : IDisposable
    {
        private AnatomyUIController anatomyUIController;

        /// <summary>
        /// Receives the new AR state on each AR button click. With no subscriber, a click changes
        /// nothing, not even cameraAction.
        /// </summary>
        public Action<bool> ARCameraAction;
        /// <summary>
        /// True while the AR camera view is on. It gates SetTool and selects which icon
        /// SetButtonARState shows.
        /// </summary>
        bool cameraAction;
        private AnatomyViewModel anatomyViewModel;

        private GameObject UIObject;

        private Button button_exit;
        private Toggle toggle_ui;
        private Text toggle_text;
        private Button button_AR;
        
        private Button button_pen;

        private GameObject simpleNamePanel;
        private RectTransform simpPanelRect;
        private Text txt_NameCN;


        /// <summary>
        /// Overwritten in the constructor by the toolbar's child count, so GetItemCount scans every
        /// child present at creation.
        /// </summary>
        int itemCount = 2;


        public ARSystemToolBar()
        {
            // OnCreate must run first, because itemCount and SetSystemToolBar read UIObject and
            // anatomyViewModel, which it assigns.
            OnCreate();
            itemCount = UIObject.transform.childCount;
            SetSystemToolBar();
            // When the note view closes, Show brings back the tools that the pen button hid.
            NoteController.Instance.OnClose += Show;
            anatomyUIController = SimpleContext.Get<AnatomyUIController>();
        }

        private void OnCreate()
        {
            anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
            // The name panel text follows ModelInfo through UpdatePanel. LoadModelCompleted lets
            // OnARBtnState show the AR button after a load in AR mode.
            anatomyViewModel.Bind<ModelInfomation>(nameof(anatomyViewModel.ModelInfo), UpdatePanel);
            anatomyViewModel.LoadModelCompleted += OnARBtnState;
            UIObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/ARSystemToolBar"));
            // Only the toolbar is kept across scene loads; the name panel is not marked this way.
            UnityEngine.Object.DontDestroyOnLoad(UIObject);
            UIUtil.AnchorUIChild(MonoSingleton<UIManager>.Instance.CanvasObject, UIObject);
            // Index 1 places the toolbar second among its siblings, which fixes its drawing order
            // among them.
            UIObject.transform.SetSiblingIndex(1);

            #region Toggle界面
            toggle_text = UIObject.transform.FindChildByName<Text>("Toggle_界面/Text");
            toggle_text.text = "隐藏界面";
            toggle_ui = UIObject.transform.FindChildByName<Toggle>("Toggle_界面");
            // Set before the listener is added, so no callback fires here.
            toggle_ui.isOn = false;
            // When on, the name panel slides in and the pen and AR buttons hide; when off, the
            // reverse. The new value goes to OnHideUI so the rest of the anatomy UI follows.
            // Setting isOn from code also runs this when the value changes.
            toggle_ui.onValueChanged.AddListener(p =>
            {
                if (p == false)
                {
                    HideSimplePanel();
                    toggle_text.text = "隐藏界面";
                }
                else
                {
                    ShowSimplePanel();
                    toggle_text.text = "显示界面";
                }

                button_pen.gameObject.SetActive(!p);
                button_AR.gameObject.SetActive(!p);

                SimpleContext.Get<AnatomyUIController>().OnHideUI(p);
            });
            #endregion
            // The toggle listener above uses button_pen and button_AR. They are assigned here,
            // before any input can fire it.
            button_pen = UIObject.transform.FindChildByName<Button>("Button_画笔");
            button_pen.onClick.AddListener(() =>
            {
                anatomyUIController.OnNote();
                // Hides the tools while the note view is open. Outside AR mode, they return
                // through Show.
                SetTool(false);
            });
            button_exit = UIObject.transform.FindChildByName<Button>("Button_退出");
            button_exit.onClick.AddListener(() =>
            {
                // AppQuit runs only when something is subscribed, but the name panel hides either
                // way.
                if (anatomyViewModel.AppQuit != null)
                {
                    anatomyViewModel.AppQuit.Invoke();
                }
                
               
                HideSimplePanel();
            });

            button_AR = UIObject.transform.FindChildByName<Button>("Button_AR");
            button_AR.onClick.AddListener(()=> {
                
                if (ARCameraAction != null)
                {
                    // Flips the flag (for example false becomes true, turning AR on), then pushes
                    // the new state out and swaps the icons.
                    if (cameraAction)
                    {
                        cameraAction = false;
                    }
                    else
                    {
                        cameraAction = true;
                    }
                    ARCameraAction(cameraAction);
                    SetButtonARState();

                }
               
            });

            #region 简易面板
            simpleNamePanel = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/SimpleNamePanel"));
            UIUtil.AnchorUIChild(MonoSingleton<UIManager>.Instance.CanvasObject, simpleNamePanel);
            simpleNamePanel.transform.SetSiblingIndex(1);

            simpPanelRect = simpleNamePanel.transform as RectTransform;
            txt_NameCN = simpleNamePanel.GetComponentInChildren<Text>();
            #endregion
        }

        private void Show()
        {
            SetTool(true);
        }

        private void SetTool(bool op)
        {
            // In AR mode, tool visibility belongs to OnUpdateButtonState, so calls from the pen
            // button and from note closing are ignored.
            if (!cameraAction)
            {
                button_pen.gameObject.SetActive(op);

                toggle_ui.gameObject.SetActive(op);

                button_AR.gameObject.SetActive(op);

            }

        }

        /// <summary>
        /// 简易面板文字更新
        /// </summary>
        private void UpdatePanel(ModelInfomation _old, ModelInfomation _new)
        {
            var curMI = _new;
            // A null model keeps the previous name on display.
            if (curMI == null)
                return;
            txt_NameCN.text = curMI.NameCN;
        }

        private void ShowSimplePanel()
        {
            // Tweens the panel's anchored Y to 0 over 0.5 s; HideSimplePanel moves it to -50 over
            // the same time.
            simpPanelRect.DOAnchorPosY(0, 0.5f);
        }

        private void HideSimplePanel()
        {
            simpPanelRect.DOAnchorPosY(-50, 0.5f);
        }
        private void SetSystemToolBar()
        {
            /* 系统工具位置、大小设置
             */
            anatomyViewModel.systemToolPos = UIObject.GetComponent<RectTransform>().anchoredPosition;
            // Button step is the pen button height plus layout spacing; for example, 60 + 10 gives
            // 70.
            anatomyViewModel.systemToolItemHeight = UIObject.transform.FindChildByName<RectTransform>("Button_画笔").
                rect.height + UIObject.GetComponent<VerticalLayoutGroup>().spacing;
        }

        /// <summary>
        /// AR按钮状态设置
        /// </summary>
        private void SetButtonARState()
        {
            var image3D = button_AR.transform.FindChildByName<Image>("Image_3D");
            var imageAR = button_AR.transform.FindChildByName<Image>("Image_AR");
            
            if (cameraAction)
            {
                image3D.enabled = true;
                imageAR.enabled = false;
                // Entering AR hides the name panel and turns the toggle off. If the toggle was on,
                // this runs its listener, which resets the label and calls OnHideUI(false).
                HideSimplePanel();
                toggle_ui.isOn = false;
            }
            else
            {
                image3D.enabled = false;
                imageAR.enabled = true;
            }
        }

        /// <summary>
        /// Called from outside with the camera state; it sets cameraAction directly without raising
        /// ARCameraAction. In AR mode, exit shows, pen and toggle hide, and the AR button shows
        /// only when a bundle name is set. Otherwise exit hides and the rest show.
        /// </summary>
        public void OnUpdateButtonState(bool op) {
            cameraAction = op;
            if (cameraAction)
            {
                
                button_exit.gameObject.SetActive(true);
                button_pen.gameObject.SetActive(false);
                toggle_ui.gameObject.SetActive(false);
                if (string.IsNullOrEmpty(AnatomyManager.Instance.currentBundleName))
                {
                    button_AR.gameObject.SetActive(false);
                }
                else
                {
                    button_AR.gameObject.SetActive(true);
                }
                
            }
            else
            {
                button_exit.gameObject.SetActive(false);
                button_pen.gameObject.SetActive(true);
                toggle_ui.gameObject.SetActive(true);
                button_AR.gameObject.SetActive(true);

            }
            // Publishes how many buttons are now active.
            anatomyViewModel.systemToolCount.Value = GetItemCount();
            SetButtonARState();
        }



        private void OnARBtnState()
        {
           
            // Outside AR mode nothing happens. In AR mode, a finished load shows the AR button,
            // which may have been hidden for lack of a bundle name, and recounts.
            if (cameraAction)
            {
                button_AR.gameObject.SetActive(true);
                anatomyViewModel.systemToolCount.Value = GetItemCount();
            }
        }

       
        /// <summary>
        /// Counts active children among the first itemCount. For example, four children with pen
        /// and toggle hidden returns 2.
        /// </summary>
        private int GetItemCount()
        {
            int count = 0;
            for (int i = 0; i < itemCount; i++)
            {
                if (UIObject.transform.GetChild(i).gameObject.activeSelf)
                {
                    count++;
                }
            }
            return count;
        }



        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // The guard turns a second call into a no-op; DestroyImmediate removes both objects at
            // once rather than at frame end.
            if (!disposedValue)
            {
                UnityEngine.Object.DestroyImmediate(UIObject);
                UnityEngine.Object.DestroyImmediate(simpleNamePanel);
                anatomyViewModel.UnBind<ModelInfomation>(
                    nameof(anatomyViewModel.ModelInfo), UpdatePanel);
                anatomyViewModel.LoadModelCompleted -= OnARBtnState;
                disposedValue = true;
            }
        }




        public void Dispose()
        {
            // Sits outside the guard, so it runs on every call; removing a handler that is already
            // gone has no effect.
            NoteController.Instance.OnClose -= Show;
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion


    }
}
