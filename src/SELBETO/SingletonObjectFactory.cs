/*
 * Keeps one instance per type in a static dictionary, so every SingletonObjectFactory instance
 * shares the same objects. CreateObject returns the stored instance when its type is present and
 * otherwise constructs one and stores it; CreateObject(object) stores the given object under its
 * runtime type, replacing any earlier one. ReleaseObject disposes an IDisposable instance and
 * removes its entry, and Clear releases every entry that way. GetObject only looks up and returns
 * null for a type never created.
 */
using System;
using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 单例类型工厂
    /// </summary>
    public class SingletonObjectFactory : IObjectFactory, IDisposable
    {
        /// <summary>
        /// Static, so state survives across factory instances for as long as the type is loaded.
        /// </summary>
        private static Dictionary<Type, object> mDicObjectFatory = null;
        private static readonly object mlock = new object();
        /// <summary>
        /// Built lazily on first access, under mlock.
        /// </summary>
        private static Dictionary<Type, object> DicObjectFatory
        {
            get
            {
                lock (mlock)
                {
                    if (mDicObjectFatory == null)
                    {
                        mDicObjectFatory = new Dictionary<Type, object>();
                    }
                    return mDicObjectFatory;
                }
            }
        }

        /// <summary>
        /// 释放对象
        /// </summary>
        /// <param name="_obj">对象</param>
        public void ReleaseObject(object _obj)
        {
            // The key is the object's runtime type, so an object stored under another type is not
            // found here.
            Type _type = _obj.GetType();
            if (DicObjectFatory.ContainsKey(_type))
            {
                IDisposable _value = DicObjectFatory[_type] as IDisposable;
                if (_value != null)
                {//释放对象内存
                    _value.Dispose();
                }
                DicObjectFatory[_type] = null;
                DicObjectFatory.Remove(_type);
            }
        }
        /// <summary>
        /// 获取类型对象
        /// </summary>
        /// <param name="_type">类型</param>
        public object GetObject(Type _type)
        {
            if (DicObjectFatory.ContainsKey(_type))
            {
                return DicObjectFatory[_type];
            }
            return null;
        }

        public object GetObject(string _name)
        {
            return GetObject(ReflectUtil.GetType(_name));
        }

        public object GetObject<T>() where T : class, new()
        {
            Type _type = typeof(T);
            if (DicObjectFatory.ContainsKey(_type))
            {
                return DicObjectFatory[_type];
            }
            return null;
        }

        public void Dispose()
        {
            mDicObjectFatory.Clear();
        }

        public object CreateObject(Type _type)
        {
            // An existing instance is returned, and the parameters of this call are ignored.
            if (DicObjectFatory.ContainsKey(_type))
            {
                return mDicObjectFatory[_type];
            }
            lock (mlock)
            {
                object _v = Activator.CreateInstance(_type, false);
                DicObjectFatory.Add(_type, _v);
                return _v;
            }
        }

        public object CreateObject(Type _type, params object[] _params)
        {
            if (DicObjectFatory.ContainsKey(_type))
            {
                return mDicObjectFatory[_type];
            }
            if (_params.Length > 0)
            {
                lock (mlock)
                {
                    // The constructor is chosen by Activator to match the given arguments.
                    object _v = Activator.CreateInstance(_type, _params);
                    DicObjectFatory.Add(_type, _v);
                    return _v;
                }
            }
            else
            {
                return CreateObject(_type);
            }
        }

        public void Clear()
        {
            // Iterates over a copy because ReleaseObject removes entries, and changing a
            // Dictionary while enumerating it throws InvalidOperationException.
            foreach (var item in new List<KeyValuePair<Type, object>>(mDicObjectFatory))
            {
                ReleaseObject(item.Value);
            }
            mDicObjectFatory.Clear();
        }

        public object CreateObject(object _target)
        {
            Type key = _target.GetType();
            if (DicObjectFatory.ContainsKey(key))
            {
                // The previous instance is replaced without being disposed.
                mDicObjectFatory[key] = _target;
                return mDicObjectFatory[key];
            }
            mDicObjectFatory.Add(key, _target);
            return _target;
        }
    }
}
