/*
 * Serializable exam data: ExaminationData wraps a list of ExaminationInfo records, each with an
 * ID, question text, answer strings and right-option integers.
 */
using System;
using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 考试信息数据
    /// </summary>
    [Serializable]
    public class ExaminationInfo
    {
        public string ID;
        public string Question;
        public List<string> Answer;
        public List<int> RightOption;
    }

    [Serializable]
    public class ExaminationData
    {
        public List<ExaminationInfo> ExaminationInfoList = new List<ExaminationInfo>();
    }
}
