/*
 * Shows and edits the annotation data for the selected anatomy model: one resume entry, a list of
 * related extension entries, and a hotpoint style and type. InitView finds the child widgets by
 * name, wires their listeners and binds to the view model. After that, each
 * "CurrentSelectModelRealtaionInfo" change runs UpdatePanel, which rebuilds the panel and writes a
 * merged record back for every selected model view. Listeners on ModelExtensionInfos clear or drop
 * references when an entry is removed or its type changes to or from "WORD". The hotpoint
 * listeners read currentObjectModelRealtaionInfo, which only UpdatePanel sets from a non-null
 * record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SELBETO;
using SELBETO.Anatomy;


[SELBETO.CustomUIClass("ModelInfoEditorModelInspector", typeof(ModelInfoEditorModelInspector))]
public class ModelInfoEditorModelInspector : AnatomyModelToolUIBase
{
  private Text modelIDText;
  private AnatomyViewModel AnatomyViewModel;
  private ModelToolViewModel modelToolViewModel;
  private GameObject modelResumInfoPanel;               //构造信息实体面板
  private GameObject modelReleationInfoPanel;           //构造信息关联面板实体界面
  private Text resume_Text_nameCN;
  private Text resume_Text_nameEN;
  private Text resume_Text_type;
  private Text resume_Text_content;
  private Button button_resume_delete;
  private Button button_resume_editor;

  private Button Button_addResumInfo;
  private Button Button_addReleationInfo;

  /// <summary>
  /// Record last shown by UpdatePanel. It is not reset when the selection becomes null, so the
  /// hotpoint listeners keep targeting the previous id.
  /// </summary>
  private ModelRealtaionInfo currentObjectModelRealtaionInfo;

  
  
  /// <summary>
  /// Holds clones of modelReleationInfoPanel, one per relation id. The template itself is never
  /// added, so destroying the list leaves the template intact.
  /// </summary>
  private List<GameObject> modelReleationInfoPanelList = new List<GameObject>();  //界面上的模型关联信息组成的表

  
  private Transform hotStylePanel;
  private Dropdown hotStyleDropDown;
  private Image styleIcon;

  private Transform hotTypePanel;
  private Toggle tg_mark;
  private Toggle tg_hotpoint;

  
  /// <summary>
  /// ShowView reads this to decide which list panel to reopen. The resume edit and add buttons set
  /// it to RESUME.
  /// </summary>
  private enum InfoTypEnum
  {
    NONE,
    RESUME,
    EXTENSION
  }

  private InfoTypEnum infoType;
  private string infoId;

  /// <summary>
  /// The view models are fetched here so they exist before InitView binds to them and registers
  /// listeners.
  /// </summary>
  public ModelInfoEditorModelInspector()
  {
    AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
    modelToolViewModel = ViewModelBinder.Get<ModelToolViewModel>();
  }

  public override void InitView()
  {
    base.InitView();
    
    // Slash paths address nested children, so these names, including the Chinese ones, must match
    // the prefab hierarchy exactly.
    modelIDText = UIObject.transform.FindChildByName<Text>("Text_modelID");
    modelResumInfoPanel = UIObject.transform.FindChildByName("ModelResumInfoPanel").gameObject;
    modelReleationInfoPanel = UIObject.transform.FindChildByName("ModelReleationInfoPanel").gameObject;
    resume_Text_nameCN = UIObject.transform.FindChildByName<Text>("ModelResumInfoPanel/Text_中文名称");
    resume_Text_nameEN = UIObject.transform.FindChildByName<Text>("ModelResumInfoPanel/Text_英文名称");
    resume_Text_type = UIObject.transform.FindChildByName<Text>("ModelResumInfoPanel/Text_内容类型");
    resume_Text_content = UIObject.transform.FindChildByName<Text>("ModelResumInfoPanel/Text_内容详情");
    button_resume_delete = UIObject.transform.FindChildByName<Button>("ModelResumInfoPanel/Image/Button_delete");
    button_resume_editor = UIObject.transform.FindChildByName<Button>("ModelResumInfoPanel/Image/Button_editor");

    Button_addResumInfo = UIObject.transform.FindChildByName<Button>("Button_addResumInfo");
    Button_addReleationInfo = UIObject.transform.FindChildByName<Button>("Button_addReleationInfo");

    Button_addReleationInfo.gameObject.SetActive(false);

    hotStylePanel = UIObject.transform.FindChildByName("HotPointStylePanel");
    hotStyleDropDown = hotStylePanel.FindChildByName<Dropdown>("Dropdown");
    styleIcon = hotStylePanel.FindChildByName<Image>("StyleIcon");

    // The dropdown index o is stored as a string in Style and also picks the color and the sprite.
    // For example, index 2 stores "2", uses MColorCache.GetColor(2) and loads "HotpointStyle/h_2".
    // Nothing is written unless dicHotpointInfo already has an entry for the current id.
    hotStyleDropDown.onValueChanged.AddListener((o) =>
    {
      if (modelToolViewModel.dicHotpointInfo.ContainsKey(currentObjectModelRealtaionInfo.Id))
      {
        modelToolViewModel.dicHotpointInfo[currentObjectModelRealtaionInfo.Id].Style = o.ToString();
        var hotView = modelToolViewModel.GetHotModelView(currentObjectModelRealtaionInfo.Id) as HotpointModelView;
        if (hotView != null)
        {
          hotView.SetColor(modelToolViewModel.MColorCache.GetColor(o));
        }

        var sp = Resources.Load<Sprite>("HotpointStyle/h_" + o.ToString());
        if (sp != null)
        {
          styleIcon.sprite = sp;
        }
      }
    });

    hotTypePanel = UIObject.transform.FindChildByName("HotPointType");
    tg_mark = hotTypePanel.FindChildByName<Toggle>("Toggle_标识");
    tg_hotpoint = hotTypePanel.FindChildByName<Toggle>("Toggle_热点");

    // Only turning a toggle on writes anything: "MK" for mark, "HT" for hotpoint. UpdatePanel
    // reads an empty Type the same as "MK".
    tg_mark.onValueChanged.AddListener((o) =>
    {
      if (o)
      {
        if (modelToolViewModel.dicHotpointInfo.ContainsKey(currentObjectModelRealtaionInfo.Id))
        {
          modelToolViewModel.dicHotpointInfo[currentObjectModelRealtaionInfo.Id].Type = "MK";
        }
      }
    });

    tg_hotpoint.onValueChanged.AddListener((o) =>
    {
      if (o)
      {
        if (modelToolViewModel.dicHotpointInfo.ContainsKey(currentObjectModelRealtaionInfo.Id))
        {
          modelToolViewModel.dicHotpointInfo[currentObjectModelRealtaionInfo.Id].Type = "HT";
        }
      }
    });

    button_resume_delete.onClick.AddListener(() =>
    {
      DeleteResumInfo();
    });
    // Editing and adding both open the resume list and record RESUME, so ShowView reopens that
    // list after the panel is hidden.
    button_resume_editor.onClick.AddListener(() =>
    {
      //显示构造信息编辑界面
      ManagerCenter.Dispatch(0, "UI_SHOW", "ModelResumeInfoListPanel");
      infoType = InfoTypEnum.RESUME;
    });

    Button_addResumInfo.onClick.AddListener(() =>
    {
      ManagerCenter.Dispatch(0, "UI_SHOW", "ModelResumeInfoListPanel");
      infoType = InfoTypEnum.RESUME;
    });

    // ChangeEditorType shows or hides the hotpoint panels. Dispose unbinds it.
    modelToolViewModel.Bind<int>("InfoEditorType", ChangeEditorType);

    modelToolViewModel.Bind<ModelRealtaionInfo>("CurrentSelectModelRealtaionInfo", UpdatePanel);//更新界面信息面板

    // Handles removal of an extension entry. The records are copied into _dic first, so the loop
    // can remove keys from ModelRealtaionInfoDictionary without enumerating the collection it
    // changes. A record whose ResumeId matched the removed entry loses it, and if it also has no
    // relation ids it is removed entirely.
    modelToolViewModel.ModelExtensionInfos.OnRemove += (_info) =>
    {
      //遍历所有的模型关联信息的构造信息ID，如果被删除了，则置为空
      Dictionary<string, ModelRealtaionInfo> _dic = new Dictionary<string, ModelRealtaionInfo>();
      foreach (var item in modelToolViewModel.ModelRealtaionInfoDictionary)
      {
        _dic.Add(item.Key, item.Value);
      }
      foreach (var info in _dic)
      {
        if (string.Equals(info.Value.ResumeId, _info.Id))
        {
          info.Value.ResumeId = string.Empty;
          if (info.Value.ReleationIds == null || info.Value.ReleationIds.Count <= 0)
          {
            modelToolViewModel.ModelRealtaionInfoDictionary.Remove(info.Key);
          }
        }
      }

      // Hides the resume panel only if it is currently showing the entry that was just removed.
      if (currentObjectModelRealtaionInfo != null && string.Equals(currentObjectModelRealtaionInfo.ResumeId, _info.Id))
      {
        modelResumInfoPanel.SetActive(false);
      }
    };

    // Handles a type change on an extension entry. A change into "WORD" strips that id from every
    // record's ReleationIds in place. A change away from "WORD" detaches it as a resume: each
    // record that uses it as ResumeId is either replaced by a nameless record without a resume, or
    // removed if it has no relation ids.
    modelToolViewModel.ModelExtensionInfos.OnUpdate += (_oldInfo, _newInfo) =>
    {
      //1.1被修改了类型
      if (_oldInfo.Type != "WORD" && _newInfo.Type == "WORD")
      {
        //遍历所有的模型关联信息的关联信息ID，如果被删除了，则置为空
        foreach (var item in modelToolViewModel.ModelRealtaionInfoDictionary)
        {
          if (item.Value.ReleationIds.Contains(_newInfo.Id))
          {
            item.Value.ReleationIds.Remove(_newInfo.Id);
          }
        }
      }
      //1.2从文字类型变换为其他类型
      if (_oldInfo.Type == "WORD" && _newInfo.Type != "WORD")
      {
        Debug.Log("更新了信息==================");
        //遍历所有的模型关联信息的关联信息ID，如果被删除了，则置为空
        List<ModelRealtaionInfo> _list = new List<ModelRealtaionInfo>();
        foreach (var item in modelToolViewModel.ModelRealtaionInfoDictionary)
        {
          _list.Add(item.Value);
        }
        foreach (var info in _list)
        {
          if (string.Equals(info.ResumeId, _newInfo.Id))
          {
            // The replacement keeps the same ReleationIds list instance rather than a copy.
            var _newModelRealtaionInfo = new ModelRealtaionInfo()
            {
              Id = info.Id,
              NameCN = string.Empty,
              NameEN = string.Empty,
              ResumeId = string.Empty,
              ReleationIds = info.ReleationIds
            };
            if (_newModelRealtaionInfo.ReleationIds.Count > 0)
            {
              //替换
              modelToolViewModel.ModelRealtaionInfoDictionary[info.Id] = _newModelRealtaionInfo;

            }
            else
            {
              if (modelToolViewModel.ModelRealtaionInfoDictionary.Contains(info.Id))
              {
                modelToolViewModel.ModelRealtaionInfoDictionary.Remove(info.Id);
              }
            }
          }
        }
      }
    };
  }




  /// <summary>
  /// Restores the list panels from infoType. NONE hides both lists, and RESUME or EXTENSION shows
  /// its own list and hides the other.
  /// </summary>
  public override void ShowView(Action _action = null)
  {
    base.ShowView(_action);
    switch (infoType)
    {
        case InfoTypEnum.NONE:
            ManagerCenter.Dispatch(0, "UI_HIDE", "ModelResumeInfoListPanel");
            ManagerCenter.Dispatch(0, "UI_HIDE", "ModelReleationInfoListPanel");
            break;
        case InfoTypEnum.RESUME:
            ManagerCenter.Dispatch(0, "UI_SHOW", "ModelResumeInfoListPanel");
            ManagerCenter.Dispatch(0, "UI_HIDE", "ModelReleationInfoListPanel");
            break;
        case InfoTypEnum.EXTENSION:
            ManagerCenter.Dispatch(0, "UI_SHOW", "ModelReleationInfoListPanel");
            ManagerCenter.Dispatch(0, "UI_HIDE", "ModelResumeInfoListPanel");
            break;

    }
  }


  

  /// <summary>
  /// infoType is left unchanged, so the next ShowView reopens whichever list was open before.
  /// </summary>
  public override void HideView(Action _action = null)
  {
    base.HideView(_action);
    ManagerCenter.Dispatch(0, "UI_HIDE", "ModelResumeInfoListPanel");
    ManagerCenter.Dispatch(0, "UI_HIDE", "ModelReleationInfoListPanel");
  } 

  /// <summary>
  /// 设置物体ID
  /// </summary>
  /// <param name="_new"></param>
  private void SetModelID(GameObject _old, GameObject _new)
  {
    // A null object clears the label; otherwise it shows the GameObject's name.
    if (_new == null)
    {
      modelIDText.text = string.Empty;
      return;
    }
    modelIDText.text = _new.name;
  }

 
//：删除构造信息
  private void DeleteResumInfo()
  {
    //修改ModelToolViewMolde
    foreach (var item in AnatomyViewModel.CurrentSelectedModelViews.Value)
    {
      // Selected models without a record are skipped. Each matching record is replaced by a copy
      // with an empty ResumeId, keeping its names and the same ReleationIds list.
      // currentObjectModelRealtaionInfo itself is not changed here.
      if (modelToolViewModel.ModelRealtaionInfoDictionary.ContainsKey(item.ID))
      {
        var _newModelRealtaionInfo = new ModelRealtaionInfo()
        {
          Id = item.ID,
          NameCN = modelToolViewModel.ModelRealtaionInfoDictionary[item.ID].NameCN,
          NameEN = modelToolViewModel.ModelRealtaionInfoDictionary[item.ID].NameEN,
          ResumeId = string.Empty,
          ReleationIds = modelToolViewModel.ModelRealtaionInfoDictionary[item.ID].ReleationIds
        };
        modelToolViewModel.ModelRealtaionInfoDictionary[item.ID] = _newModelRealtaionInfo;
      }
    }

    modelResumInfoPanel.SetActive(false);
  }





  /// <summary>
  /// 删除关联信息，并刷新数据
  /// </summary>
  /// <param name="_id"></param>
  private void DeleteReleationInfo(string _id)
  {
    //修改ModelToolViewMolde
    foreach (var item in AnatomyViewModel.CurrentSelectedModelViews.Value)
    {
      // The id is removed in place from the model's list, and then a copy holding that list is
      // assigned back. Because UpdatePanel gives each selected model its own list, the removal
      // affects only that model.
      var _modelRealtaionInfo = modelToolViewModel.ModelRealtaionInfoDictionary[item.ID];
      if (_modelRealtaionInfo.ReleationIds.Contains(_id))
      {
        _modelRealtaionInfo.ReleationIds.Remove(_id);
        var _newModelRealtaionInfo = new ModelRealtaionInfo()
        {
          Id = _modelRealtaionInfo.Id,
          NameCN = _modelRealtaionInfo.NameCN,
          NameEN = _modelRealtaionInfo.NameEN,
          ResumeId = _modelRealtaionInfo.ResumeId,
          ReleationIds = _modelRealtaionInfo.ReleationIds
        };
        modelToolViewModel.ModelRealtaionInfoDictionary[item.ID] = _newModelRealtaionInfo;
      }
    }
  }

 

  /// <summary> 销毁面板信息
  /// 
  /// </summary>
  public override void Dispose()
  {
    // Destroys the relation clones as well, since they were instantiated outside the base UI
    // object's own handling.
    base.Dispose();
    foreach (var item in modelReleationInfoPanelList)
    {
      GameObject.Destroy(item);
    }
    modelReleationInfoPanelList.Clear();
    modelToolViewModel.UnBind<int>("InfoEditorType", ChangeEditorType);

  }


  /// <summary>
  /// Linear search over ModelExtensionInfos. It returns the first entry with a matching Id, or null
  /// when none matches.
  /// </summary>
  private ModelExtensionInfo GetModelExtensionInfoByID(string _id)
  {
    foreach (var item in modelToolViewModel.ModelExtensionInfos.Value)
    {
      if (string.Equals(item.Id, _id))
      {
        return item;
      }
    }
    return null;
  }


  /// <summary>
  /// 更新面板信息
  /// </summary>
  private void UpdatePanel(ModelRealtaionInfo _old, ModelRealtaionInfo _new)
  {
    Debug.Log("=============更新面板=============");
    // With no selection, the panel shows placeholder text, hides the resume panel and the add
    // button, and destroys the clones. The previous current record is kept.
    if (_new == null)
    {
      modelIDText.text = "当前选择为空";
      modelResumInfoPanel.SetActive(false);
      //销毁面板
      foreach (var item in modelReleationInfoPanelList)
      {
        GameObject.Destroy(item);
      }
      modelReleationInfoPanelList.Clear();
      Button_addResumInfo.gameObject.SetActive(false);
      return;
    }
    Button_addResumInfo.gameObject.SetActive(true);

    currentObjectModelRealtaionInfo = _new;
    modelIDText.text = currentObjectModelRealtaionInfo.Id;
    // The resume panel appears only for a non-empty ResumeId. If that id is missing from
    // ModelExtensionInfos, the panel stays visible with its old text, and the method returns
    // before rebuilding the relation clones, writing back records or touching the hotpoint
    // controls.
    if (!string.IsNullOrEmpty(currentObjectModelRealtaionInfo.ResumeId))
    {
      modelResumInfoPanel.SetActive(true);
      var _modelExtensionInfo = GetModelExtensionInfoByID(currentObjectModelRealtaionInfo.ResumeId);
      if (_modelExtensionInfo == null)
      {
        return;
      }
      resume_Text_nameCN.text = _modelExtensionInfo.NameCN;
      resume_Text_nameEN.text = _modelExtensionInfo.NameEN;
      resume_Text_type.text = _modelExtensionInfo.Type;
      resume_Text_content.text = _modelExtensionInfo.Content;
    }
    else
    {
      modelResumInfoPanel.SetActive(false);
    }

    //删除原来的实体
    foreach (var item in modelReleationInfoPanelList)
    {
      GameObject.Destroy(item);
    }
    modelReleationInfoPanelList.Clear();

    // Each clone is placed under the template's parent with reset scale and position. If its id
    // has no matching entry, the clone keeps the template's text.
    foreach (var _id in currentObjectModelRealtaionInfo.ReleationIds)
    {
      var _panel = GameObject.Instantiate(modelReleationInfoPanel);
      _panel.transform.parent = modelReleationInfoPanel.transform.parent;
      _panel.transform.localScale = Vector3.one;
      _panel.transform.localPosition = Vector3.zero;

      //设置面板信息

      var _modelExtensionInfo = GetModelExtensionInfoByID(_id);
      if (_modelExtensionInfo != null)
      {
        _panel.transform.FindChildByName<Text>("Text_中文名称").text = _modelExtensionInfo.NameCN;
        _panel.transform.FindChildByName<Text>("Text_英文名称").text = _modelExtensionInfo.NameEN;
        _panel.transform.FindChildByName<Text>("Text_内容类型").text = _modelExtensionInfo.Type;
        _panel.transform.FindChildByName<Text>("Text_内容详情").text = _modelExtensionInfo.Content;
      }
      

      //添加删除按钮
      _panel.transform.FindChildByName<Button>("Button_delete").onClick.AddListener(() =>
      {
        DeleteReleationInfo(_id);
        GameObject.Destroy(_panel);
        modelReleationInfoPanelList.Remove(_panel);//需要将这个面板移除出表

        if (currentObjectModelRealtaionInfo.ReleationIds.Contains(_id))
        {
          currentObjectModelRealtaionInfo.ReleationIds.Remove(_id);
        }
      });

      _panel.SetActive(true);
      modelReleationInfoPanelList.Add(_panel);
    }

    //我们可能选中多个模型
    foreach (var item in AnatomyViewModel.CurrentSelectedModelViews.Value)
    {
      var _releationIds = new List<string>();
      if (modelToolViewModel.ModelRealtaionInfoDictionary.Contains(item.ID))
      {
        foreach (var _releationId in modelToolViewModel.ModelRealtaionInfoDictionary[item.ID].ReleationIds)
        {
          _releationIds.Add(_releationId);
        }
        foreach (var _id in _new.ReleationIds)
        {
          if (!_releationIds.Contains(_id))
          {
            _releationIds.Add(_id);
          }
        }
      }
      var _newModelRealtaionInfo = new ModelRealtaionInfo()
      {
        Id = item.ID,
        NameCN = _new.NameCN,
        NameEN = _new.NameEN,
        ResumeId = _new.ResumeId,
        ReleationIds = _releationIds
      };
      //向任何一个添加模型，都是刷新这个数据
      modelToolViewModel.ModelRealtaionInfoDictionary[item.ID] = _newModelRealtaionInfo;
      Debug.Log("添加一条信息：" + item.ID + "," + modelToolViewModel.ModelRealtaionInfoDictionary[item.ID].ResumeId);
    }

    //热点部分处理

    if (modelToolViewModel.dicHotpointInfo.ContainsKey(currentObjectModelRealtaionInfo.Id))
    {
      var info = modelToolViewModel.dicHotpointInfo[currentObjectModelRealtaionInfo.Id];
      var style = info.Style;
      if (!string.IsNullOrEmpty(style))
      {
        int n = style == null ? 0 : int.Parse(style);
        hotStyleDropDown.value = n;
      }

      var type = info.Type;
      if (string.IsNullOrEmpty(type) || type == "MK")
      {
        tg_mark.isOn = true;
      }
      else
      {
        tg_hotpoint.isOn = true;
      }
    }
    else
    {
      // No hotpoint entry exists for this id, so the dropdown listener writes nothing when this
      // value triggers it.
      hotStyleDropDown.value = -1;
    }
  }



  /// <summary> 切换编辑类型,则应该对应的编辑面板
  /// 
  /// </summary>
  /// <param name="_old"></param>
  /// <param name="_new"></param>
  private void ChangeEditorType(int _old, int _new)
  {
    // Changes are ignored while nothing is clicked. Value 0 hides both hotpoint panels, 1 shows
    // them, and any other value leaves them as they are.
    if (AnatomyViewModel.currentClickObject.Value == null)
    {
      return;
    }

    switch (_new)
    {
        case 0:
            hotStylePanel.gameObject.SetActive(false);
            hotTypePanel.gameObject.SetActive(false);

            break;
        case 1:
            hotStylePanel.gameObject.SetActive(true);
            hotTypePanel.gameObject.SetActive(true);

            break;
    }
  }

}
