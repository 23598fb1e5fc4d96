/*
 * Coordinates an editing session. It owns a HotpointModelShower and turns raycast key clicks into
 * new hotpoints whenever the mode is not NORMAL. On load reset it disposes the hotpoints and
 * clears both view models and the hotpoint index; on load completion it pulls the extension and
 * relation tables into the tool view model and rebuilds the hotpoints. Selecting an object opens
 * the inspector and binds that object's relation info. The Save methods serialize data with
 * JsonUtility and write it through IFileOperation.
 */
using System.Collections.Generic;
using UnityEngine;
using SELBETO;
using SELBETO.Anatomy;
using SELBETO.UI;


/// <summary>
/// 模型漫游进行Edit的类.
/// </summary>
public class ModelToolEditorMgr : System.IDisposable
{
	private RayCast rayCast;
	private SELBETO.Anatomy.AnatomyViewModel anatomyViewModel;
	private ModelToolViewModel modelToolViewModel;
	private GameObject EditorHotpoint;
	private HotpointModelShower HotpointModelShower;

	private ModelRealtaionInfoList modelRealtaionInfoList;
	private ModelExtensionInfoList modelExtensionInfoList;

	public ModelToolEditorMgr()
	{
		modelToolViewModel = ViewModelBinder.Add<ModelToolViewModel>();
		anatomyViewModel = ViewModelBinder.Add<SELBETO.Anatomy.AnatomyViewModel>();
		// Starting in NORMAL makes OnKeyClick ignore key clicks until infoEditorEnumType changes.
		modelToolViewModel.infoEditorEnumType = InfoEditorEnumType.NORMAL;

		rayCast = SimpleContext.Get<RayCast>();
		EditorHotpoint = Resources.Load<GameObject> ("Markpoint/EditorHotpoint");


		// The registered RayCast must implement IRayCastKeyDown; otherwise key is null and the
		// subscription below throws.
		IRayCastKeyDown key = rayCast as IRayCastKeyDown;
		HotpointModelShower = new HotpointModelShower();
		key.KeyClickEvent += OnKeyClick;
		
		anatomyViewModel.LoadReset += LoadModelReset;
		anatomyViewModel.LoadModelCompleted += LoadModelCompleted;
		anatomyViewModel.Bind<GameObject>("currentSelectObject",SelectModelObject);

		anatomyViewModel.CurrentAnatomyModelViews.OnValueChanged += UpdateModelViewList;
		anatomyViewModel.CurrentSelectedAnatomyModelViews.OnValueChanged += UpdateSelectedModelViewList;
	}

	 ~ModelToolEditorMgr()
	{
		Dispose();
	}

	public void Dispose()
	{
		anatomyViewModel.LoadReset -= LoadModelReset;
		anatomyViewModel.LoadModelCompleted -= LoadModelCompleted;
		anatomyViewModel.UnBind<GameObject>("currentSelectObject",SelectModelObject);

		anatomyViewModel.CurrentAnatomyModelViews.OnValueChanged -= UpdateModelViewList;
		anatomyViewModel.CurrentSelectedAnatomyModelViews.OnValueChanged -= UpdateSelectedModelViewList;

		IRayCastKeyDown key = rayCast as IRayCastKeyDown;
		key.KeyClickEvent -= OnKeyClick;
	}

	private void OnKeyClick(object hit) {
		Debug.Log ("创建热点");
		if(modelToolViewModel.infoEditorEnumType == InfoEditorEnumType.NORMAL){
			return;
		}
		if (hit == null) {
			return;
		}
		RayHitClass rayHit = hit as RayHitClass;
		HotpointModelShower.CreateHotpoint (rayHit);
	}


	private void LoadModelReset(){
		// Hotpoint views are disposed while HotpointModelViews still lists them, since
		// modelToolViewModel.Clear empties that list.
		foreach (var item in modelToolViewModel.HotpointModelViews) {
			item.Dispose ();
		}

		anatomyViewModel.Clear ();
		modelToolViewModel.Clear ();
		HotpointModelShower.Reset ();

	}

	private void LoadModelCompleted(){

		modelRealtaionInfoList = DataManager.Instance.GetTable<ModelRealtaionInfoList>("table_ModelRealtaionInfo");
		modelExtensionInfoList = DataManager.Instance.GetTable<ModelExtensionInfoList>("table_ModelExtensionInfo");

		if (modelExtensionInfoList != null) {
			modelToolViewModel.ModelExtensionInfos.Value = modelExtensionInfoList.InfoList;
		} else {
			modelToolViewModel.ModelExtensionInfos.Value = new List<ModelExtensionInfo> ();
		}

		if (modelRealtaionInfoList != null) {
			// The table is first collapsed into a plain dictionary so that a repeated Id keeps the
			// last row instead of making Add throw; for example, two rows with Id A leave only the
			// second.
			Dictionary<string,ModelRealtaionInfo> kvp= new Dictionary<string, ModelRealtaionInfo>();
			foreach (var item in modelRealtaionInfoList.InfoList) {
				kvp[item.Id] =item; 
			}
			modelToolViewModel.ModelRealtaionInfoDictionary.Clear ();

			foreach (var item in kvp) {
				modelToolViewModel.ModelRealtaionInfoDictionary.Add (item.Key, item.Value);
			}
		} else {
			modelToolViewModel.ModelRealtaionInfoDictionary.Clear ();
		}

		HotpointModelShower.CreateHotpoints ();

	}
		
	/// <summary>
	/// Bound to currentSelectObject, which HotpointModelShower.ClickObject sets. The new object's
	/// name keys its relation info, and an unknown name gets a new entry with that Id, stored so
	/// later edits to it persist. Deselection keeps the current info when the pointer is over UI.
	/// </summary>
	private void SelectModelObject(GameObject _oldObj,GameObject _newObj){
		if (_newObj != null) {
			ManagerCenter.Dispatch(MANID.MAN_COMMON, "UI_SHOW","ModelInfoEditorModelInspector");

			string name = _newObj.name;
			if (modelToolViewModel.ModelRealtaionInfoDictionary.ContainsKey (name)) {
				modelToolViewModel.CurrentSelectModelRealtaionInfo.Value = modelToolViewModel.ModelRealtaionInfoDictionary [name];
			} else {
				ModelRealtaionInfo info = new ModelRealtaionInfo ();
				info.Id = name;
				modelToolViewModel.CurrentSelectModelRealtaionInfo.Value = info;
				modelToolViewModel.ModelRealtaionInfoDictionary[name]= info; 
			}
		} else {

			// 如果当前选中的是 UIrect 则不清空当前选中。
			if (UIUtil.CheckUIRayCast ()) {
				return;
			}
			
			modelToolViewModel.CurrentSelectModelRealtaionInfo.Value = null;

		}
	}

	/// <summary>
	/// Wraps the list in a T and writes it as JSON into the loaded model's folder. Backslashes are
	/// turned into slashes, so LoadModelPath C:\m with a.json becomes C:/m/a.json.
	/// </summary>
	public void SaveData<T,U>(string _fileName,List<U> _list) where T : DataInfoBase<U>,new() where U :class{
		string path = anatomyViewModel.LoadModelPath+"/"+_fileName;
		path = path.Replace ("\\", "/");

		T _info = new T ();
		_info.InfoList = _list;

		string _json = JsonUtility.ToJson (_info);

		SimpleContext.Get<IFileOperation> ().WriteFile (path, _json);

	}

	/// <summary>
	/// Serializes the same way to an explicit path and then opens the folder that holds it. A null
	/// or empty path writes nothing and is returned unchanged.
	/// </summary>
	public string SaveOpenData<T,U>(string filePath,List<U> _list) where T : DataInfoBase<U>,new() where U :class{
		string path = filePath;
		if(!string.IsNullOrEmpty(path)){

			path = path.Replace ("\\", "/");
			Debug.Log (path);
			T _info = new T ();
			_info.InfoList = _list;

			string _json = JsonUtility.ToJson (_info);

			SimpleContext.Get<IFileOperation> ().WriteFile (path, _json);

			Application.OpenURL(System.IO.Path.GetDirectoryName(path));
		}


		return path;

	}

	/// <summary>
	/// Like SaveData, but serializes one object directly instead of wrapping a list.
	/// </summary>
	public void SaveJsonData<T>(string _fileName,T _data) where T :class{
		string path = anatomyViewModel.LoadModelPath+"/"+_fileName;
		path = path.Replace ("\\", "/");

		string _json = JsonUtility.ToJson (_data);

		SimpleContext.Get<IFileOperation> ().WriteFile (path, _json);

	}

	/// <summary>
	/// Copies the anatomy views into a list of IModelView; a null new list leaves CurrentModelViews
	/// unchanged.
	/// </summary>
	private void UpdateModelViewList(List<IAnatomyModelView> _old,List<IAnatomyModelView> _new){
		if(_new == null){
			return;
		}
		List<IModelView> modelViews = new List<IModelView> ();
		foreach (var newModelView in _new) {
			modelViews.Add (newModelView);
		}
		anatomyViewModel.CurrentModelViews.Value = modelViews;
	}

	private void UpdateSelectedModelViewList(List<IAnatomyModelView> _old,List<IAnatomyModelView> _new){
		List<IModelView> modelViews = new List<IModelView> ();
		foreach (var newModelView in _new) {
			modelViews.Add (newModelView);
		}
		anatomyViewModel.CurrentSelectedModelViews.Value = modelViews;
	}

	/// <summary>
	/// NORMAL hides every hotpoint and makes the anatomy views current again. HOTPOINT shows every
	/// hotpoint and makes the hotpoints the only current views. This method does not change
	/// infoEditorEnumType.
	/// </summary>
	public void SetModeInfoEditorMode(InfoEditorEnumType _type){
		switch (_type) {
		case InfoEditorEnumType.NORMAL:
			foreach (var item in modelToolViewModel.HotpointModelViews) {
				item.Hide ();
			}
			List<IModelView> modelViews = new List<IModelView> ();
			foreach (var newModelView in anatomyViewModel.CurrentAnatomyModelViews) {
				modelViews.Add (newModelView);
			}
			anatomyViewModel.CurrentModelViews.Value = modelViews;
			break;
		case InfoEditorEnumType.HOTPOINT:
			List<IModelView> modelViewsHotpoint = new List<IModelView> ();
			foreach (var item in modelToolViewModel.HotpointModelViews) {
				item.Show ();
				modelViewsHotpoint.Add (item);
			}
			anatomyViewModel.CurrentModelViews.Value = modelViewsHotpoint;
			break;
		default:
			break;
		}

	}
}
