/*
 * Scene opening coroutine: shows a progress bar while the scene's asset bundles load, then
 * dispatches camera and light messages, hides the bar, shows the UI and signals initialization.
 */
using SELBETO;
using SELBETO.Anatomy;
using System.Collections.Generic;

using UnityEngine;

[CustomSceneClass("ARConfigScene", typeof(ARConfigScene))]
public class ARConfigScene : AnatomyScene
{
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
}
