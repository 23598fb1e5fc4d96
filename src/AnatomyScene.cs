/*
 * Viewer scene for one anatomy model. InitScene registers the mark-point controller, model loader
 * and UI controller and hooks clicks from the shared AnatomyViewModel. OpenScene loads the UI
 * bundles, sets up camera and panels, and loads the model at RootPath + AuthorID + "/" + ModelID.
 * Each clicked object becomes the info shown in ModelInfo: hot points are collected and sent as a
 * menu message, and other parts are mapped through the model's relation table to an extension
 * entry. Quitting returns to AnatomyExamineScene, and UnloadScene releases the model, resets the
 * resource manager and removes the handlers.
 */
using SELBETO;
using SELBETO.Anatomy;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SELBETO.CustomSceneClass("AnatomyScene", typeof(AnatomyScene))]
public class AnatomyScene : PSceneBase
{
    #region

    private IMessenger messenger;
    private IMarkPointCtrl markPointCtrl;
    protected string[] assetBundles;

    /// <summary>
    /// Hot point names selected so far; cleared on each hot-point click unless multi-select
    /// (RightMultiBtnActive) is on.
    /// </summary>
    private List<string> hotIdList = new List<string>();

    protected AnatomyViewModel anatomyViewModel;
    protected SystemToolBar systemToolBar;
    /// <summary>
    /// 构造函数
    /// </summary>
    public AnatomyScene()
    {
        messenger = SimpleContext.Get<IMessenger>();
        assetBundles = new string[]
        {
            "bundles/ui/common",
            "bundles/ui/anatomy/windows",
        };
        anatomyViewModel = ViewModelBinder.Add<AnatomyViewModel>();
        ViewModelBinder.Add<AnimationViewModel>();
    }

    public override void InitScene()
    {
        anatomyViewModel.ClickObject += LoadSelectData;
        CameraControlManager.Instance.OnInit();
        markPointCtrl = new AnatomyMarkPointCtrl();
        SimpleContext.Regist<IMarkPointCtrl>(markPointCtrl);
        SimpleContext.Regist<IModelLoader>(new ModelLoader());
        SimpleContext.Regist(new AnatomyUIController());
        systemToolBar = new SystemToolBar();

    }


    /// <summary>
    /// 场景打开
    /// </summary>
    /// <returns></returns>
    public override IEnumerator OpenScene()
    {
        anatomyViewModel.LoadReset += LoadReset;
        ActiveProgressBar(true);
        yield return LoadBundles(assetBundles);
        float time = Time.realtimeSinceStartup;
        ManagerCenter.Dispatch(1, "CAM_ACTIVE_CAMERA", "ROTATE_CAMERA");
        ManagerCenter.Dispatch(1, "CAM_LIGHT", true);
        ActiveProgressBar(false);
        ShowUI();
        AnatomyManager.Instance.OnInitialized();
        //添加默认显示的资源
        string _anatomyPath = anatomyViewModel.RootPath + anatomyViewModel.AuthorID + "/" + anatomyViewModel.ModelID;
        Debug.Log(_anatomyPath);
        AnatomyManager.Instance.Load(_anatomyPath);
        anatomyViewModel.AppQuit += OnAnatomySceneQuit;
    }
    protected virtual void ShowUI()
    {
        ManagerCenter.Dispatch(0, "UI_SHOW", "AnatomyInfoPanel");
        ManagerCenter.Dispatch(0, "UI_SHOW", "AnatomyToolBar");
        ManagerCenter.Dispatch(0, "UI_SHOW", "AnatomyModelButton");
    }

    public override void UnloadScene()
    {
        base.UnloadScene();

        ManagerCenter.Dispatch(1, "CAM_LIGHT", false);

        AnatomyManager.Instance.Unload();
        MonoSingleton<LoxodonResManager>.Instance.OnReset();

        anatomyViewModel.ClickObject -= LoadSelectData;
        systemToolBar.Dispose();
        systemToolBar = null;
        anatomyViewModel.AppQuit -= OnAnatomySceneQuit;
        // Clearing lastObj lets the first click after the next open be handled even if it hits the
        // same object.
        lastObj = null;
    }

    private void OnAnatomySceneQuit()
    {
        ManagerCenter.Dispatch(AreaCode.SCENE, "SCENE_LOAD", "AnatomyExamineScene");
    }

    #endregion
    #region
    //单次结构说明变量    
    private ModelRealtaionInfoList modelRealtaionInfoList;
    private ModelExtensionInfoList modelExtensionInfoList;
    private ModelHotPointList modelHotPointList;
    private IMenuListMsg unityMsgCtrl;
    /// <summary>
    /// Hooked to the view model's LoadReset; clears the cached tables and the last selection so
    /// that the next click is handled afresh, even on the same object.
    /// </summary>
    protected void LoadReset()
    {
        modelRealtaionInfoList = null;
        modelExtensionInfoList = null;
        lastObj = null;
    }

    private GameObject lastObj;
    /// <summary>
    /// Filters repeated clicks on the same object; lastObj is updated even when the two-argument
    /// overload returns early without changing ModelInfo.
    /// </summary>
    private void LoadSelectData(GameObject _new)
    {
        if (lastObj != _new)
        {
            LoadSelectData(null, _new);
            lastObj = _new;
        }
    }
    private void LoadSelectData(GameObject _old, GameObject _new)
    {
        // Null (nothing selected) shows the whole model's CurrentModelInfomation.
        if (_new == null)
        {
            anatomyViewModel.ModelInfo.Value = anatomyViewModel.CurrentModelInfomation;
            return;
        }
        // The tables are read again from the current model control on every click, so they follow
        // a change of model without a reset.
        modelRealtaionInfoList = AnatomyManager.Instance.CurrentModelControl.ModelRealtaionInfoList as ModelRealtaionInfoList;
        modelExtensionInfoList = AnatomyManager.Instance.CurrentModelControl.ModelExtensionInfoList as ModelExtensionInfoList;
        modelHotPointList = AnatomyManager.Instance.CurrentModelControl.ModelHotPointList as ModelHotPointList;
        // ContainsID returning "HT" marks the name as a hot point; such clicks go to the menu
        // message and never reach the relation lookup.
        if (modelHotPointList != null && modelHotPointList.ContainsID(_new.name) == "HT")
        {
            // Example: with multi-select off, clicking h1 then h2 sends [h2]; with it on, the list
            // is [h1, h2], and clicking h1 again adds no duplicate.
            if (!anatomyViewModel.RightMultiBtnActive.Value) hotIdList.Clear();
            if (!hotIdList.Contains(_new.name)) hotIdList.Add(_new.name);
            Singleton<ModelMenuMsgControl>.Instance.SendMsgBy(AnatomyManager.Instance.CurrentModelControl.TreeMenuDataList, hotIdList, unityMsgCtrl, null);
            return;
        }

        if (modelRealtaionInfoList == null) return;
        var resumeId = modelRealtaionInfoList.GetResumeID(_new.name);
        Debug.Log($"点击对象name:{_new.name} ,关联信息resumeID:{(resumeId == null ? "为空" : resumeId)}");
        // A missing or empty resume ID means the part has no description of its own, so the
        // model's own ModelInfomation is shown instead.
        if (resumeId == null || string.IsNullOrEmpty(resumeId))
        {
            if (AnatomyManager.Instance.CurrentModelControl!=null)
            {
                anatomyViewModel.ModelInfo.Value = AnatomyManager.Instance.CurrentModelControl.ModelInfomation;
            }
            return;
        }
        if (modelExtensionInfoList == null) return;
        ModelExtensionInfo info = modelExtensionInfoList.GetInfo(resumeId);
        // An unknown resume ID leaves ModelInfo as it was.
        if (info == null) return;
        ModelInfomation _info = new ModelInfomation { Id = info.Id, NameCN = info.NameCN, NameEN = info.NameEN, AudioPath = info.audioPath, Resume = info.Content };
        anatomyViewModel.ModelInfo.Value = _info;

    }
    #endregion
}
