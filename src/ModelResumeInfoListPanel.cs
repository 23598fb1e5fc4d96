using SELBETO;
using SELBETO.Anatomy;

/// <summary>
/// 构造信息列表面板：列出文字类信息，选中一条作为当前模型的构造信息
/// </summary>
[CustomUIClass("ModelResumeInfoListPanel", typeof(ModelResumeInfoListPanel))]
public class ModelResumeInfoListPanel : ModelInfoListPanelBase
{
    /// <summary>
    /// A part's structural entry is a WORD entry; the inspector clears it when the type changes.
    /// </summary>
    protected override bool IsListed(ModelExtensionInfo _info)
    {
        return _info.Type == WORD;
    }

    protected override string NewInfoType
    {
        get { return WORD; }
    }

    /// <summary>
    /// A new selection object carries the entry's names and id; the inspector writes it to every
    /// selected part.
    /// </summary>
    protected override void Pick(ModelExtensionInfo _info, ModelRealtaionInfo _current)
    {
        modelToolViewModel.CurrentSelectModelRealtaionInfo.Value = new ModelRealtaionInfo()
        {
            Id = _current.Id,
            NameCN = _info.NameCN,
            NameEN = _info.NameEN,
            ResumeId = _info.Id,
            ReleationIds = _current.ReleationIds
        };
    }
}
