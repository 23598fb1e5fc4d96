/*
 * A popup that edits one ModelExtensionInfo held in the shared ModelToolViewModel. ShowView binds
 * UpdateInfo to the ModelEditorInfo property and fills the fields from its current value. Confirm
 * builds a new info from the fields, the dropdown index turned into a type name and the kept
 * infoId, writes it to ModelEditorInfo and hides. UpdateInfo passes an old and a new value on to
 * ModelExtensionInfos.Update, and HideView removes that binding so a closed window does not react.
 */
using UnityEngine;
using UnityEngine.UI;
using SELBETO;
using SELBETO.Anatomy;
using SELBETO.UI;

[CustomUIClass("ModelToolInfoEditorWindow", typeof(ModelToolInfoEditorWindow))]
public class ModelToolInfoEditorWindow : AnatomyModelToolUIBase
{
    /// <summary>
    /// ViewModel
    /// </summary>
    private ModelToolViewModel modelToolViewModel;

    private InputField input_nameCN;
    private InputField input_nameEN;
    private InputField input_content;
    private Dropdown dropdown_Type;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private Button button_close;
    /// <summary>
    /// 确认按钮
    /// </summary>
    private Button button_confirm;

    private Button button_openThumb;
    private InputField input_thumb;


    /// <summary>
    /// 当前编辑信息ID
    /// </summary>
    private string infoId;
    /// <summary>
    /// 当前编辑的旧信息对象
    /// </summary>
    private ModelExtensionInfo oldInfo;
    /// <summary>
    /// 当前编辑的新信息对象
    /// </summary>
    private ModelExtensionInfo newInfo;

    public ModelToolInfoEditorWindow()
    {
        UIDisType.mUIViewType = UIViewType.Popup;
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.WithBg;

        //获取 ViewModel
        modelToolViewModel = ViewModelBinder.Get<ModelToolViewModel>();
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    public override void InitView()
    {
        base.InitView();

        input_nameCN = UIObject.transform.FindChildByName<InputField>("InputField_nameCN");
        input_nameEN = UIObject.transform.FindChildByName<InputField>("InputField_nameEN");
        input_content = UIObject.transform.FindChildByName<InputField>("InputField_content");
        dropdown_Type = UIObject.transform.FindChildByName<Dropdown>("Dropdown_type");
        button_close = UIObject.transform.FindChildByName<Button>("Button_close");
        button_confirm = UIObject.transform.FindChildByName<Button>("Button_confirm");

        button_openThumb = UIObject.transform.FindChildByName<Button>("Button_openThumb");
        input_thumb = UIObject.transform.FindChildByName<InputField>("InputField_thumb");

        button_close.onClick.AddListener(() =>
        {
            HideSelf();
        });

        button_confirm.onClick.AddListener(() =>
        {
            // The dropdown value is an index, so GetTypeName maps it back, mirroring the
            // GetTypeIndex call used when the fields are filled.
            var _type = ModelExtensionInfo.GetTypeName(dropdown_Type.value);
            var _info = new ModelExtensionInfo()
            {
                Id = infoId,
                NameCN = input_nameCN.text,
                NameEN = input_nameEN.text,
                Type = _type,
                Content = input_content.text
            };

            // The value is written before HideSelf because HideView unbinds UpdateInfo, so a write
            // after hiding would not reach it.
            modelToolViewModel.ModelEditorInfo.Value = _info;
            HideSelf();
        });
    }

    private void UpdateInfo(ModelExtensionInfo _old, ModelExtensionInfo _new)
    {
        modelToolViewModel.ModelExtensionInfos.Update(_old, _new);
    }

    private void UpdateField(ModelExtensionInfo _n)
    {
        oldInfo = _n;
        // infoId is kept so confirm reuses the edited record's Id, and the window has no field for
        // changing it.
        infoId = oldInfo.Id;
        input_nameCN.text = oldInfo.NameCN;
        input_nameEN.text = oldInfo.NameEN;
        input_content.text = oldInfo.Content;
        dropdown_Type.value = oldInfo.GetTypeIndex();
    }

    public override void ShowView(System.Action _action = null)
    {
        base.ShowView(_action);
        // Bound on every show and unbound on every hide, which keeps a single binding while the
        // window is open.
        modelToolViewModel.Bind<ModelExtensionInfo>("ModelEditorInfo", UpdateInfo);

        // The value is read after binding, and a null value here makes UpdateField throw on
        // oldInfo.Id.
        UpdateField(modelToolViewModel.ModelEditorInfo.Value);
    }

    public override void HideView(System.Action _action = null)
    {
        base.HideView(_action);
        modelToolViewModel.UnBind<ModelExtensionInfo>("ModelEditorInfo", UpdateInfo);
    }


}
