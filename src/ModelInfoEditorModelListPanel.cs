/*
 * Builds and maintains the clickable list of model rows in the info-editor panel, one cloned row
 * per model view. Row creation and removal follow the anatomy view model's current-model
 * collection, while the model-tool view model's relation-info dictionary drives each row's label
 * and its gray or red colouring. Rows are tracked twice: itemList for bulk destruction and
 * dicItem, keyed by model ID, for lookups by the other handlers. Two toggles switch between the
 * normal list and the hot-point list, and the active mode also decides which template a new row is
 * cloned from. InitView must run before any handler fires, because it resolves the templates and
 * panels they use.
 */
using System.Collections.Generic;
using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;
using UnityEngine.UI;

[CustomUIClass("ModelInfoEditorModelListPanel", typeof (ModelInfoEditorModelListPanel))]
public class ModelInfoEditorModelListPanel : AnatomyModelToolUIBase
{
	/// <summary>
	/// Only the display type and the context services are resolved here; the view models are
	/// fetched in InitView.
	/// </summary>
	public ModelInfoEditorModelListPanel()
	{
		UIDisType.mUIViewType = SELBETO.UI.UIViewType.Normal;
		messenger = SimpleContext.Get<IMessenger>();
		modelToolEditorMgr = SimpleContext.Get<ModelToolEditorMgr>();
	}

	public override void InitView()
	{
		// Assigned before the base initialisation and before any subscription below, since every
		// handler wired up later reads these view models.
		anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
		modelToolViewModel = ViewModelBinder.Get<ModelToolViewModel>();

		base.InitView();

		// These 'Item' children act as row templates: AddItem clones them into the same Content
		// transform and activates each clone.
		infoItemObject = UIObject.transform.FindChildByName("ModelListPanel/Viewport/Content/Item").gameObject;
		hotpointItemObject = UIObject.transform.FindChildByName("HotPointListPanel/Viewport/Content/Item").gameObject;

		toggle_infoEditor = UIObject.transform.FindChildByName<Toggle>("Toggle_信息编辑");
		toggle_hotpointEditor = UIObject.transform.FindChildByName<Toggle>("Toggle_标注编辑");

		modelListPanel = UIObject.transform.FindChildByName("ModelListPanel");
		hotpointListPanel = UIObject.transform.FindChildByName("HotPointListPanel");
		// Only the model list is switched on here; the hot-point panel's visibility is not changed
		// until a toggle or a load reset.
		modelListPanel.gameObject.SetActive(true);


		// Collection events create or destroy rows and dictionary events restyle existing rows;
		// Dispose removes each subscription with the same method group.
		anatomyViewModel.LoadReset += OnLoadReset;
		anatomyViewModel.CurrentModelViews.OnValueChanged += UpdateList;
		anatomyViewModel.CurrentModelViews.OnAdd += AddItem;
		anatomyViewModel.CurrentModelViews.OnRemove += RemoveItem;

		modelToolViewModel.ModelRealtaionInfoDictionary.OnUpdate += UpdateItemInfo;
		modelToolViewModel.ModelRealtaionInfoDictionary.OnAdd += AddItemInfo;
		modelToolViewModel.ModelRealtaionInfoDictionary.OnRemove += RemoveItemInfo;

		// When the clicked object changes, UpdateClickObject turns on the toggle of the row with
		// the matching ID.
		anatomyViewModel.Bind<GameObject>("currentClickObject", UpdateClickObject);

		// Each mode toggle sets both the int observable and the enum field, informs the editor
		// manager and swaps the visible panel. Existing rows are not rebuilt, so they keep the
		// template they were cloned from until the next full rebuild.
		RegistButtonClickEvent("Toggle_信息编辑", delegate
		                                      {
			                                      modelToolViewModel.InfoEditorType.Value = (int)InfoEditorEnumType.NORMAL;
			                                      modelToolViewModel.infoEditorEnumType = InfoEditorEnumType.NORMAL;
			                                      modelToolEditorMgr.SetModeInfoEditorMode(modelToolViewModel.infoEditorEnumType);
			                                      modelListPanel.gameObject.SetActive(true);
			                                      hotpointListPanel.gameObject.SetActive(false);
		                                      });
		RegistButtonClickEvent("Toggle_标注编辑", delegate
		                                      {
			                                      modelToolViewModel.InfoEditorType.Value = (int)InfoEditorEnumType.HOTPOINT;
			                                      modelToolViewModel.infoEditorEnumType = InfoEditorEnumType.HOTPOINT;
			                                      modelToolEditorMgr.SetModeInfoEditorMode(modelToolViewModel.infoEditorEnumType);
			                                      modelListPanel.gameObject.SetActive(false);
			                                      hotpointListPanel.gameObject.SetActive(true);
		                                      });
	}

	public override void Dispose()
	{
		base.Dispose();

		anatomyViewModel.LoadReset -= OnLoadReset;
		anatomyViewModel.CurrentModelViews.OnValueChanged -= UpdateList;
		anatomyViewModel.CurrentModelViews.OnAdd -= AddItem;
		anatomyViewModel.CurrentModelViews.OnRemove -= RemoveItem;
		modelToolViewModel.ModelRealtaionInfoDictionary.OnUpdate -= UpdateItemInfo;
		modelToolViewModel.ModelRealtaionInfoDictionary.OnAdd -= AddItemInfo;
		modelToolViewModel.ModelRealtaionInfoDictionary.OnRemove -= RemoveItemInfo;

		anatomyViewModel.UnBind<GameObject>("currentClickObject", UpdateClickObject);
	}

	/// <summary>
	/// After a load, the panel returns to normal mode: the model list is shown, the info toggle is
	/// turned on and every row is destroyed. InfoEditorType.Value is not reset here.
	/// </summary>
	private void OnLoadReset()
	{
		modelListPanel.gameObject.SetActive(true);
		hotpointListPanel.gameObject.SetActive(false);
		toggle_infoEditor.isOn = true;
		modelToolViewModel.infoEditorEnumType = InfoEditorEnumType.NORMAL;
		Clear();
	}

	/// <summary>
	/// Destroys every row in itemList, then empties both trackers so that no ID still maps to a
	/// destroyed transform.
	/// </summary>
	private void Clear()
	{
		foreach (var gameObject in itemList)
		{
			Object.Destroy(gameObject);
		}
		itemList.Clear();
		dicItem.Clear();
	}

	/// <summary>
	/// Matching is by GameObject name, so a row is selected only when the clicked object's name
	/// equals a model ID key in dicItem. A null new value is ignored.
	/// </summary>
	private void UpdateClickObject(GameObject _oldObj, GameObject _newObj)
	{
		if (_newObj == null) return;
		var name = _newObj.name;
		if (dicItem.ContainsKey(name)) dicItem[name].GetComponent<Toggle>().isOn = true;
	}

	/// <summary>
	/// Runs when the whole collection is replaced: all rows are cleared, then one row is added per
	/// entry. Iteration stops at the first null entry and logs its 1-based position, so later
	/// entries get no row. For example, [A, null, B] yields only A's row and logs 2.
	/// </summary>
	void UpdateList(List<IModelView> _old, List<IModelView> _new)
	{
		Clear();
		var count = 0;
		foreach (var modelView in _new)
		{
			count++;
			if (modelView == null)
			{
				Debug.Log(count);
				return;
			}

			AddItem(modelView);
		}
	}

	/// <summary>
	/// Clones the template for the current mode, writes the ID, sets the colour, wires the delete
	/// button in hot-point mode and the row click, then records the row. A row is gray when there
	/// is no relation entry, or when the entry has an empty ResumeId and no ReleationIds; otherwise
	/// it is red.
	/// </summary>
	private void AddItem(IModelView _view)
	{
		GameObject item;
		var id = _view.ID;
		if (modelToolViewModel.infoEditorEnumType == InfoEditorEnumType.HOTPOINT)
		{
			item = Object.Instantiate(hotpointItemObject);
			item.transform.parent = hotpointItemObject.transform.parent;
		}
		else
		{
			item = Object.Instantiate(infoItemObject);
			item.transform.parent = infoItemObject.transform.parent;
		}

		// Reset after reparenting so the clone sits at the container's origin with unit scale.
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		item.SetActive(true);
		Text text_number = item.transform.FindChildByName<Text>("Text_number");
		Text text_modelID = item.transform.FindChildByName<Text>("Text_modelID");
		text_modelID.text = id;
		if (modelToolViewModel.ModelRealtaionInfoDictionary.TryGetValue(id, out var relationInfo))
		{
			if (string.IsNullOrEmpty(relationInfo.ResumeId) && relationInfo.ReleationIds.Count <= 0)
			{
				text_number.color = Color.gray;
				text_modelID.color = Color.gray;
			}
			else
			{
				text_number.color = Color.red;
				text_modelID.color = Color.red;
			}
		}
		else
		{
			text_number.color = Color.gray;
			text_modelID.color = Color.gray;
		}

		// The delete button only removes the view from HotpointModelViews, and only while its ID
		// is still in dicItem. It does not destroy the row itself.
		if (modelToolViewModel.infoEditorEnumType == InfoEditorEnumType.HOTPOINT)
		{
			item.transform.FindChildByName<Button>("Delete").onClick.AddListener(delegate
			{
				if (dicItem.ContainsKey(id))
				{
					modelToolViewModel.HotpointModelViews.Remove(_view);
				}
			});
		}

		// A click clears the selection and raises SelectModelEvent. Normal mode then broadcasts
		// FORCUS. Hot-point mode instead sets currentSelectObject, raises ClickObject, adds the
		// view to the selection and broadcasts "Forcus2Point" with the ID.
		RegistButtonClickEvent(item, delegate
		                             {
			                             Debug.Log("选择 模型:" + item.name);
			                             anatomyViewModel.CurrentSelectedModelViews.Clear();
			                             //更新选中
			                             anatomyViewModel.SelectModelEvent?.Invoke(_view.Trans.gameObject);
			                             if (modelToolViewModel.infoEditorEnumType != InfoEditorEnumType.HOTPOINT)
			                             {
				                             messenger.Broadcast(AnatomyMessageType.FORCUS.ToString());
			                             }
			                             else
			                             {
				                             anatomyViewModel.currentSelectObject.Value = _view.Trans.gameObject;
				                             anatomyViewModel.ClickObject?.Invoke(_view.Trans.gameObject);
				                             anatomyViewModel.CurrentSelectedModelViews.Add(_view);
				                             messenger.Broadcast("Forcus2Point", _view.ID);
			                             }
		                             }); 
		// Every row goes into itemList, but dicItem keeps only the first row for each ID. A later
		// row with a duplicate ID is destroyed by Clear but is never found by the ID-based
		// handlers.
		itemList.Add(item);
		if (dicItem.ContainsKey(id)) return;
		dicItem.Add(id, item.transform);
	}

	/// <summary>
	/// Runs the same selection steps as a row click in AddItem for the given view.
	/// </summary>
	private void DefaultAddItemInfo(IModelView _view)
	{
		anatomyViewModel.CurrentSelectedModelViews.Clear();
		anatomyViewModel.SelectModelEvent?.Invoke(_view.Trans.gameObject);

		if (modelToolViewModel.infoEditorEnumType != InfoEditorEnumType.HOTPOINT) messenger.Broadcast(AnatomyMessageType.FORCUS.ToString());
		else
		{
			anatomyViewModel.currentSelectObject.Value = _view.Trans.gameObject;
			anatomyViewModel.ClickObject?.Invoke(_view.Trans.gameObject);

			anatomyViewModel.CurrentSelectedModelViews.Add(_view);
			messenger.Broadcast("Forcus2Point", _view.ID);
		}
	}

	/// <summary>
	/// Destroys and untracks the row registered under the view's ID; IDs without a row are ignored.
	/// </summary>
	private void RemoveItem(IModelView _view)
	{
		Debug.Log("删除项" + _view.ID);
		if (dicItem.ContainsKey(_view.ID))
		{
			Object.Destroy(dicItem[_view.ID].gameObject);
			itemList.Remove(dicItem[_view.ID].gameObject);
			dicItem.Remove(_view.ID);
		}
	}

	/// <summary>
	/// For a model that is already listed, shows NameCN in place of the ID when it is present and
	/// applies the same gray/red rule as AddItem. Entries for unlisted IDs are dropped here; a row
	/// added later gets its colour in AddItem instead.
	/// </summary>
	private void AddItemInfo(string _key, ModelRealtaionInfo _value)
	{
		Debug.Log("更新了模型关联信息:" + _value.ResumeId);
		if (dicItem.ContainsKey(_key) == false) return;
		Transform item = dicItem[_key];

		Text text_number = item.FindChildByName<Text>("Image/Text_number");
		Text text_modelID = item.FindChildByName<Text>("Image/Text_modelID");
		if (string.IsNullOrEmpty(_value.NameCN) == false) text_modelID.text = _value.NameCN;
		if (string.IsNullOrEmpty(_value.ResumeId) && _value.ReleationIds.Count <= 0)
		{
			item.FindChildByName<Text>("Image/Text_number").color = Color.gray;
			item.FindChildByName<Text>("Image/Text_modelID").color = Color.gray;
		}
		else
		{
			item.FindChildByName<Text>("Image/Text_number").color = Color.red;
			item.FindChildByName<Text>("Image/Text_modelID").color = Color.red;
		}
	}

	/// <summary>
	/// Applies the same restyling as AddItemInfo to a changed entry, reusing the looked-up Text
	/// references.
	/// </summary>
	private void UpdateItemInfo(string _key, ModelRealtaionInfo _value)
	{
		if (dicItem.ContainsKey(_key) == false) return;
		Transform item = dicItem[_key];
		Text text_number = item.FindChildByName<Text>("Image/Text_number");
		Text text_modelID = item.FindChildByName<Text>("Image/Text_modelID");
		if (string.IsNullOrEmpty(_value.NameCN) == false) text_modelID.text = _value.NameCN;
		if (string.IsNullOrEmpty(_value.ResumeId) && _value.ReleationIds.Count <= 0)
		{
			text_number.color = Color.gray;
			text_modelID.color = Color.gray;
		}
		else
		{
			text_number.color = Color.red;
			text_modelID.color = Color.red;
		}
	}

	/// <summary>
	/// Once the relation entry is gone the row turns gray again; the label text is left as it was.
	/// </summary>
	private void RemoveItemInfo(string _key)
	{
		Debug.Log("删除了模型关联信息:" + _key);
		if (dicItem.ContainsKey(_key) == false) return;
		Transform item = dicItem[_key];
		item.FindChildByName<Text>("Image/Text_number").color = Color.gray;
		item.FindChildByName<Text>("Image/Text_modelID").color = Color.gray;
	}

	#region private

	private AnatomyViewModel               anatomyViewModel;
	private ModelToolViewModel             modelToolViewModel;
	/// <summary>
	/// Every row created so far, duplicates included, kept so that Clear can destroy them all.
	/// </summary>
	private List<GameObject>               itemList = new List<GameObject>();
	private GameObject                     infoItemObject;
	private GameObject                     hotpointItemObject;
	private IMessenger                     messenger;
	/// <summary>
	/// Maps a model ID to its row transform; the first row for each ID is the one kept.
	/// </summary>
	private Dictionary<string, Transform>  dicItem = new Dictionary<string, Transform>();
	private Toggle                         toggle_infoEditor; //信息编辑
	private Toggle                         toggle_hotpointEditor;
	private Transform                      modelListPanel;
	private Transform                      hotpointListPanel;
	private ModelToolEditorMgr             modelToolEditorMgr;
	private string                         infoId;

	#endregion
}
