/*
 * Builds the model operations panel: it finds the undo, reset and centre buttons and the hide,
 * drag and multi-select toggles by child name, and forwards their clicks and value changes to the
 * shared AnatomyUIController, which broadcasts them as messages. The shared AnatomyViewModel
 * drives the panel back: its CmdStackCount binding enables or greys the undo button, its LoadReset
 * event turns all toggles off, and its RightUIBtnActive delegate shows or hides the undo button
 * and the three toggles. InitView has to run before any of those callbacks fire, because they use
 * the controls it looks up; Dispose removes the subscriptions again.
 */
using DG.Tweening;
using SELBETO.Anatomy;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// 操作按钮面板
    /// </summary>
    [CustomUIClass("AnatomyModelButton", typeof(AnatomyModelButton))]
    public class AnatomyModelButton : AnimationUIViewBase
    {
        /// <summary>
        /// Shared controller from SimpleContext; the click and toggle handlers below forward to its
        /// broadcast methods.
        /// </summary>
        private AnatomyUIController anatomyUIController;

        private Button btn_hideSel;
        private Button btn_hideOther;
        private Button btn_transparentSel;
        private Button btn_transparentOther;
        private Button btn_selectOther;

        private Button btn_undo;

        private Button btn_reset;
        private Button btn_forcus;
        private Toggle tg_hide;
        private Toggle tg_drag;
        private Toggle tg_selectMulti;

        private ToggleGroup tgGroup;


        protected AnatomyViewModel AnatomyViewModel;

        public AnatomyModelButton()
        {
            UIDisType.mUIViewType = UIViewType.Normal;
            UIDisType.mUIViewMode = UIViewMode.Normal;
            UIDisType.mUIPierceType = UIPierceType.None;

            anatomyUIController = SimpleContext.Get<AnatomyUIController>();

            AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();//获取模型数据对象

            // Hands SetActive to the view model as a plain delegate, so code outside this panel
            // decides when the undo button and the three toggles are visible; it assigns rather
            // than adds, replacing any earlier handler.
            AnatomyViewModel.RightUIBtnActive = SetActive;
        }

        /// <summary>
        /// 初始化面板
        /// </summary>
        public override void InitView()
        {
            
            AnatomyViewModel.LoadReset += OnReset;
            // Undo is enabled only while the command stack count is above zero; the binding calls
            // SetCancelButtonEnable with the old and new counts.
            AnatomyViewModel.Bind<int>("CmdStackCount", SetCancelButtonEnable);
            tgGroup = UIObject.GetComponent<ToggleGroup>();

            btn_undo = UIObject.transform.FindChildByName<Button>("Button_撤销");//撤销
            // With a count of -1 the button starts disabled and greyed (RGB 120) until a real
            // count arrives.
            SetCancelButtonEnable(-1, -1);

            btn_reset = UIObject.transform.FindChildByName<Button>("Button_重置");
            btn_forcus = UIObject.transform.FindChildByName<Button>("Button_居中");
            tg_hide = UIObject.transform.FindChildByName<Toggle>("Toggle_隐藏");
            tg_drag = UIObject.transform.FindChildByName<Toggle>("Toggle_拆解");
            tg_selectMulti = UIObject.transform.FindChildByName<Toggle>("Toggle_多选");

            //UI面板刷新时，判断是否有选择多选，多选才显示专辑预览
            AnatomyViewModel.RightMultiBtnActive.Value = tg_selectMulti.isOn;

            btn_reset.onClick.AddListener(() =>
            {
                // Raises LoadReset first, which runs OnReset here and in any other subscribed
                // panel, so toggles are cleared before the model reset is broadcast.
                if (AnatomyViewModel.LoadReset != null) AnatomyViewModel.LoadReset.Invoke();

                anatomyUIController.OnResetModel();
                // SetAllTogglesOff only affects toggles registered with this panel's own
                // ToggleGroup.
                tgGroup.SetAllTogglesOff();
            });

            btn_forcus.onClick.AddListener(() =>
            {
                anatomyUIController.OnForcus();
                tgGroup.SetAllTogglesOff();
            });

            tg_hide.onValueChanged.AddListener((o) =>
            {
                anatomyUIController.OnHideModel(o);
            });
            tg_drag.onValueChanged.AddListener((o) =>
            {
                anatomyUIController.OnDragMove(o);
            });
            // Besides switching the selection mode, the multi-select state is stored in
            // RightMultiBtnActive so views bound to it follow the toggle.
            tg_selectMulti.onValueChanged.AddListener(o =>
            {
                anatomyUIController.OnSelectState(o);
                AnatomyViewModel.RightMultiBtnActive.Value = o;
            });


            btn_undo.onClick.AddListener(() =>
            {
                anatomyUIController.Undo();
            });


            // A count of 0 also leaves undo disabled; it becomes clickable only once CmdStackCount
            // rises above zero.
            SetCancelButtonEnable(0, 0);

            // Starts with the undo button and the three toggles hidden; reset and centre stay
            // visible until RightUIBtnActive is called with true.
            SetActive(false);
        }

        void SetActive(bool _new)
        {
            btn_undo.gameObject.SetActive(_new);
            tg_hide.gameObject.SetActive(_new);
            tg_drag.gameObject.SetActive(_new);
            tg_selectMulti.gameObject.SetActive(_new);
        }

        /// <summary>
        /// 直接关闭释放处理逻辑
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            AnatomyViewModel.UnBind<int>("CmdStackCount", SetCancelButtonEnable);
            AnatomyViewModel.RightUIBtnActive -= SetActive;
            AnatomyViewModel.LoadReset -= OnReset;
        }

        /// <summary>
        /// Only the new count matters: for example 3 makes the button clickable and white, while 0
        /// or a negative count disables it and tints it grey.
        /// </summary>
        void SetCancelButtonEnable(int _old, int _new)
        {
            if (_new > 0)
            {
                Debug.Log(btn_undo);
                btn_undo.interactable = true;
                SetButtonColor(btn_undo, Util.RGBToColor(255, 255, 255, 255));
            }
            else
            {
                btn_undo.interactable = false;
                SetButtonColor(btn_undo, Util.RGBToColor(120, 120, 120, 255));
            }
        }

        void SetButtonEnabel(int _old, int _new)
        {
            if (_new < 1)
            {
                btn_hideSel.interactable = false;
                btn_hideOther.interactable = false;
                btn_transparentSel.interactable = false;
                btn_transparentOther.interactable = false;
                btn_selectOther.interactable = false;

                SetButtonColor(btn_hideSel, Util.RGBToColor(120, 120, 120, 255));
                SetButtonColor(btn_hideOther, Util.RGBToColor(120, 120, 120, 255));
                SetButtonColor(btn_transparentSel, Util.RGBToColor(120, 120, 120, 255));
                SetButtonColor(btn_transparentOther, Util.RGBToColor(120, 120, 120, 255));
                SetButtonColor(btn_selectOther, Util.RGBToColor(120, 120, 120, 255));
            }
            else
            {
                btn_hideSel.interactable = true;
                btn_hideOther.interactable = true;
                btn_transparentSel.interactable = true;
                btn_transparentOther.interactable = true;
                btn_selectOther.interactable = true;

                SetButtonColor(btn_hideSel, Util.RGBToColor(255, 255, 255, 255));
                SetButtonColor(btn_hideOther, Util.RGBToColor(255, 255, 255, 255));
                SetButtonColor(btn_transparentSel, Util.RGBToColor(255, 255, 255, 255));
                SetButtonColor(btn_transparentOther, Util.RGBToColor(255, 255, 255, 255));
                SetButtonColor(btn_selectOther, Util.RGBToColor(255, 255, 255, 255));
            }
        }

        /// <summary>
        /// Tints the button image and, when the button has a child named Text, its label too, so a
        /// disabled button reads grey as a whole.
        /// </summary>
        void SetButtonColor(Button _button, Color _color)
        {
            _button.image.color = _color;
            if (_button.transform.FindChildByName<Text>("Text") != null)
                _button.transform.FindChildByName<Text>("Text").color = _color;
        }

        void OnReset()
        {
            // Setting isOn to false fires each toggle's listener if it was on, so the hide, drag
            // and multi-select modes are also switched off through the controller.
            tg_drag.isOn = false;
            tg_selectMulti.isOn = false;
            tg_hide.isOn = false;

            tgGroup.SetAllTogglesOff();
        }
    }
}
