/*
 * Drives the note-taking window. InitView looks up child controls by name, wires the color, size,
 * pencil, arrow, undo, save and close controls to the shared note controller, and turns pointer
 * presses on the click background into new notes. ShowView opens the controller, and HideView
 * closes it and resets the toggles. A shared isActive flag gates pencil, arrow, undo and save:
 * saving clears it while a screenshot is taken, and the image-save event or the close button sets
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SELBETO.UI;

namespace SELBETO
{
    [CustomUIClass("NoteControlWindow", typeof(NoteControlWindow))]
    public class NoteControlWindow : CommonUIBase
    {
        /// <summary>
        /// 笔记管理器
        /// </summary>
        ImageManagerController imageMgrController;
        /// <summary>
        /// 笔记管理控制器
        /// </summary>
        NoteController noteContorller;
        /// <summary>
        /// 画笔类
        /// </summary>
        Painter painter;

        /// <summary>
        /// 绘图面板
        /// </summary>
        Image painterImage;
        Toggle _Toggle_Color_0;
        Toggle _Toggle_Color_1;
        Toggle _Toggle_Color_2;
        Toggle _Toggle_Color_3;

        Toggle _Toggle_Size_0;
        Toggle _Toggle_Size_1;
        Toggle _Toggle_Size_2;
        Toggle _Toggle_Size_3;

        Toggle _pencilToggle;
        Toggle _arrowToggle;

        Transform NoteClickBg;
        Transform NotePanelBg;
        Transform ModelNoteControlBar;

        GameObject colorSizePanel;

        /// <summary>
        /// 重置UI状态
        /// </summary>
        private void Reset()
        {
            // Setting isOn raises onValueChanged whenever the state changes, so the listeners from
            // InitView run here. Turning color 0 and size 0 on pushes that color and size to the
            // controller, and the pencil and arrow toggles run their open or close calls unless
            // isActive is false.
            _Toggle_Color_0.isOn = true;
            _Toggle_Color_1.isOn = false;
            _Toggle_Color_2.isOn = false;
            _Toggle_Color_3.isOn = false;

            _Toggle_Size_0.isOn = true;
            _Toggle_Size_1.isOn = false;
            _Toggle_Size_2.isOn = false;
            _Toggle_Size_3.isOn = false;

            _pencilToggle.isOn = true;
            _arrowToggle.isOn = false;
        }

        /// <summary>
        /// 按钮是否可用
        /// </summary>
        private bool isActive = true;

        public NoteControlWindow()
        {
            // Subscribing to a static event keeps a reference to this window until Dispose removes
            // the handler. SetBtnActive ignores its argument and re-enables the buttons on every
            // call.
            ImageShowWinow.CallBackImageSaveAction += SetBtnActive;
        }

        /// <summary>
        /// 添加Toggle的选择事件
        /// </summary>
        /// <param name="_t"></param>
        /// <param name="_action"></param>
        private void SetToggleEvent(Toggle _t,UnityEngine.Events.UnityAction<bool> _action)
        {
            _t.onValueChanged.AddListener(_action);
        }
        /// <summary>
        /// 设置笔刷颜色事件
        /// </summary>
        /// <param name="_t"></param>
        private void SetBrushColorEvent(Toggle _t)
        {
            SetToggleEvent(_t, (o) =>
            {
                // Only selection is handled. The color comes from the Image named Background under
                // the toggle, so the palette is whatever colors the prefab gives those images.
                if (o)
                {
                    Image bg = Util.FindChildTrans(_t.gameObject, "Background").GetComponent<Image>();
                    Debug.Log(bg.color);
                    noteContorller.SetBrushColor(bg.color);
                }
            });
        }
        /// <summary>
        /// 设置笔刷大小事件
        /// </summary>
        /// <param name="_t"></param>
        /// <param name="_sizeIndex"></param>
        private void SetBrushSize(Toggle _t,int _sizeIndex)
        {
            // The index, 0 to 3 here, is passed to the controller as is; deselecting a size toggle
            // does nothing.
            SetToggleEvent(_t, (o) => { if (o) noteContorller.SetBrushSize(_sizeIndex); });
        }

        public override void InitView()
        {
            base.InitView();
            noteContorller = NoteController.Instance;
            imageMgrController = SimpleContext.Get<ImageManagerController>();

            NoteClickBg = Util.FindChildTrans(UIObject, "NoteClickBg");
            NotePanelBg = Util.FindChildTrans(UIObject, "NotePanelBg");
            ModelNoteControlBar = Util.FindChildTrans(UIObject, "ModelNoteControlBar");

            colorSizePanel = Util.FindChildTrans(UIObject, "ColorSizePanel").gameObject;
            // The color and size panel starts hidden. It is shown by the pencil and arrow toggles
            // and by the screenshot callback.
            colorSizePanel.SetActive(false);

            painterImage = Util.FindChildTrans(UIObject, "PanitPanel").GetComponent<Image>();

            // This close handler asks the UI system to hide this window; a second handler for the
            // same button name is registered further down.
            RegistButtonClickEvent("Button_关闭", (p) =>
            {
                ManagerCenter.Dispatch((int)Command_Instrction.EVENT_INSTRUCTION, "UI_HIDE", "NoteControlWindow");
            });

            _Toggle_Color_0 = Util.FindChildTrans(UIObject, "Toggle_Color_0").GetComponent<Toggle>();
            _Toggle_Color_1 = Util.FindChildTrans(UIObject, "Toggle_Color_1").GetComponent<Toggle>();
            _Toggle_Color_2 = Util.FindChildTrans(UIObject, "Toggle_Color_2").GetComponent<Toggle>();
            _Toggle_Color_3 = Util.FindChildTrans(UIObject, "Toggle_Color_3").GetComponent<Toggle>();
            SetBrushColorEvent(_Toggle_Color_0);
            SetBrushColorEvent(_Toggle_Color_1);
            SetBrushColorEvent(_Toggle_Color_2);
            SetBrushColorEvent(_Toggle_Color_3);

            _Toggle_Size_0 = Util.FindChildTrans(UIObject, "Toggle_Size_0").GetComponent<Toggle>();
            _Toggle_Size_1 = Util.FindChildTrans(UIObject, "Toggle_Size_1").GetComponent<Toggle>();
            _Toggle_Size_2 = Util.FindChildTrans(UIObject, "Toggle_Size_2").GetComponent<Toggle>();
            _Toggle_Size_3 = Util.FindChildTrans(UIObject, "Toggle_Size_3").GetComponent<Toggle>();
            SetBrushSize(_Toggle_Size_0,0);
            SetBrushSize(_Toggle_Size_1,1);
            SetBrushSize(_Toggle_Size_2,2);
            SetBrushSize(_Toggle_Size_3,3);

            _pencilToggle = Util.FindChildTrans(UIObject, "Button_铅笔").GetComponent<Toggle>();
            // While isActive is false, the toggle still changes its own state, but the controller
            // and the color and size panel are left as they were.
            _pencilToggle.onValueChanged.AddListener((o) => { if (!isActive) return; if (o) { noteContorller.OpenBrush();  } else noteContorller.CloseBrush(); colorSizePanel.SetActive(o); });

            _arrowToggle = Util.FindChildTrans(UIObject, "Button_箭头").GetComponent<Toggle>();
            _arrowToggle.onValueChanged.AddListener((o) => { if (!isActive) return; if (o) { noteContorller.OpenArrow(); } else noteContorller.CloseArrow(); colorSizePanel.SetActive(o); });

            RegistButtonClickEvent("Button_撤销", (p) => { if (!isActive) return; noteContorller.Undo(); });

            // This handler closes the controller, restores isActive and hides the image display
            // window by name.
            RegistButtonClickEvent("Button_关闭", (p) => 
            {
                noteContorller.Close();
                isActive = true;
                ManagerCenter.Dispatch((int)Command_Instrction.EVENT_INSTRUCTION, "UI_HIDE", "ImageShowWinow"); });

            RegistButtonClickEvent("Button_保存", (p) =>
            {
                if (!isActive)
                    return;
                // Both panels are hidden while OnScreenShot runs and shown again by its callback.
                // isActive stays false until SetBtnActive or the close button runs, so pencil,
                // arrow, undo and save are ignored meanwhile.
                ModelNoteControlBar.gameObject.SetActive(false);
                colorSizePanel.SetActive(false);
                isActive = false;
                SimpleContext.Get<Anatomy.AnatomyUIController>().OnScreenShot(() => { ModelNoteControlBar.gameObject.SetActive(true); colorSizePanel.SetActive(true); });
            });

            // The management button is hidden if the prefab has one; the null check lets prefabs
            // without it load.
            Transform line = Util.FindChildTrans(UIObject, "Button_管理");
            if (line != null)
                line.gameObject.SetActive(false);

            RegistButtonEvent("NoteClickBg", EventTriggerType.OnDown, (p) =>
            {
                PointerEventData pp = (p as EventData).Eventdata as PointerEventData;
                Vector3 pos = Vector3.zero;
                // The press position in screen pixels is shifted so the screen centre becomes
                // zero, using integer halves. On a 1921 by 1080 screen, a press at (1000, 300)
                // gives (40, -240).
                pos.x = pp.position.x - Screen.width / 2;
                pos.y = pp.position.y - Screen.height / 2;
                noteContorller.AddNote(NotePanelBg.gameObject.transform, pos);
            });

            painter = new Painter(painterImage);
        }

        public override void ShowView(System.Action _action = null)
        {
            // The controller is opened before the base view is shown; the missing-panel check only
            // logs and does not stop the window from showing.
            noteContorller.Open();
            base.ShowView(_action);
            if(painterImage == null)
            {
                UnityEngine.Debug.LogError("窗口中没有找到绘图面板对象PanitPanel");
            }
        }

        public override void HideView(System.Action _action = null)
        {
            base.HideView(_action);
            noteContorller.Close();
            // Reset returns the window to color 0, size 0 and pencil selected for the next time it
            // is shown.
            Reset();
        }

        private void SetBtnActive(bool op)
        {
            Debug.Log("打开画笔");
            isActive = true;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Removing the handler releases the static event's reference to this window.
            painter.Dispose();
            ImageShowWinow.CallBackImageSaveAction -= SetBtnActive;
        }

    }

}
