/*
 * Shows saved view thumbnails for the current model and switches between a browse mode and an edit
 * mode. Data work goes through the ModelViewManager taken from SimpleContext. UpdateView asks it
 * to build the panel list under ThumbImagePanel, save submits and then leaves edit mode, and
 * delete forwards to the manager. Add captures an image and opens SaveImageWinow with that image
 * and the manager. Hiding the window, including when ShowObjectManager unloads, resets the buttons
 * to browse mode and clears the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELBETO;

[CustomUIClass("ModelViewWindow", typeof(ModelViewWindow))]
public class ModelViewWindow : CommonUIBase
{

    private Transform btn_editor;
    /// <summary>
    /// 全选
    /// </summary>
    private Toggle toggle_selectAll;
    /// <summary>
    /// 取消编辑
    /// </summary>
    private Transform btn_finishEditor;
    /// <summary>
    /// 删除
    /// </summary>
    private Transform btn_delete;

    /// <summary>
    /// 添加
    /// </summary>
    private Transform btn_add;
    /// <summary>
    /// 图片父物体
    /// </summary>
    private Transform imagePanel;
    /// <summary>
    /// 数据控制器
    /// </summary>
    private ModelViewManager imageMgrController;
    /// <summary>
    /// 截图图片集合
    /// </summary>
    private List<ThumbImagePanel> ImageList = new List<ThumbImagePanel>();

    public ModelViewWindow()
    {
        UIDisType.mUIViewType = SELBETO.UI.UIViewType.Normal;
        UIDisType.mUIViewMode = SELBETO.UI.UIViewMode.Normal;
        UIDisType.mUIPierceType = SELBETO.UI.UIPierceType.None;
    }

    public override void InitView()
    {
        base.InitView();
        ShowObjectManager.Instance.UnloadAction += () =>
        {
            HideSelf();
        };

        imageMgrController = SimpleContext.Get<ModelViewManager>();

        btn_add = Util.FindChildTrans(UIObject, "Button_添加");
        btn_editor = Util.FindChildTrans(UIObject, "Button_编辑");
        toggle_selectAll = Util.FindChildTrans(UIObject, "Toggle_全选").GetComponent<Toggle>();
        btn_finishEditor = Util.FindChildTrans(UIObject, "Button_保存");
        btn_delete = Util.FindChildTrans(UIObject, "Button_删除");
        imagePanel = Util.FindChildTrans(UIObject, "ThumbImagePanel");

        //关闭
        RegistButtonClickEvent("Button_关闭", (p) =>
        {
            HideSelf();
        });

        //编辑
        RegistButtonClickEvent("Button_编辑", (p) =>
        {
            ActiveEditor();
        });

        //取消编辑
        RegistButtonClickEvent("Button_保存", (p) =>
        {
            // Submit runs while the select-all toggle still holds its value, and SetEditorUI
            // resets it to off only afterward.
            imageMgrController.Submit();
            DisactiveEditor();
        });

        //删除
        RegistButtonClickEvent("Button_删除", (p) =>
        {
            imageMgrController.Delete();
        });

        //添加
        RegistButtonClickEvent("Button_添加", (p) =>
        {
            // The capture result o is handed to SaveImageWinow together with the manager, so that
            // window works on the same data as this list.
            MonoSingleton<ImageManager>.Instance.Capture(null, false, (o) =>
            {
                MonoSingleton<UIManager>.Instance.ShowUIView<SaveImageWinow>(new MessageData<object, object>(o, imageMgrController));
            });
        });

    }

    public override void UpdateView(object _uiData = null)
    {
        base.UpdateView(_uiData);
        // The list is rebuilt on each update, and HideView calls Clear on the manager afterward.
        imageMgrController.CreatePanelList<ModelViewData>(imagePanel);
    }

    public override void HideView(System.Action _action = null)
    {
        //清空列表对象
        _action += () =>
        {
            SetEditorUI(false);
            imageMgrController.Clear();
        };
        base.HideView(_action);
    }

    /// <summary>
    /// 激活保存编辑UI
    /// </summary>
    private void ActiveEditor()
    {
        SetEditorUI(true);
        imageMgrController.ActiveEditorAction?.Invoke();

        //全选
        toggle_selectAll.onValueChanged.AddListener((o) =>
        {
            imageMgrController.SelectAllAction?.Invoke(o);
        });

    }

    /// <summary>
    /// 取消激活保存编辑UI
    /// </summary>
    private void DisactiveEditor()
    {

        SetEditorUI(false);
        imageMgrController.DisactiveEditorAction?.Invoke();

        //全选
        toggle_selectAll.onValueChanged.RemoveAllListeners();
    }

    /// <summary>
    /// 设置对角UI
    /// </summary>
    /// <param name="_flag"></param>
    private void SetEditorUI(bool _flag)
    {
        //全选设置为 false :防止保存时的数据清理（通过判断是否为 false）
        toggle_selectAll.isOn = false;
        // The browse controls (edit, add) and the edit controls (select all, save, delete) are
        // always set to opposite visibility.
        btn_editor.gameObject.SetActive(!_flag);
        btn_add.gameObject.SetActive(!_flag);
        toggle_selectAll.gameObject.SetActive(_flag);
        btn_finishEditor.gameObject.SetActive(_flag);
        btn_delete.gameObject.SetActive(_flag);
    }

    public override void Dispose()
    {
        base.Dispose();
        // The null-conditional call covers a Dispose that runs before InitView has assigned the
        // manager.
        imageMgrController?.Clear();
    }

}
