using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 游戏对象工具
    /// </summary>
    public static class GameUtil
    {
        /// <summary>
        /// Active objects with the tag; an empty list when there are none.
        /// </summary>
        public static List<GameObject> GetObjectListByTag(string _tag)
        {
            List<GameObject> _list = new List<GameObject>();
            GameObject[] _objects = GameObject.FindGameObjectsWithTag(_tag);
            if (_objects != null)
            {
                _list.AddRange(_objects);
            }
            return _list;
        }
    }
}
