/*
 * Serializable records for a model's extension menu entries, hot points, related cases and
 * relation links. Each has a DataInfoBase collection whose Init rebuilds dicInfo from InfoList by
 * Id, keeping the first entry when Ids repeat. ModelExtensionInfo converts between
 * ModelExtensionTypeEnum names and numbers. ModelHotPointList searches the hot points nested
 * inside its groups, and ModelRealtaionInfoList maps a relation Id to its ResumeId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO.Anatomy
{
    /// <summary>
    ///三级菜单内容拓展模型信息
    /// </summary>
    [Serializable]
    public class ModelExtensionInfo
    {
        public string Id;
        public string NameCN;
        public string NameEN;
        public string Type;
        public string ThumbPath;
        public string videoPath;
        public string audioPath;
        public string Content;

        /// <summary>
        /// Enum.GetName returns the member name for _num, or null when no ModelExtensionTypeEnum
        /// member has that value.
        /// </summary>
        public static string GetTypeName(int _num)
        {
            return Enum.GetName(typeof(ModelExtensionTypeEnum), _num);
        }

        /// <summary>
        /// Enum.Parse here is case-sensitive and throws when Type is null or names no member, so
        /// Type must hold an exact member name or a numeric string.
        /// </summary>
        public int GetTypeIndex()
        {
           return (int)Enum.Parse(typeof(ModelExtensionTypeEnum), Type);
        }
    }
    [Serializable]
    public class ModelExtensionInfoList : DataInfoBase<ModelExtensionInfo>
    {
        public override void Init()
        {
            dicInfo.Clear();
            foreach (var info in InfoList)
            {
                if (!dicInfo.ContainsKey(info.Id))
                    dicInfo.Add(info.Id, info);
            }
        }

        /// <summary>
        /// Unlike ModelInfomationCollection.GetInfo, this reads dicInfo, so it depends on the
        /// dictionary that Init builds.
        /// </summary>
        public ModelExtensionInfo GetInfo(string id)
        {
            if (this.dicInfo.ContainsKey(id))
            {
                return this.dicInfo[id];
            }
            return null;
        }
    }
    [System.Serializable]
    public class HotPointInfo
    {
        public string Id;
        public string Position;
        public string Forward;
        public string Style;
        public string Type;
    }
    [System.Serializable]
    public class HotPointInfoList
    {
        public string Id;
        public string Type;
        [SerializeField]
        public List<HotPointInfo> HotPointInfos=new List<HotPointInfo>();
    }
    [System.Serializable]
    public class ModelHotPointList : DataInfoBase<HotPointInfoList>
    {
        public override void Init()
        {
            dicInfo.Clear();
            foreach (var info in InfoList)
            {
                if (!dicInfo.ContainsKey(info.Id))
                    dicInfo.Add(info.Id, info);
            }
        }
        /// <summary>
        /// Checks every hot point in every group for an exact, case-sensitive Type match. Hot
        /// points with a null Type are skipped, and a null or empty query gives false.
        /// </summary>
        public bool ContainsType(string _type)
        {
            Debug.Log(_type);
            if (string.IsNullOrEmpty(_type))
                return false;
            foreach (var item in InfoList)
            {
                foreach (var hpInfo in item.HotPointInfos)
                {
                    if(hpInfo.Type!=null && hpInfo.Type.Equals(_type))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the Type of the first hot point, in group order and then list order, whose Id
        /// equals _id. Points with a null Type are passed over, and null is returned for an empty
        /// query or when nothing matches.
        /// </summary>
        public string ContainsID(string _id)
        {
            Debug.Log(_id);
            if (string.IsNullOrEmpty(_id))
                return null;
            foreach (var item in InfoList)
            {
                foreach (var hpInfo in item.HotPointInfos)
                {
                    if (hpInfo.Type != null && hpInfo.Id.Equals(_id))
                    {
                        return hpInfo.Type;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public class RelevantCase
    {
        public string Id;
        public string Title;
        public string Resume;
    }
    public class RelevantCaseList : DataInfoBase<RelevantCase>
    {
        public override void Init()
        {
            this.dicInfo.Clear();
            foreach (var info in InfoList)
            {
                if (!dicInfo.ContainsKey(info.Id))
                    dicInfo.Add(info.Id,info);
            }
        }
    }
    [Serializable]
    public class ModelRealtaionInfo
    {
        public string Id;
        public string NameCN;
        public string NameEN;
        public string ResumeId;
        public List<string> ReleationIds=new List<string>();
    }
    [Serializable]
    public class ModelRealtaionInfoList : DataInfoBase<ModelRealtaionInfo>
    {
        public override void Init()
        {
            dicInfo.Clear();
            foreach (var info in InfoList)
            {
                if (!dicInfo.ContainsKey(info.Id))
                    dicInfo.Add(info.Id, info);
            }
        }
        /// <summary>
        /// Maps a relation Id to its ResumeId through dicInfo and gives null when the id is absent.
        /// GetIDByMenuInfo walks the other way, from ResumeId back to Id.
        /// </summary>
        public string GetResumeID(string id)
        {
            if (dicInfo.ContainsKey(id))
            {
                return dicInfo[id].ResumeId;
            }
            return null;
        }
    }
}
