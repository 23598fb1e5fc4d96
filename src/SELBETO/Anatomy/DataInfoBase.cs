/*
 * Provides a generic id lookup over serializable data. InfoList holds the serialized items, while
 * all lookups go through dicInfo, so an item is found by id only after Add registers it, for
 * example from a subclass's override of Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace SELBETO.Anatomy
{
    [Serializable]
    public class DataInfoBase<T> : IDataInfo, IDisposable where T : class
    {
        protected Dictionary<string, T> dicInfo = new Dictionary<string, T>();
        [SerializeField]
        public List<T> InfoList = new List<T>();

        public T this[string _id]
        {
            get
            {
                return GetInfo(_id);
            }
        }

        /// <summary>
        /// 根据id添加数据
        /// </summary>
        public void Add(string _id, object _case)
        {
            // The first Add for an id wins. If _case is not a T, null is stored under the id.
            if (!dicInfo.ContainsKey(_id))
            {
                dicInfo.Add(_id, _case as T);
            }
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        public virtual void Init()
        {

        }

        /// <summary>
        /// 是否包含数据
        /// </summary>
        public bool Contains(string _id)
        {
            return dicInfo.ContainsKey(_id);
        }
        /// <summary>
        /// 根据ID获取数据
        /// </summary>
        public object Get(string _id)
        {
            if (dicInfo.ContainsKey(_id))
            {
                return dicInfo[_id];
            }
            return null;
        }
        /// <summary>
        /// 根据id获取指定数据
        /// </summary>
        public virtual T GetInfo(string _id)
        {
            if (dicInfo.ContainsKey(_id))
            {
                return dicInfo[_id];
            }
            return default(T);
        }

        /// <summary>
        /// Only the id map is cleared; InfoList keeps its items.
        /// </summary>
        public void Dispose()
        {
            dicInfo.Clear();
        }
    }
}
