/*
 * Shared editor state, obtained through ViewModelBinder.Add by both ModelToolEditorMgr and
 * HotpointModelShower. It holds the edit mode, the extension and relation tables loaded for each
 * model, the current relation selection, the hotpoint views with their type and style info, and a
 * colour palette indexed by hotpoint style. Clear resets the per-model data but leaves the mode
 * fields, ModelListInfos and the palette untouched.
 */
using System.Collections.Generic;
using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;


public class ModelToolViewModel : ViewModelBase
{

	/// <summary>
	/// 模型状态
	/// </summary>
	public InfoEditorEnumType infoEditorEnumType;
	/// <summary>
	/// MK is the default Type that AddHotpoint gives to hotpoints added in HOTPOINT mode.
	/// </summary>
	public const string MK ="MK";
	public const string HT ="HT";

	// 绑定的数据

	/// <summary>
	///  模型信息编辑器状态  switch 编辑热点信息模式  group 
	/// </summary>
	public BindableProperty<int> InfoEditorType = new BindableProperty<int> ();

	public BindableProperty<ModelExtensionInfo> ModelEditorInfo = new BindableProperty<ModelExtensionInfo>();
	/// <summary>
	/// 模型信息扩展库列表
	/// </summary>
	public ObservableList<ModelExtensionInfo> ModelExtensionInfos = new ObservableList<ModelExtensionInfo>() ;
	public ObservableList<ModelExtensionInfo> ModelListInfos = new ObservableList<ModelExtensionInfo> ();

	/// <summary>
	/// 当前模型配置信息列表  属于 关系表
	/// </summary>
	public ObservableDictionary<string,ModelRealtaionInfo> ModelRealtaionInfoDictionary = new ObservableDictionary<string, ModelRealtaionInfo>();
	public ObservableList<ModelRealtaionInfo> ModelRealtaionInfoList = new ObservableList<ModelRealtaionInfo>();

	/// <summary>
	/// 当前选中的模型配置信息
	/// </summary>
	public BindableProperty<ModelRealtaionInfo> CurrentSelectModelRealtaionInfo = new BindableProperty<ModelRealtaionInfo>();

	//hotpoint

	public ObservableList<IModelView> HotpointModelViews = new ObservableList<IModelView>();
	/// <summary>
	/// Keyed by hotpoint ID; filled when hotpoints load or are added in HOTPOINT mode, and emptied
	/// by RemoveHotpoint and Clear.
	/// </summary>
	public Dictionary<string,HotPointInfo> dicHotpointInfo =new Dictionary<string, HotPointInfo>();

	/// <summary>
	/// 颜色
	/// </summary>
	public ColorCache MColorCache = new ColorCache();


	public void Clear(){
		ModelEditorInfo.Value = null;
		ModelExtensionInfos.Clear ();
		ModelRealtaionInfoDictionary.Clear ();
		ModelRealtaionInfoList.Clear ();
		CurrentSelectModelRealtaionInfo.Value = null;
		HotpointModelViews.Clear ();
		dicHotpointInfo.Clear ();
	}

	/// <summary>
	/// A linear search by ID that returns the first match, or null when none is found.
	/// </summary>
	public IModelView GetHotModelView(string _id){
		foreach (var item in HotpointModelViews) {
			if(string.Equals(item.ID,_id)){
				return item;
			}
		}

		return null;
	}
}
