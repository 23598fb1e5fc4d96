/*
 * Startup step: sets quality level 5, loads the UI bundles and shows the top bar, then runs the
 * version check in AutoUpdateAPP. The check's callback supplies the asset root, which is stored in
 * the shared view model's RootPath before ExamineLoginScene is loaded.
 */
using SELBETO;
using SELBETO.Anatomy;
using System.Collections;
/// <summary>
/// 功能：跳转组件逻辑，用于检测更新和检测资源的存在不存在
/// </summary>
[SELBETO.CustomSceneClass("CheckVisionScene", typeof(CheckVisionScene))]
public class CheckVisionScene : SELBETO.PSceneBase
{
    private AutoUpdateAPP autoUpdate;
    protected string[] assetBundles;
    protected AnatomyViewModel anatomyViewModel;
    /// <summary>
    /// 构造函数
    /// </summary>
    public CheckVisionScene()
    {
        assetBundles = new string[]
        {
            "bundles/ui/common",
            "bundles/ui/anatomy/windows",
        };
        anatomyViewModel = ViewModelBinder.Add<AnatomyViewModel>();
    }

    public override IEnumerator OpenScene()
    {
        // The second argument tells Unity to apply expensive changes, such as anti-aliasing,
        // immediately.
        UnityEngine.QualitySettings.SetQualityLevel(5,true);
        ActiveProgressBar(true);
        yield return LoadBundles(assetBundles);
        ActiveProgressBar(false);
        ManagerCenter.Dispatch(SELBETO.AreaCode.UI, "UI_SHOW", "AnatomyTopBar");
        autoUpdate = new AutoUpdateAPP();
        yield return autoUpdate.CheckVirsion(assetpath=> 
        {
            anatomyViewModel.RootPath = assetpath;
            SceneController.LoadScene("ExamineLoginScene");
        });
    }
}
