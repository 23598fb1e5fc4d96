/*
 * Serializable Id/Name records and their list, loaded by AnatomyExamineScene as the
 * "table_AssetList" table.
 */
using SELBETO.Anatomy;
using System.Collections.Generic;

[System.Serializable]
public class ExamineResInfo
{
    public string Id;
    public string Name;
}

[System.Serializable]
public class ExamineResInfoList : DataInfoBase<ExamineResInfo>
{
    public List<ExamineResInfo> examineResInfos = new List<ExamineResInfo>();
}
