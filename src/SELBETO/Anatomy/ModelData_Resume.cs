/*
 * A record ties a model Id to Chinese and English names, an audio path and a descriptive text,
 * with a collection that indexes these records by Id.
 */
using System;
using UnityEngine;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// ModelInfomation ID关联解剖信息
    /// </summary>
    [Serializable]
    public class ModelInfomation
    {
        public string Id;
        public string NameCN;
        public string NameEN;
        public string AudioPath;
        public string Resume;
    }

    [Serializable]
    public class ModelInfomationCollection : DataInfoBase<ModelInfomation>
    {
        public override void Init()
        {
            this.dicInfo.Clear();
            foreach (var info in InfoList)
            {
                if (!dicInfo.ContainsKey(info.Id))
                    dicInfo.Add(info.Id, info);
            }
        }

        /// <summary>
        /// Scans InfoList rather than dicInfo, so it works before Init and returns the first record
        /// with a matching Id, or null. string.Equals treats two nulls as equal, so a null _id
        /// matches a record whose Id is null.
        /// </summary>
        public ModelInfomation GetInfo(string _id)
        {
            for (int i = 0; i < InfoList.Count; i++)
            {
                if (string.Equals(InfoList[i].Id ,_id))
                {
                    return InfoList[i];
                }
            }
            return null;
        }
    }
}
