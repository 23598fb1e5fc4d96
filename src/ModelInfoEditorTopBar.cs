/*
 * Provides the top bar of the model tool, whose toggles load a zip folder, open the asset-config
 * and publish windows, start a thumbnail capture, quit, and save. Saving collects every relation
 * entry, the ModelListInfos entries referenced by ResumeId or ReleationIds, and all hot-point
 * views grouped by parent name. These are written as three .dat tables through ModelToolEditorMgr.
 * The view models are fetched in InitView, which must run before any save click.
 */
using System;
using System.Collections.Generic;
using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;
using UnityEngine.UI;

[CustomUIClass("ModelInfoEditorTopBar", typeof(ModelInfoEditorTopBar))]
public class ModelInfoEditorTopBar : AnatomyModelToolUIBase
{
    /// <summary>
    /// Uses a fixed display type; services are resolved here and the view models in InitView.
    /// </summary>
    public ModelInfoEditorTopBar()
    {
        UIDisType.mUIViewType = global::SELBETO.UI.UIViewType.Fixed;

        fileOperation = SimpleContext.Get<IFileOperation>();
        modelToolEditorMgr = SimpleContext.Get<ModelToolEditorMgr>();
    }

    public override void InitView()
    {
        anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
        modelToolViewModel = ViewModelBinder.Get<ModelToolViewModel>();

        base.InitView();

        RegistButtonClickEvent("Toggle_载入模型", delegate
        {
            // A null or empty path skips loading.
            string path = SimpleContext.Get<IZIP>().SelectZipFolder();
            if (string.IsNullOrEmpty(path) == false) MonoSingleton<AnatomyManager>.Instance.Load(path);
        });
        RegistButtonClickEvent("Toggle_资源配置", delegate
        {
            ManagerCenter.Dispatch(0, "UI_SHOW",
                "ModelAssetConfigInfoEditorWindow");
        });

        // The save toggle is activated explicitly before its click handler is registered.
        UIObject.transform.FindChildByName("Toggle_保存").gameObject.SetActive(true);

        RegistButtonClickEvent("Toggle_保存", delegate
        {
            ObservableList<ModelExtensionInfo> extensionList = null;
            if (modelToolViewModel.ModelRealtaionInfoDictionary.Count >= 0)
            {
                extensionList = new ObservableList<ModelExtensionInfo>();
                List<ModelRealtaionInfo> relationList = new List<ModelRealtaionInfo>();
                // For each relation entry, every ModelListInfos item is checked. A match on
                // ResumeId adds it once, and continue skips its ReleationIds check; otherwise it
                // is added once per matching ReleationIds element. Nothing is de-duplicated, so an
                // info referenced by two entries is added twice.
                foreach (var item in modelToolViewModel.ModelRealtaionInfoDictionary.Value)
                {
                    Debug.Log(item.Value.Id);
                    relationList.Add(item.Value);
                    for (var i = 0; i < modelToolViewModel.ModelListInfos.Count; i++)
                    {
                        string id = modelToolViewModel.ModelListInfos[i].Id;
                        if (item.Value.ResumeId == id)
                        {
                            extensionList.Add(modelToolViewModel.ModelListInfos[i]);
                            continue;
                        }

                        for (int j = 0; j < item.Value.ReleationIds.Count; j++)
                        {
                            if(item.Value.ReleationIds[j] == id)
                                extensionList.Add(modelToolViewModel.ModelListInfos[i]);
                        }   
                    }
                }

                // The relation table is written from relationList in dictionary enumeration order.
                modelToolEditorMgr.SaveData<ModelRealtaionInfoList, ModelRealtaionInfo>("table_ModelRealtaionInfo.dat",
                    relationList);
            }

            // The extension table is written only when at least one info matched, so with no
            // matches no extension table is saved.
            if (extensionList != null && extensionList.Count > 0)
            {
                modelToolEditorMgr.SaveData<ModelExtensionInfoList, ModelExtensionInfo>(
                    "table_ModelExtensionInfo.dat", extensionList.Value);
            }

            //HotPointInfos
            if (modelToolViewModel.HotpointModelViews.Count >= 0)
            {
                Dictionary<string, HotPointInfoList> _dics = new Dictionary<string, HotPointInfoList>();

                foreach (var hotpointModel in modelToolViewModel.HotpointModelViews)
                {
                    // Views without a dicHotpointInfo entry default to an empty Style and Type
                    // "MK".
                    var myStyle = string.Empty;
                    var myType = "MK";
                    if (modelToolViewModel.dicHotpointInfo.ContainsKey(hotpointModel.ID))
                    {
                        myStyle = modelToolViewModel.dicHotpointInfo[hotpointModel.ID].Style;
                        myType = modelToolViewModel.dicHotpointInfo[hotpointModel.ID].Type;
                    }

                    var _info = new HotPointInfo()
                    {
                        Id = hotpointModel.ID,
                        Style = myStyle,
                        Position = Util.Vector3ToString(hotpointModel.Trans.localPosition),
                        Forward = Util.Vector3ToString(hotpointModel.Trans.up),
                        Type = myType,
                    };
                    // Hot points are grouped by parent name. For example, views under parents P, P
                    // and Q give two lists: P with two infos and Q with one. Each new list gets an
                    // empty Type.
                    var milestone = hotpointModel.Trans.parent.name;
                    if (_dics.ContainsKey(milestone))
                    {
                        _dics[milestone].HotPointInfos.Add(_info);
                    }
                    else
                    {
                        var _infos = new HotPointInfoList()
                        {
                            Id = milestone,
                            Type = string.Empty,
                            HotPointInfos = new List<HotPointInfo>()
                        };
                        _infos.HotPointInfos.Add(_info);
                        _dics.Add(milestone, _infos);
                    }
                }

                // Groups are added in dictionary enumeration order and the result is saved through
                // SaveJsonData.
                var allHotpointsClass = new ModelHotPointList();
                foreach (var item in _dics)
                {
                    allHotpointsClass.InfoList.Add(item.Value);
                }

                modelToolEditorMgr.SaveJsonData("table_HotPointInfo.dat", allHotpointsClass);
            }
        });

        RegistButtonClickEvent("Toggle_发布资源", delegate
        {
            ManagerCenter.Dispatch(0, "UI_SHOW",
                "PlarformZipWindow");
        });

        RegistButtonClickEvent("Toggle_关闭", delegate
        {
            // Forces a garbage collection before asking the application to quit; Application.Quit
            // is ignored inside the Unity editor.
            GC.Collect();
            Application.Quit();
        });

        RegistButtonClickEvent("Toggle_缩略图", delegate
        {
            // The views that are currently shown are frozen before the capture view opens.
            MonoSingleton<UIManager>.Instance.FreezeCurrentShowUIViews();
            MonoSingleton<UIManager>.Instance.ShowUIView<ModelToolEditorCapture>();
        });
    }

    #region private

    private AnatomyViewModel    anatomyViewModel;
    private ModelToolViewModel modelToolViewModel;
    private ModelToolEditorMgr modelToolEditorMgr;
    private IFileOperation     fileOperation;
    private string infoId;

    #endregion
}
