/*
 * Pools instances per exact type, each wrapped in a PoolData that records whether it is in use.
 * CreateObject always builds a new instance, marks it in use and appends it to its type's list.
 * GetObject hands out the first idle instance and marks it in use, returning null when none is
 * idle, since it never builds one itself. ReleaseObject marks an object idle, or disposes and
 * removes it when its type's list has grown past max. Work on one type's list is done under a lock
 * on that list.
 */
using System;
using System.Collections.Generic;

namespace SELBETO
{
    public class PoolObjectFactory : IObjectFactory, IDisposable
    {
        private readonly int min;
        /// <summary>
        /// With the parameterless constructor this is 50; ReleaseObject compares each type's list
        /// count against it.
        /// </summary>
        private readonly int max;
        private readonly bool limit;

        /// <summary>
        /// Each key maps to the entries created for that exact type; a key exists only after
        /// CreateObject has run for the type.
        /// </summary>
        private Dictionary<Type, List<PoolData>> dicPoolList;
        private class PoolData
        {
            /// <summary>
            /// 对象是否在使用中
            /// </summary>
            public bool InUsing { get; set; }
            /// <summary>
            /// 对象
            /// </summary>
            public object Obj { get; set; }
        }
        public PoolObjectFactory()
        {
            min = 0;
            max = 50;
            dicPoolList = new Dictionary<Type, List<PoolData>>();
        }
        public PoolObjectFactory(int _min, int _max)
        {
            min = _min;
            max = _max;
            dicPoolList = new Dictionary<Type, List<PoolData>>();
        }
        /// <summary>
        /// 根据对象获取该对象的数据，如果该对象不存在在集合中，返回null。
        /// </summary>
        /// <param name="_obj">要获取的对象</param>
        private PoolData GetPoolData(object _obj)
        {
            // Looks the object up by its runtime type, throwing if that type has no list, and
            // returns null when the type is known but the object is not in it. Matching uses
            // object.Equals, so a type that overrides Equals can match a different instance that
            // compares equal.
            Type _type = _obj.GetType();
            if (!dicPoolList.ContainsKey(_type))
            {
                throw new Exception(string.Format("类型字典不存在 :{0}", _type));
            }
            List<PoolData> _poolDataList = dicPoolList[_type];
            lock (_poolDataList)
            {
                for (int i = 0; i < _poolDataList.Count; i++)
                {
                    PoolData _poolData = _poolDataList[i];
                    if (object.Equals(_poolData.Obj, _obj))
                    {
                        return _poolData;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// 获取一个没有在使用的对象，如果池中没有该对象设置标志为未在使用，返回对象
        /// </summary>
        /// <param name="_type">对象类型</param>
        private object GetPoolObject(Type _type)
        {
            if (!dicPoolList.ContainsKey(_type))
            {
                throw new Exception(string.Format("类型字典不存在 :{0}", _type));
            }
            List<PoolData> _poolData = dicPoolList[_type];
            lock (_poolData)
            {
                if (_poolData.Count > 0 && _poolData[0].Obj.GetType() != _type)
                {
                    throw new Exception(string.Format("类型不匹配 :{0}", _poolData[0].Obj.GetType().Name));
                }
                // The first idle entry in list order wins: for entries [in use, idle, idle] the
                // second is handed out.
                for (int i = 0; i < _poolData.Count; i++)
                {
                    PoolData _d = _poolData[i];
                    if (!_d.InUsing)
                    {
                        _d.InUsing = true;
                        return _d.Obj;
                    }
                }
                if (_poolData.Count >= max && limit)
                {
                    throw new Exception("对象池已到上限");
                }
                // Null tells the caller nothing is idle; the caller must call CreateObject to grow
                // the pool.
                return null;
            }
        }

        /// <summary>
        /// 设置对象标志未不在使用中
        /// </summary>
        /// <param name="_obj">对象</param>
        private void PutObject(object _obj)
        {
            PoolData _poolData = GetPoolData(_obj);
            if (_poolData != null)
            {
                _poolData.InUsing = false;
            }
        }
        public object GetObject(Type _type)
        {
            return GetPoolObject(_type);
        }

        public object GetObject(string _name)
        {
            return GetObject(ReflectUtil.GetType(_name));
        }

        public object GetObject<T>() where T : class, new()
        {
            return GetObject(typeof(T));
        }
        /// <summary>
        /// 释放对象
        /// </summary>
        public void ReleaseObject(object _obj)
        {
            Type _type = _obj.GetType();
            if (!dicPoolList.ContainsKey(_type))
            {
                throw new Exception(string.Format("类型字典不存在 :{0}", _type));
            }
            List<PoolData> _poolData = dicPoolList[_type];
            // The test is strictly greater than max: with max 50, a release from a list of 50 just
            // marks the object idle, while from a list of 51 the object is disposed and its entry
            // removed.
            if (_poolData.Count > max)
            {
                if (_obj is IDisposable)
                {
                    (_obj as IDisposable).Dispose();
                }
                // GetPoolData returns null for an object not in the list, and List.Remove(null)
                // then removes nothing.
                var _pd = GetPoolData(_obj);
                lock (_poolData)
                {
                    _poolData.Remove(_pd);
                    // Once a type's last entry is gone its key is removed, so later GetObject or
                    // ReleaseObject calls for that type throw until CreateObject adds the type
                    // again.
                    if (_poolData.Count <= 0)
                    {
                        dicPoolList.Remove(_type);
                    }
                }
            }
            else
            {
                PutObject(_obj);
            }
        }

        public void Dispose()
        {
            // Disposes every pooled object that implements IDisposable, whether in use or idle,
            // and clears each entry's reference before emptying the dictionary.
            foreach (KeyValuePair<Type, List<PoolData>> item in dicPoolList)
            {
                foreach (var item1 in item.Value)
                {
                    IDisposable _d = item1.Obj as IDisposable;
                    if (_d != null)
                    {
                        _d.Dispose();
                    }
                    item1.Obj = null;
                }
            }
            dicPoolList.Clear();
        }

        public object CreateObject(Type _type)
        {
            
            if (!dicPoolList.ContainsKey(_type))
            {
                List<PoolData> _v1 = new List<PoolData>();
                dicPoolList.Add(_type, _v1);
            }
            List<PoolData> _v = dicPoolList[_type];
            lock (_v)
            {
                if (_v.Count > 0 && _v[0].Obj.GetType() != _type)
                {
                    throw new Exception(string.Format("类型不匹配 :{0}", _v[0].Obj.GetType().Name));
                }
                // With nonPublic set to false, Activator uses only a public parameterless
                // constructor and throws if the type has none.
                object _obj = Activator.CreateInstance(_type, false);
                PoolData _pd = new PoolData()
                {
                    InUsing = true,
                    Obj = _obj,
                };
                _v.Add(_pd);
                return _obj;
            }
        }

        public object CreateObject(Type _type, params object[] _params)
        {
            // An empty parameter array falls through to the parameterless path; otherwise
            // Activator picks the constructor matching the arguments.
            if (_params.Length > 0)
            {
                if (!dicPoolList.ContainsKey(_type))
                {
                    List<PoolData> _v1 = new List<PoolData>();
                    dicPoolList.Add(_type, _v1);
                }
                List<PoolData> _v = dicPoolList[_type];
                lock (_v)
                {
                    if (_v.Count > 0 && _v[0].Obj.GetType() != _type)
                    {
                        throw new Exception(string.Format("类型不匹配 :{0}", _v[0].Obj.GetType().Name));
                    }
                    object _obj = Activator.CreateInstance(_type, _params);
                    PoolData _pd = new PoolData()
                    {
                        InUsing = true,
                        Obj = _obj,
                    };
                    _v.Add(_pd);
                    return _obj;
                }
            }
            else
            {
                return CreateObject(_type);
            }
        }

        public void Clear()
        {
            foreach (KeyValuePair<Type, List<PoolData>> item in dicPoolList)
            {
                foreach (var item1 in item.Value)
                {
                }
            }
        }

        /// <summary>
        /// The given object is returned as is and is not added to any pool.
        /// </summary>
        public object CreateObject(object _target)
        {
            return _target;
        }
    }
}
