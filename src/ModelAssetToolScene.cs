/*
 * Model asset tool scene: the constructor fetches the messenger and lists the UI bundles to load,
 * InitScene registers the editor manager, mark point controller and model loader in SimpleContext
 * and initializes camera control, and OpenScene loads the bundles behind a progress bar before
 * dispatching camera and light messages and showing the editor panels.
 */
using System.Collections.Generic;

using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;

[CustomSceneClass("ModelAssetToolScene", typeof(ModelAssetToolScene))]
public class ModelAssetToolScene : AnatomyScene
{
    private IMessenger messenger;

    private IMarkPointCtrl markPointCtrl;
    public ModelAssetToolScene()
    {
        messenger = SimpleContext.Get<IMessenger>();
        assetBundles = new string[]
        {
            "bundles/ui/common",
            "bundles/ui/modelzipui",
            "bundles/ui/modeltools",
            "bundles/ui/anatomy/windows"
        };
    }
    public override void InitScene()
    {
        SimpleContext.Regist<ModelToolEditorMgr>(new ModelToolEditorMgr());

        CameraControlManager.Instance.OnInit();

        markPointCtrl = new MarkPointController();
        SimpleContext.Regist<IMarkPointCtrl>(markPointCtrl);
        SimpleContext.Regist<IModelLoader>(new ModelLoader());
    }

    public override System.Collections.IEnumerator OpenScene()
    {
        ActiveProgressBar(true);
        yield return LoadBundles(assetBundles);

        ManagerCenter.Dispatch(1, "CAM_ACTIVE_CAMERA", "ROTATE_CAMERA");
        ManagerCenter.Dispatch(1, "CAM_LIGHT", true);
        ActiveProgressBar(false);
        ShowUI();

        AnatomyManager.Instance.OnInitialized();
    }

    protected override void ShowUI()
    {
        // Replaces the base UI with the tool bar, top bar and model list panels.
        ManagerCenter.Dispatch(0, "UI_SHOW", "ModelInfoEditorToolBar");
        ManagerCenter.Dispatch(0, "UI_SHOW", "ModelInfoEditorTopBar");
        ManagerCenter.Dispatch(0, "UI_SHOW", "ModelInfoEditorModelListPanel");
    }
}
