using System.Collections.Generic;
using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 模型信息库列表面板基类：列出信息库（ModelExtensionInfos）中的条目，可选中、编辑、删除、新增
/// </summary>
public abstract class ModelInfoListPanelBase : AnatomyModelToolUIBase
{
    protected const string WORD = "WORD";

    protected ModelToolViewModel modelToolViewModel;

    private GameObject itemTemplate;
    private readonly List<GameObject> itemList = new List<GameObject>();

    protected ModelInfoListPanelBase()
    {
        UIDisType.mUIViewType = SELBETO.UI.UIViewType.Normal;
        modelToolViewModel = ViewModelBinder.Get<ModelToolViewModel>();
    }

    public override void InitView()
    {
        base.InitView();

        // The "Item" row is a template; Refresh clones it into the same content parent.
        itemTemplate = UIObject.transform.FindChildByName("ListPanel/Viewport/Content/Item").gameObject;
        itemTemplate.SetActive(false);

        UIObject.transform.FindChildByName<Button>("Button_add").onClick.AddListener(AddInfo);
        UIObject.transform.FindChildByName<Button>("Button_close").onClick.AddListener(() => { HideSelf(); });

        modelToolViewModel.ModelExtensionInfos.OnAdd += OnInfoAdd;
        modelToolViewModel.ModelExtensionInfos.OnRemove += OnInfoRemove;
        modelToolViewModel.ModelExtensionInfos.OnUpdate += OnInfoUpdate;
        modelToolViewModel.ModelExtensionInfos.OnValueChanged += OnInfosChanged;
        SyncListInfos();
    }

    public override void ShowView(System.Action _action = null)
    {
        base.ShowView(_action);
        Refresh();
    }

    public override void HideView(System.Action _action = null)
    {
        base.HideView(_action);
        ClearItems();
    }

    public override void Dispose()
    {
        modelToolViewModel.ModelExtensionInfos.OnAdd -= OnInfoAdd;
        modelToolViewModel.ModelExtensionInfos.OnRemove -= OnInfoRemove;
        modelToolViewModel.ModelExtensionInfos.OnUpdate -= OnInfoUpdate;
        modelToolViewModel.ModelExtensionInfos.OnValueChanged -= OnInfosChanged;
        ClearItems();
        base.Dispose();
    }

    /// <summary>
    /// Whether this panel lists the entry.
    /// </summary>
    protected abstract bool IsListed(ModelExtensionInfo _info);

    /// <summary>
    /// Links the entry to the selected part.
    /// </summary>
    protected abstract void Pick(ModelExtensionInfo _info, ModelRealtaionInfo _current);

    /// <summary>
    /// Type of an entry made with the add button.
    /// </summary>
    protected abstract string NewInfoType { get; }

    /// <summary>
    /// Rebuilds the rows from the library, in library order.
    /// </summary>
    private void Refresh()
    {
        ClearItems();
        if (UIObject == null || !UIObject.activeSelf)
        {
            return;
        }
        foreach (ModelExtensionInfo _info in modelToolViewModel.ModelExtensionInfos)
        {
            if (_info != null && IsListed(_info))
            {
                CreateItem(_info);
            }
        }
    }

    private void CreateItem(ModelExtensionInfo _info)
    {
        GameObject _item = Object.Instantiate(itemTemplate);
        _item.name = _info.Id;
        _item.transform.SetParent(itemTemplate.transform.parent);
        _item.transform.localScale = Vector3.one;

        _item.transform.FindChildByName<Text>("Text_中文名称").text = _info.NameCN;
        _item.transform.FindChildByName<Text>("Text_英文名称").text = _info.NameEN;
        _item.transform.FindChildByName<Text>("Text_内容类型").text = _info.Type;
        _item.transform.FindChildByName<Text>("Text_内容详情").text = _info.Content;

        _item.transform.FindChildByName<Button>("Button_select").onClick.AddListener(() =>
        {
            ModelRealtaionInfo _current = modelToolViewModel.CurrentSelectModelRealtaionInfo.Value;
            if (_current == null)
            {
                Debug.LogWarning("当前没有选中模型");
                return;
            }
            Pick(_info, _current);
        });
        _item.transform.FindChildByName<Button>("Button_editor").onClick.AddListener(() => { EditInfo(_info); });
        // Removing raises OnRemove, where the inspector unlinks the entry from every part.
        _item.transform.FindChildByName<Button>("Button_delete").onClick.AddListener(() =>
        {
            modelToolViewModel.ModelExtensionInfos.Remove(_info);
        });

        _item.SetActive(true);
        itemList.Add(_item);
    }

    private void ClearItems()
    {
        foreach (GameObject _item in itemList)
        {
            Object.Destroy(_item);
        }
        itemList.Clear();
    }

    /// <summary>
    /// Adds an empty entry to the library and opens it in the editor window.
    /// </summary>
    private void AddInfo()
    {
        ModelExtensionInfo _info = new ModelExtensionInfo()
        {
            Id = NewInfoId(),
            NameCN = string.Empty,
            NameEN = string.Empty,
            Type = NewInfoType,
            Content = string.Empty
        };
        modelToolViewModel.ModelExtensionInfos.Add(_info);
        EditInfo(_info);
    }

    /// <summary>
    /// The editor window reads ModelEditorInfo when it opens and replaces the entry on confirm.
    /// </summary>
    private void EditInfo(ModelExtensionInfo _info)
    {
        modelToolViewModel.ModelEditorInfo.Value = _info;
        ManagerCenter.Dispatch(0, "UI_SHOW", "ModelToolInfoEditorWindow");
    }

    /// <summary>
    /// "info_<n>" with the smallest n above the entry count that no entry uses.
    /// </summary>
    private string NewInfoId()
    {
        int _n = modelToolViewModel.ModelExtensionInfos.Count + 1;
        while (true)
        {
            string _id = "info_" + _n;
            bool _used = false;
            foreach (ModelExtensionInfo _info in modelToolViewModel.ModelExtensionInfos)
            {
                if (_info != null && _info.Id == _id)
                {
                    _used = true;
                    break;
                }
            }
            if (!_used)
            {
                return _id;
            }
            _n++;
        }
    }

    /// <summary>
    /// The top bar saves the entries of ModelListInfos, so it follows the library.
    /// </summary>
    private void SyncListInfos()
    {
        List<ModelExtensionInfo> _list = new List<ModelExtensionInfo>();
        foreach (ModelExtensionInfo _info in modelToolViewModel.ModelExtensionInfos)
        {
            _list.Add(_info);
        }
        modelToolViewModel.ModelListInfos.Value = _list;
    }

    private void OnInfoAdd(ModelExtensionInfo _info)
    {
        SyncListInfos();
        Refresh();
    }

    private void OnInfoRemove(ModelExtensionInfo _info)
    {
        SyncListInfos();
        Refresh();
    }

    private void OnInfoUpdate(ModelExtensionInfo _old, ModelExtensionInfo _new)
    {
        SyncListInfos();
        Refresh();
    }

    private void OnInfosChanged(List<ModelExtensionInfo> _old, List<ModelExtensionInfo> _new)
    {
        SyncListInfos();
        Refresh();
    }
}
