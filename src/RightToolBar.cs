/*
 * Builds a right-side toolbar that exists in two forms, a big bar and a small bar, from the shared
 * list in UIGlobeVariable.RightButtonActions. InitView looks up the template objects, shows the
 * big bar, and clones one big and one small button for every Button entry, so both bars run the
 * same action. Other entry types become separator lines. A button whose action has ChildButton
 * entries opens a child panel placed near it. The IsOn flag on each action records which child
 * panel is open; ShowChildPanel and ClearChildButtons both write it, and switching bars closes the
 * panel.
 */
using System;
using System.Collections.Generic;
using SELBETO;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 右侧工具条
/// </summary>
[CustomUIClass("RightToolBar", typeof(RightToolBar))]
public class RightToolBar : CommonUIBase
{
    /// <summary>
    /// This is the shared static list itself, not a copy, so IsOn changes made here are seen by any
    /// other code that holds the same list.
    /// </summary>
    List<ButtonAction> buttonActions;

    /// <summary>
    /// 按钮列表
    /// </summary>
    List<GameObject> buttonList;

    /// <summary>
    /// 大竖条按钮
    /// </summary>
    GameObject btn_big;

    /// <summary>
    /// 小竖条按钮
    /// </summary>
    GameObject btn_small;

    /// <summary>
    /// 大分割线
    /// </summary>
    GameObject btn_big_line;

    /// <summary>
    /// 小分割线
    /// </summary>
    GameObject btn_small_line;

    /// <summary>
    /// 当前是否小竖条
    /// </summary>
    bool isSmall;

    /// <summary>
    /// 大竖条
    /// </summary>
    GameObject bigBar;

    /// <summary>
    /// 小竖条
    /// </summary>
    GameObject smallBar;

    /// <summary>
    /// 转变小
    /// </summary>
    GameObject btn_to_small;

    /// <summary>
    /// 转变大
    /// </summary>
    GameObject btn_to_big;

    /// <summary>
    /// 子按钮按钮列表
    /// </summary>
    List<GameObject> buttonChildList;

    /// <summary>
    /// 子按钮按钮
    /// </summary>
    GameObject btn_child;

    /// <summary>
    /// 子按钮分割线
    /// </summary>
    GameObject btn_child_line;

    /// <summary>
    /// 子按钮面板
    /// </summary>
    GameObject btn_childPanel;

    /// <summary>
    /// The display settings are set in the constructor, so they apply before InitView runs: a fixed
    /// view, normal mode, no pierce.
    /// </summary>
    public RightToolBar()
    {
        UIDisType.mUIViewType = UIViewType.Fixed;
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.None;
    }

    public override void InitView()
    {
        isSmall = false;
        btn_big = Util.FindChildTrans(UIObject, "Button_big").gameObject;
        btn_small = Util.FindChildTrans(UIObject, "Button_small").gameObject;
        bigBar = Util.FindChildTrans(UIObject, "BigBar").gameObject;
        smallBar = Util.FindChildTrans(UIObject, "SmallBar").gameObject;
        btn_to_small = Util.FindChildTrans(UIObject, "Button_to_small").gameObject;
        btn_to_big = Util.FindChildTrans(UIObject, "Button_to_big").gameObject;

        btn_big_line = Util.FindChildTrans(bigBar, "LineBig").gameObject;
        btn_small_line = Util.FindChildTrans(smallBar, "LineSmall").gameObject;
        btn_child_line = Util.FindChildTrans(UIObject, "LineChild").gameObject;

        btn_child = Util.FindChildTrans(UIObject, "Button_Child").gameObject;
        btn_childPanel = Util.FindChildTrans(UIObject, "ChildBar").gameObject;

        buttonList = new List<GameObject>();
        // isSmall is false at this point, so the toolbar starts with the big bar and the "to
        // small" button visible.
        ChangeToSmallBar(isSmall);
        // Each bar switch also closes the child panel, because the panel was placed relative to a
        // button in the bar that is about to be hidden.
        RegistButtonClickEvent("Button_to_big", p => { ChangeToSmallBar(false); HideChildPanel(); });
        RegistButtonClickEvent("Button_to_small", p => { ChangeToSmallBar(true); HideChildPanel(); });

        buttonActions = UIGlobeVariable.RightButtonActions;
        // An empty list returns here, before buttonChildList is created, so that list stays null.
        // ClearChildButtons checks for null, so the bar switch handlers can still call
        // HideChildPanel.
        if (buttonActions.Count <= 0)
        {
            return;
        }
        CreateButtonList(buttonActions);

        buttonChildList = new List<GameObject>();
    }

    /// <summary>
    /// Each switch button is shown only when it would change to the other state. For example, true
    /// shows the small bar and the "to big" button, and hides the big bar and the "to small"
    /// button.
    /// </summary>
    void ChangeToSmallBar(bool _state)
    {
        isSmall = _state;
        btn_to_small.SetActive(!_state);
        btn_to_big.SetActive(_state);
        bigBar.SetActive(!_state);
        smallBar.SetActive(_state);
    }

    public override void Dispose()
    {
        base.Dispose();

        // The clones are destroyed after base.Dispose. HideChildPanel then destroys any child
        // buttons and resets every IsOn flag, before the child list is dropped.
        for (int i = 0; i < buttonList.Count; i++)
        {
            GameObject.Destroy(buttonList[i]);
        }
        buttonList.Clear();
        buttonList = null;
        HideChildPanel();
        buttonChildList = null;
    }

    /// <summary>
    /// 根据大按钮原型，创建大按钮
    /// </summary>
    GameObject CreateButton(GameObject _ori)
    {
        // The clone goes under the template's own parent so it lands in the same container. Its
        // scale is set back to one because re-parenting keeps the world transform and can change
        // the local scale.
        var _objClone = GameObject.Instantiate(_ori);

        _objClone.transform.SetParent(_ori.transform.parent);
        _objClone.transform.localScale = Vector3.one;
        _objClone.SetActive(true);
        return _objClone;
    }

    /// <summary>
    /// 按钮
    /// </summary>
    void CreateButtonList(List<ButtonAction> buttons)
    {
        if (buttons != null && buttons.Count > 0)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                // A Button entry makes a matching pair, one in each bar. Every other type makes
                // one separator line in each bar.
                switch (buttons[i].Type)
                {
                    case ButtonAction.ButtonType.Button:
                        //大小两个按钮对象
                        var go_button_big = CreateButton(btn_big);
                        go_button_big.GetComponentInChildren<Text>().text = buttons[i].Name;

                        var go_button_small = CreateButton(btn_small);

                        // Copying the entry into a local gives each pair of lambdas its own
                        // action, so they do not depend on the loop variable.
                        var buttonAction = buttons[i];

                        RegistButtonClickEvent(go_button_big, (o) =>
                        {
                            if (buttonAction.Action != null) { buttonAction.Action(o); }
                            // BtnAction receives both clones, so the handler can update the button
                            // in either bar.
                            if (buttonAction.BtnAction != null) { buttonAction.BtnAction(o, go_button_big, go_button_small); }

                            // Any open child panel is closed before the new one opens. The panel
                            // is placed at the clicked button's world position plus an offset; for
                            // a big button at (500, 300, 0) it opens at (470, 340, 0).
                            HideChildPanel();
                            if (buttonAction.ChildButton != null)
                            {
                                ShowChildPanel(buttonAction, go_button_big, new Vector3(-30, 40, 0));
                            }
                        });

                        buttonList.Add(go_button_big);
                        RegistButtonClickEvent(go_button_small, (o) =>
                        {
                            if (buttonAction.Action != null) { buttonAction.Action(o); }
                            if (buttonAction.BtnAction != null) { buttonAction.BtnAction(o, go_button_big, go_button_small); }

                            HideChildPanel();

                            if (buttonAction.ChildButton != null)
                            {
                                // The small bar uses a smaller offset: a button at (500, 300, 0)
                                // puts the panel at (480, 330, 0).
                                ShowChildPanel(buttonAction, go_button_small, new Vector3(-20, 30, 0));
                            }
                        });
                        buttonList.Add(go_button_small);

                        //设置按钮图标
                        if (!string.IsNullOrEmpty(buttons[i].IconPath))
                        {
                            var sprite = Resources.Load<Sprite>(buttons[i].IconPath);
                            // The icon is the first Image found under the button's first child.
                            // One loaded sprite is shared by both the big and the small button.
                            go_button_big.transform.GetChild(0).GetComponentInChildren<Image>().sprite = sprite;
                            go_button_small.transform.GetChild(0).GetComponentInChildren<Image>().sprite = sprite;
                        }
                        break;
                    default:
                        CreateButton(btn_big_line);
                        CreateButton(btn_small_line);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Opens the child panel for one action. The handlers call HideChildPanel just before this
    /// method, and it calls it again here.
    /// </summary>
    void ShowChildPanel(ButtonAction _btnAction, GameObject _btn, Vector3 _posOffset)
    {
        // HideChildPanel runs first. It destroys any earlier child buttons and sets every IsOn to
        // false before the loop below reads them.
        HideChildPanel();
        for (int i = 0; i < buttonActions.Count; i++)
        {
            if (buttonActions[i] != _btnAction)
            {
                buttonActions[i].IsOn = false;
            }
            else
            {
                _btnAction.IsOn = !_btnAction.IsOn;
            }
        }

        if (_btnAction.IsOn)
        {
            Debug.Log("创建自按钮" + _btnAction.ChildButton);

            // CreateChildButtons moves the panel to this position before it builds the children,
            // and only then is the panel made visible.
            CreateChildButtons(_btnAction.ChildButton, _btn.transform.position + _posOffset);
            btn_childPanel.SetActive(true);
        }
        else
        {
            ClearChildButtons();
        }
    }

    /// <summary>
    /// The child buttons are destroyed first and the panel is hidden second. Both steps also run
    /// through ClearChildButtons' IsOn reset.
    /// </summary>
    void HideChildPanel()
    {   
        ClearChildButtons();
        btn_childPanel.SetActive(false);
    }

    /// <summary>
    /// 创建按钮列表
    /// </summary>
    void CreateChildButtons(List<ButtonAction> buttons,Vector3 _pos)
    {
        btn_childPanel.transform.position = _pos;

        if (buttons != null && buttons.Count > 0)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                switch (buttons[i].Type)
                {
                    case ButtonAction.ButtonType.Button:
                        //大小两个按钮对象
                        var go_button_big = CreateButton(btn_child);
                        go_button_big.GetComponentInChildren<Text>().text = buttons[i].Name;

                        var _btnAction = buttons[i];
                        // A child button runs only its Action (it gets no BtnAction) and then
                        // closes the whole child panel.
                        RegistButtonClickEvent(go_button_big, (o) =>
                        {
                            if (_btnAction.Action != null) { _btnAction.Action(o); }
                            HideChildPanel();
                        });

                        buttonChildList.Add(go_button_big);

                        //设置按钮图标
                        if (!string.IsNullOrEmpty(buttons[i].IconPath))
                        {
                            var sprite = Resources.Load<Sprite>(buttons[i].IconPath);
                            go_button_big.transform.GetChild(0).GetComponentInChildren<Image>().sprite = sprite;
                        }
                        break;
                    default:
                        // Child separators are stored in buttonChildList, so they are destroyed
                        // together with the child buttons.
                        buttonChildList.Add(CreateButton(btn_child_line));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Every IsOn flag is reset before the null/empty check. This means the flags are cleared even
    /// when no child buttons exist.
    /// </summary>
    void ClearChildButtons()
    {
        for (int i = 0; i < buttonActions.Count; i++)
        {
            buttonActions[i].IsOn = false;
        }

        if (buttonChildList == null || buttonChildList.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < buttonChildList.Count; i++)
        {
            GameObject.Destroy(buttonChildList[i]);
        }
        buttonChildList.Clear();
    }
}
