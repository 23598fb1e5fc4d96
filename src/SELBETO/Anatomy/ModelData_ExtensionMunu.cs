/*
 * Serializable records for model catalogs (a name with a list of model names), a recursive id
 * tree, and model parts with an index, body position and adjoining models. The two collection
 * classes rebuild DataInfoBase's dicInfo from InfoList, keyed by catalog Name and by part Id. Init
 * must therefore run after InfoList is filled and before any keyed lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO.Anatomy
{
    [Serializable]
    public class ModelCatalog
    {
        public string Name;
        public List<string> Models;

        /// <summary>
        /// Models starts as an empty list, so names can be added to a new catalog without a null
        /// check.
        /// </summary>
        public ModelCatalog()
        {
            Models = new List<string>();
        }
    }

    [Serializable]
    public class ModelCatalogInfo : DataInfoBase<ModelCatalog>
    {
        public override void Init()
        {
            // Clearing first makes Init repeatable. When Names repeat, only the first catalog in
            // InfoList is indexed and later ones are skipped rather than throwing.
            dicInfo.Clear();
            foreach (var info in InfoList)
            {
                if (!dicInfo.ContainsKey(info.Name))
                    dicInfo.Add(info.Name, info);
            }
        }
    }

    [Serializable]
    public class ModelTreeStuctureInfo
    {
        public string Id;
        [SerializeField]
        public List<ModelTreeStuctureInfo> Children;

        /// <summary>
        /// Each node owns its Children list, so Add works on a fresh node and trees of any depth
        /// are built by nesting nodes.
        /// </summary>
        public ModelTreeStuctureInfo()
        {
            Children = new List<ModelTreeStuctureInfo>();
        }

        public void Add(ModelTreeStuctureInfo _info)
        {
            Children.Add(_info);
        }
    }

    [Serializable]
    public class ModelPart
    {
        public string Id;
        public string Index;
        public string BodyPosition;
        public string[] AdjoiningModles;
    }
    [Serializable]
    public class ModelPartCollection : DataInfoBase<ModelPart>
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
    }
}
