/*
 * Builds a toolbar kept across scene loads, with a pen button and an interface toggle, plus a
 * sliding panel showing the current model's NameCN. The toggle slides the name panel in and hides
 * the pen while on. The pen opens notes and hides both tools until NoteController's OnClose calls
 * Show. The constructor stores the toolbar's child count, position and button step in
 * AnatomyViewModel. Dispose destroys both objects and removes the binding and the OnClose handler.
 */
using DG.Tweening;
using SELBETO.Anatomy;
using SELBETO.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
    public class SystemToolBar : IDisposable
    {
        private AnatomyUIController anatomyUIController;
        private AnatomyViewModel anatomyViewModel;

        private GameObject UIObject;

        private Toggle toggle_ui;
        private Text toggle_text;

        private Button button_pen;

        private GameObject simpleNamePanel;
        private RectTransform simpPanelRect;
        private Text txt_NameCN;


        public SystemToolBar()
        {
            // OnCreate must run first, since SetSystemToolBar reads UIObject and anatomyViewModel,
            // which it assigns.
            OnCreate();
            SetSystemToolBar();
            anatomyUIController = SimpleContext.Get<AnatomyUIController>();
            NoteController.Instance.OnClose += Show;
        }

        /// <summary>
        /// 创建处理
        /// </summary>
        private void OnCreate()
        {
            anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
            anatomyViewModel.Bind<ModelInfomation>(nameof(anatomyViewModel.ModelInfo), UpdatePanel);
            UIObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/SystemToolBar"));
            // Only the toolbar survives scene loads; the name panel is not marked this way.
            UnityEngine.Object.DontDestroyOnLoad(UIObject);
            UIUtil.AnchorUIChild(MonoSingleton<UIManager>.Instance.CanvasObject, UIObject);
            UIObject.transform.SetSiblingIndex(1);

            #region Toggle界面
            toggle_text = UIObject.transform.FindChildByName<Text>("Toggle_界面/Text");
            toggle_text.text = "隐藏界面";
            toggle_ui = UIObject.transform.FindChildByName<Toggle>("Toggle_界面");
            // Set before the listener is added, so nothing fires here.
            toggle_ui.isOn = false;
            // On shows the name panel, hides the pen and labels the toggle "显示界面"; off reverses
            // this. OnHideUI receives the new value so the rest of the UI follows.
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

                SimpleContext.Get<AnatomyUIController>().OnHideUI(p);
            });
            #endregion
            // Assigned after the toggle listener that uses it, but before any input can fire that
            // listener.
            button_pen = UIObject.transform.FindChildByName<Button>("Button_画笔");
            button_pen.onClick.AddListener(() =>
            {
                anatomyUIController.OnNote();
                SetTool(false);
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
            // Applies with no mode check, so the pen and note closing always control both tools.
            button_pen.gameObject.SetActive(op);

            toggle_ui.gameObject.SetActive(op);
        }

        /// <summary>
        /// systemToolCount counts all children, active or not. Item height is pen height plus
        /// layout spacing; for example, 60 + 10 gives 70.
        /// </summary>
        private void SetSystemToolBar()
        {
            /* 系统工具位置、大小设置
             */
            anatomyViewModel.systemToolCount.Value = UIObject.transform.childCount;
            anatomyViewModel.systemToolPos = UIObject.GetComponent<RectTransform>().anchoredPosition;
            anatomyViewModel.systemToolItemHeight = UIObject.transform.FindChildByName<RectTransform>("Button_画笔").
                rect.height + UIObject.GetComponent<VerticalLayoutGroup>().spacing;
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
            simpPanelRect.DOAnchorPosY(0, 0.5f);
        }

        private void HideSimplePanel()
        {
            // Tweens anchored Y to -50 over 0.5 s; ShowSimplePanel returns it to 0.
            simpPanelRect.DOAnchorPosY(-50, 0.5f);
        }

        public void OnUpdate()
        {
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // A second call skips destruction and unbinding.
            if (!disposedValue)
            {
                UnityEngine.Object.DestroyImmediate(UIObject);
                UnityEngine.Object.DestroyImmediate(simpleNamePanel);
                anatomyViewModel.UnBind<ModelInfomation>(
                    nameof(anatomyViewModel.ModelInfo), UpdatePanel);
                disposedValue = true;
            }
        }


        public void Dispose()
        {
            // Runs on every call, outside the guard; removing a handler that is already gone does
            // nothing.
            NoteController.Instance.OnClose -= Show;
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
