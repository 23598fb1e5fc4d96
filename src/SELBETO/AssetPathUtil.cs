/*
 * Serializable records pair a short asset path with a full one, and a ScriptableObject stores them
 * in a list. Lookups, adds and removals all scan that list linearly by short path, so their cost
 * grows with the number of entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    [System.Serializable]
    //name:Button
    public class PathData
    {
        public string ShortPath;
        public string FullPath;
        public PathData(string _shortPath, string _fullPath)
        {
            this.ShortPath = _shortPath;
            this.FullPath = _fullPath;
        }
    }

    //包含短路径   path:Prefabs/Button
    public class AssetBundlePathInfo
    {
        public List<PathData> PathList = new List<PathData>();
    }

    //所有数据
    [System.Serializable]
    public class AssetBundlePathData : ScriptableObject
    {
        //<包名,<资源名,对应路径名>>
        //Scene01:<Canvas,Assembly/Canvas>
        [SerializeField]
        public List<PathData> PathList = new List<PathData>();

        /// <summary>
        /// Returns the full path of the first match, or an empty string when the short path is
        /// absent.
        /// </summary>
        public string Get(string _shortPath)
        {
            string _fullPath = "";
            for (int i = 0; i < PathList.Count; i++)
            {
                if (PathList[i].ShortPath == _shortPath)
                {
                    _fullPath = PathList[i].FullPath;
                    break;
                }
            }
            return _fullPath;
        }

        public void Add(string _shortPath, string _fullPath)
        {
            // Add keeps short paths unique; a repeat is ignored and the first full path stays.
            if (!Contains(_shortPath))
            {
                PathData _pathData = new PathData(_shortPath, _fullPath);
                PathList.Add(_pathData);
            }
        }

        public void Remove(string _shortPath)
        {
            if (Contains(_shortPath))
            {
                Debug.Log("Remove" + _shortPath);
                // Removal scans twice, once in Contains and once for the index, and drops only the
                // first match; because PathList is public, entries added to it directly may
                // repeat.
                int _index = -1;
                for (int i = 0; i < PathList.Count; i++)
                {
                    if (PathList[i].ShortPath == _shortPath)
                    {
                        _index = i;
                        break;
                    }
                }

                if (_index != -1)
                {
                    PathList.RemoveAt(_index);
                }
            }
        }

        //判断是否包含，用短路径判断
        public bool Contains(string _shortPath)
        {
            foreach (PathData _p in this.PathList)
            {
                if (_p.ShortPath == _shortPath)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
