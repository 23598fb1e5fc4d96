using System.Collections.Generic;
using SELBETO;
using SELBETO.Anatomy;

/// <summary>
/// 关联信息列表面板：列出非文字类信息，选中一条加入当前模型的关联信息
/// </summary>
[CustomUIClass("ModelReleationInfoListPanel", typeof(ModelReleationInfoListPanel))]
public class ModelReleationInfoListPanel : ModelInfoListPanelBase
{
    /// <summary>
    /// Relation entries are the non-WORD ones; the inspector drops an entry from the relations when
    /// it becomes WORD.
    /// </summary>
    protected override bool IsListed(ModelExtensionInfo _info)
    {
        return _info.Type != WORD;
    }

    /// <summary>
    /// The first type of ModelExtensionTypeEnum that is not WORD.
    /// </summary>
    protected override string NewInfoType
    {
        get
        {
            foreach (string _name in System.Enum.GetNames(typeof(ModelExtensionTypeEnum)))
            {
                if (_name != WORD)
                {
                    return _name;
                }
            }
            return WORD;
        }
    }

    /// <summary>
    /// Adds the entry once to the part's relations, through a new selection object that the
    /// inspector writes to every selected part.
    /// </summary>
    protected override void Pick(ModelExtensionInfo _info, ModelRealtaionInfo _current)
    {
        List<string> _ids = _current.ReleationIds != null ? new List<string>(_current.ReleationIds) : new List<string>();
        if (_ids.Contains(_info.Id))
        {
            return;
        }
        _ids.Add(_info.Id);
        modelToolViewModel.CurrentSelectModelRealtaionInfo.Value = new ModelRealtaionInfo()
        {
            Id = _current.Id,
            NameCN = _current.NameCN,
            NameEN = _current.NameEN,
            ResumeId = _current.ResumeId,
            ReleationIds = _ids
        };
    }
}
