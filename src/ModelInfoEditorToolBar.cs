/*
 * Turns the tool bar's buttons and toggles into messenger broadcasts of AnatomyMessageType names,
 * so the bar itself holds no editing logic. Two bound view-model counts control availability:
 * CurrentSelectedCount enables btn_hideSel, btn_hideOther and btn_selectOther, and CmdStackCount
 * enables btn_undo. Disabled buttons are also tinted gray through their Image and Name children. A
 * load reset turns multi-select off and clears the toggle group.
 */
using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;
using UnityEngine.UI;

[CustomUIClass("ModelInfoEditorToolBar", typeof(ModelInfoEditorToolBar))]
public class ModelInfoEditorToolBar : AnatomyModelToolUIBase
{
    /// <summary>
    /// Services are resolved at construction, so they are already set when InitView runs.
    /// </summary>
    public ModelInfoEditorToolBar()
    {
        messenger = SimpleContext.Get<IMessenger>();
        AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
    }

    public override void InitView()
    {
        base.InitView();
        AnatomyViewModel.LoadReset += OnReset;
        // Takes the first ToggleGroup found under the bar; OnReset turns its toggles off.
        tgGroup = UIObject.GetComponentInChildren<ToggleGroup>();

        // Both bindings are removed in Dispose with the same callbacks.
        AnatomyViewModel.Bind<int>("CurrentSelectedCount", SetButtonEnabel);
        AnatomyViewModel.Bind<int>("CmdStackCount", SetCancelButtonEnable);

        btn_reset = UIObject.transform.FindChildByName<Button>("Button_还原");
        btn_forcus = UIObject.transform.FindChildByName<Button>("Button_居中");

        tg_hide = UIObject.transform.FindChildByName<Toggle>("Toggle_点击隐藏");
        tg_drag = UIObject.transform.FindChildByName<Toggle>("Toggle_拆分");
        tg_selectMulti = UIObject.transform.FindChildByName<Toggle>("Toggle_多选");

        btn_hideSel = UIObject.transform.FindChildByName<Button>("Button_隐藏选择");
        btn_hideOther = UIObject.transform.FindChildByName<Button>("Button_孤立选择");
        btn_selectOther = UIObject.transform.FindChildByName<Button>("Button_反选其他");
        btn_undo = UIObject.transform.FindChildByName<Button>("Button_后退");

        // Buttons send a message with no argument, while the toggles below send their new on/off
        // state as the argument.
        btn_reset.onClick.AddListener(delegate
        {
            messenger.Broadcast(AnatomyMessageType.RESET.ToString());
        });
        btn_hideSel.onClick.AddListener(delegate
        {
            messenger.Broadcast(AnatomyMessageType.HIDE_SELECTION.ToString());
        });
        btn_hideOther.onClick.AddListener(delegate
        {
            messenger.Broadcast(AnatomyMessageType.HIDE_OTHER.ToString());
        });
        btn_selectOther.onClick.AddListener(delegate
        {
            messenger.Broadcast(AnatomyMessageType.INVERT_SELECTION.ToString());
        });
        btn_undo.onClick.AddListener(delegate
        {
            messenger.Broadcast(AnatomyMessageType.CANCEL.ToString());
        });
        btn_forcus.onClick.AddListener(delegate
        {
            messenger.Broadcast(AnatomyMessageType.FORCUS.ToString());
        });
        tg_hide.onValueChanged.AddListener(delegate (bool o)
        {
            messenger.Broadcast(AnatomyMessageType.ANATOMY.ToString(), o);
        });
        tg_drag.onValueChanged.AddListener(delegate (bool o)
        {
            messenger.Broadcast(AnatomyMessageType.DRAG_MOVE.ToString(), o);
        });
        tg_selectMulti.onValueChanged.AddListener(delegate (bool o)
        {
            messenger.Broadcast(AnatomyMessageType.SELECT_MULTI.ToString(), o);
        });


        // Starts with undo disabled and gray, as for an empty command stack. The selection buttons
        // keep their initial state until CurrentSelectedCount changes.
        SetCancelButtonEnable(0, 0);
    }

    public override void Dispose()
    {
        base.Dispose();
        AnatomyViewModel.UnBind<int>("CurrentSelectedCount", SetButtonEnabel);
        AnatomyViewModel.UnBind<int>("CmdStackCount", SetCancelButtonEnable);
        AnatomyViewModel.LoadReset -= OnReset;
    }

    /// <summary>
    /// Undo is available only while the new count is positive. For example, 0 makes it
    /// non-interactable with tint (120,120,120), and 3 makes it interactable and white.
    /// </summary>
    private void SetCancelButtonEnable(int _old, int _new)
    {
        if (_new > 0)
        {
            btn_undo.interactable = true;
            SetButtonColor(btn_undo, SELBETO.Util.RGBToColor(255, 255, 255, 255));
        }
        else
        {
            btn_undo.interactable = false;
            SetButtonColor(btn_undo, SELBETO.Util.RGBToColor(120, 120, 120, 255));
        }
    }

    /// <summary>
    /// Any count below 1, including a negative one, disables all three selection buttons; a count
    /// of 1 or more enables them.
    /// </summary>
    private void SetButtonEnabel(int _old, int _new)
    {
        if (_new < 1)
        {
            btn_hideSel.interactable = false;
            btn_hideOther.interactable = false;
            btn_selectOther.interactable = false;
            SetButtonColor(btn_hideSel, SELBETO.Util.RGBToColor(120, 120, 120, 255));
            SetButtonColor(btn_hideOther, SELBETO.Util.RGBToColor(120, 120, 120, 255));
            SetButtonColor(btn_selectOther, SELBETO.Util.RGBToColor(120, 120, 120, 255));
        }
        else
        {
            btn_hideSel.interactable = true;
            btn_hideOther.interactable = true;
            btn_selectOther.interactable = true;
            SetButtonColor(btn_hideSel, SELBETO.Util.RGBToColor(255, 255, 255, 255));
            SetButtonColor(btn_hideOther, SELBETO.Util.RGBToColor(255, 255, 255, 255));
            SetButtonColor(btn_selectOther, SELBETO.Util.RGBToColor(255, 255, 255, 255));
        }
    }

    /// <summary>
    /// Expects children named "Image" and "Name" under the button, and gives both the same tint.
    /// </summary>
    void SetButtonColor(Button _button, Color _color)
    {
        _button.transform.FindChildByName<Image>("Image").color = _color;
        _button.transform.FindChildByName<Text>("Name").color = _color;
    }

    /// <summary>
    /// If multi-select was on, setting isOn to false raises its onValueChanged, so a SELECT_MULTI
    /// false message is broadcast before the group turns its other toggles off.
    /// </summary>
    void OnReset()
    {
        tg_selectMulti.isOn = false;
        tgGroup.SetAllTogglesOff();
    }

    #region private
	
    private Button btn_hideSel;
    private Button btn_hideOther;
    private Button btn_selectOther;
    private Button btn_undo;
    private Button btn_reset;
    private Button btn_forcus;
    private Toggle tg_hide;
    private Toggle tg_drag;
    private Toggle tg_selectMulti;
    private ToggleGroup tgGroup;
    private string infoId;
    private IMessenger messenger;
    protected AnatomyViewModel AnatomyViewModel;
    #endregion
}
