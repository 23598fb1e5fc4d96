/*
 * Popup editor for the Chinese name, English name and description of the current bundle config.
 * Each time the window opens, and whenever the view model reports a new BundelInfoDataConfig, the
 * three input fields are refilled from that BundleInfoData. Confirm writes the field text back
 * into the same object, saves it as "Config.dat" through ModelToolEditorMgr and hides the window.
 * Close and Cancel only hide. InitView registers the binding and Dispose removes it, so the inputs
 * exist before UpdateInfo can run.
 */
using System;
using SELBETO;
using SELBETO.Anatomy;
using SELBETO.UI;
using UnityEngine.UI;

[CustomUIClass("ModelAssetConfigInfoEditorWindow", typeof(ModelAssetConfigInfoEditorWindow))]
public class ModelAssetConfigInfoEditorWindow : AnatomyModelToolUIBase
{
    private AnatomyViewModel anatomyViewModel;

    private InputField input_nameCN;
    private InputField input_nameEN;
    private InputField input_content;
    
    private ModelToolEditorMgr modelToolEditorMgr;
    private string infoId;
    
    private ModelExtensionInfo oldInfo;
    private ModelExtensionInfo newInfo;

    public ModelAssetConfigInfoEditorWindow()
    {
        // Replaces the normal view type set by the base constructor, making this window a popup
        // with pierce type WithBg.
        UIDisType.mUIViewType = UIViewType.Popup;
        UIDisType.mUIViewMode = UIViewMode.Normal;
        UIDisType.mUIPierceType = UIPierceType.WithBg;
        this.anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
        this.modelToolEditorMgr = SimpleContext.Get<ModelToolEditorMgr>();
    }

    public override void InitView()
    {
        base.InitView();

        input_nameCN = UIObject.transform.FindChildByName<InputField>("InputField_nameCN");
        input_nameEN = UIObject.transform.FindChildByName<InputField>("InputField_nameEN");
        input_content = UIObject.transform.FindChildByName<InputField>("InputField_content");

        // SaveConfig runs before HideSelf, so the field text is read while the window is still
        // open.
        RegistButtonEvent("Button_confirm", EventTriggerType.OnUp, delegate(object o)
        {
            SaveConfig();
            HideSelf();
        });

        RegistButtonEvent("Button_close", EventTriggerType.OnUp, delegate(object o) { HideSelf(); });
        RegistButtonEvent("Button_cancel", EventTriggerType.OnUp, delegate(object o) { HideSelf(); });

        // UpdateInfo runs when BundelInfoDataConfig changes. Dispose removes this same handler.
        anatomyViewModel.Bind<BundleInfoData>("BundelInfoDataConfig", UpdateInfo);
    }

    public override void Dispose()
    {
        base.Dispose();
        anatomyViewModel.UnBind<BundleInfoData>("BundelInfoDataConfig", UpdateInfo);
    }


    /// <summary>
    /// 保存配置文件
    /// </summary>
    private void SaveConfig()
    {
        // The current BundleInfoData is changed in place, not replaced, so the view model keeps
        // the same object. If no config is loaded, Value is null and the assignments below fail.
        var configData = anatomyViewModel.BundelInfoDataConfig.Value;
            
        configData.NameCN = input_nameCN.text;
        configData.NameEN = input_nameEN.text;

        configData.Resume = input_content.text;
        // The data is saved under the fixed name "Config.dat". The folder it goes into is chosen
        // by ModelToolEditorMgr.
        modelToolEditorMgr.SaveJsonData("Config.dat",configData);
    }

    /// <summary>
    /// 更新配置文件
    /// </summary>
    void UpdateInfo(BundleInfoData _old, BundleInfoData _new)
    {
        // The guard checks the view model's current value, not _new. When the config is cleared,
        // the fields keep their old text.
        if(anatomyViewModel.BundelInfoDataConfig.Value==null)
            return;
        input_nameCN.text = _new.NameCN;
        input_nameEN.text = _new.NameEN;
        input_content.text = _new.Resume;
    }
    
    public override void ShowView(Action _action = null)
    {
        base.ShowView(_action);
        // The fields are refilled on every open, so text left after a Cancel is replaced by the
        // stored values.
        if (anatomyViewModel.BundelInfoDataConfig.Value == null)
            return;
        
        // null is passed as the old value because UpdateInfo reads only _new.
        UpdateInfo(null, anatomyViewModel.BundelInfoDataConfig.Value);
    }

    public override void HideView(Action _action = null)
    {
        base.HideView(_action);
    }
}
