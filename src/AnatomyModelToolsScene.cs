/*
 * Scene for the model-editing tools. InitScene registers the editor manager, mark-point controller
 * and model loader in SimpleContext and initialises camera control. OpenScene then loads four UI
 * bundles, switches the camera to rotate mode with its light on, shows the editor bars and list
 * panel, and tells AnatomyManager it is initialised. UnloadScene turns the light back off.
 */
using SELBETO;
using SELBETO.Anatomy;
using System.Collections;
using UnityEngine;

/// <summary>
/// 模型制作工具
/// </summary>
[SELBETO.CustomSceneClass("AnatomyModelToolsScene", typeof(AnatomyModelToolsScene))]
public class AnatomyModelToolsScene : PSceneBase
{
    #region
    private IMessenger messenger;
    private IMarkPointCtrl markPointCtrl;
    protected string[] assetBundles;

    public AnatomyModelToolsScene():base()
    {
        messenger = SimpleContext.Get<IMessenger>();
        assetBundles = new string[]
        {
            "bundles/ui/common",
            "bundles/ui/anatomy/windows",
            "bundles/ui/modeltools",
            "bundles/ui/modelzipui"
        };
    }

    public override void InitScene()
    {
        ViewModelBinder.Add<AnimationViewModel>();
        SimpleContext.Regist(new ModelToolEditorMgr());    
        CameraControlManager.Instance.OnInit();
        markPointCtrl = new MarkPointController();
        SimpleContext.Regist(markPointCtrl);
        SimpleContext.Regist<IModelLoader>(new ModelLoader());
    }

    /// <summary>
    /// 场景打开
    /// </summary>
    /// <returns></returns>
    public override IEnumerator OpenScene()
    {
        ActiveProgressBar(true);
        yield return LoadBundles(assetBundles);
        float time = Time.realtimeSinceStartup;
        ManagerCenter.Dispatch(1, "CAM_ACTIVE_CAMERA", "ROTATE_CAMERA");
        ManagerCenter.Dispatch(1, "CAM_LIGHT", true);
        ActiveProgressBar(false);
        // ShowUI is virtual so a derived scene can show a different set of panels; it runs only
        // after the bundle load has finished.
        ShowUI();
        // AnatomyManager is told it is initialised only after the camera and UI have been set up.
        AnatomyManager.Instance.OnInitialized();
    }

    protected virtual void ShowUI()
    {
        ManagerCenter.Dispatch(0, "UI_SHOW", "ModelInfoEditorToolBar");
        ManagerCenter.Dispatch(0, "UI_SHOW", "ModelInfoEditorTopBar");
        ManagerCenter.Dispatch(0, "UI_SHOW", "ModelInfoEditorModelListPanel");
    }

    public override void UnloadScene()
    {
        base.UnloadScene();
        // Paired with the CAM_LIGHT true sent in OpenScene.
        ManagerCenter.Dispatch(1, "CAM_LIGHT", false);
    }
    #endregion
}
