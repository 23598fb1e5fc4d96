/*
 * Serializable records for the menu data: TreeMenuData nests through Child to form the menu tree,
 * and MarkStyleData pairs an Id with two icon names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO.Anatomy
{
    [System.Serializable]
    public class TreeMenuData
    {
        public string Id;
        public string Name;
        public string Content;
        public string Type;
        public string Value;
        public List<TreeMenuData> Child;
    }

    [System.Serializable]
    public class TreeMenuDataList : DataInfoBase<TreeMenuData>
    {
    }

    [System.Serializable]
    public class MarkStyleData
    {
        public string Id;
        public string configIconName;
        public string markIconName;
    }

    [System.Serializable]
    public class MarkStyleDataList : DataInfoBase<MarkStyleData>
    {
        /// <summary>
        /// Rebuilds dicInfo from InfoList; for duplicate Ids the first entry wins and later ones
        /// are skipped.
        /// </summary>
        public override void Init()
        {
            dicInfo.Clear();
            foreach (var item in InfoList)
            {
                if (!dicInfo.ContainsKey(item.Id))
                {
                    dicInfo.Add(item.Id, item);
                }
            }
        }

        /// <summary>
        /// Returns null for an id not in dicInfo, so Init has to have run for any lookup to
        /// succeed.
        /// </summary>
        public MarkStyleData GetInfo(string id)
        {
            if (dicInfo.ContainsKey(id))
            {
                return dicInfo[id];
            }
            return null;
        }
    }
}
