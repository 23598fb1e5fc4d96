/*
 * Lists the models an author may open and hands the chosen one to the anatomy viewer. OpenScene
 * loads the UI bundles, shows the top bar and builds a model list panel from the author's asset
 * table, which it finds through RootPath and AuthorID in the shared AnatomyViewModel. Pressing a
 * list entry stores its ID in ModelID and asks the scene manager for AnatomyScene, which reads
 * that ID when it opens. UnloadScene detaches and hides the panel but keeps it, so the table is
 * fetched only on the first open.
 */
using SELBETO;
using SELBETO.Anatomy;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[SELBETO.CustomSceneClass("AnatomyExamineScene", typeof(AnatomyExamineScene))]
public class AnatomyExamineScene : PSceneBase
{
    protected string[] assetBundles;
    protected AnatomyViewModel anatomyViewModel;
    private SystemToolBar systemToolBar;
    /// <summary>
    /// 构造函数
    /// </summary>
    public AnatomyExamineScene()
    {
        assetBundles = new string[]
        {
            "bundles/ui/common",
            "bundles/ui/anatomy/windows",
        };
        anatomyViewModel = ViewModelBinder.Add<AnatomyViewModel>();
    }
    public override void InitScene()
    {
        Debug.Log("初始化场景：AnatomyExamineScene");
    }
    /// <summary>
    /// 场景打开
    /// </summary>
    /// <returns></returns>
    public override IEnumerator OpenScene()
    {
        ActiveProgressBar(true);
        yield return LoadBundles(assetBundles);
        ActiveProgressBar(false);
        ManagerCenter.Dispatch(SELBETO.AreaCode.UI, "UI_SHOW", "AnatomyTopBar");
        // Path.Combine adds no separator after a RootPath that already ends in one, so RootPath
        // "root/" and AuthorID "a1" give "root/a1/".
        string path = Path.Combine(anatomyViewModel.RootPath, anatomyViewModel.AuthorID)+"/";
        path.Replace("//", "/");
        Debug.Log(path);
        ExamineResInfoList examineTable;
        if (modelListPanel == null)
        {
            yield return DataManager.Instance.LoadAsynData<ExamineResInfoList>(path, "table_AssetList");
            examineTable = DataManager.Instance.GetTable<ExamineResInfoList>("table_AssetList");
            modelListPanel = new ModelListPanel(examineTable);
        }
        // The handler is added on every open and removed in UnloadScene; because the panel object
        // is reused, leaving out the removal would run SetButtonEvent twice after a reopen.
        modelListPanel.ButtonAction += SetButtonEvent;
        modelListPanel.Show();
        Debug.Log("打开场景：AnatomyExamineScene");
    }
    ModelListPanel modelListPanel;
    public override void UnloadScene()
    {
        Debug.Log("卸载场景：AnatomyExamineScene");
        modelListPanel.ButtonAction -= SetButtonEvent;
        modelListPanel.Hide();
    }

    void SetButtonEvent(string _id)
    {
        anatomyViewModel.ModelID = _id;
        ManagerCenter.Dispatch(AreaCode.SCENE, "SCENE_LOAD", "AnatomyScene");
    }
}
