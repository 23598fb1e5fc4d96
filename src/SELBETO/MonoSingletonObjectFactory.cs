/*
 * Keeps at most one GameObject per MonoBehaviour-derived type, keyed by that type. CreateObject
 * checks the type's base chain with GetRooType, builds a new GameObject, adds the component and
 * stores the GameObject; GetObject looks up the stored GameObject and returns its component.
 * ReleaseObject and Clear destroy the stored GameObjects with UnityEngine.Object.Destroy and drop
 * their entries. CreateObject(object) returns its argument and stores nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    public class MonoSingletonObjectFactory : IObjectFactory, IDisposable
    {
        /// <summary>
        /// Each value is the GameObject carrying the component of its key type.
        /// </summary>
        private Dictionary<Type, GameObject> dicMono;
        public MonoSingletonObjectFactory()
        {
            dicMono = new Dictionary<Type, GameObject>();
        }
        public void ReleaseObject(object _obj)
        {
            // The runtime type of the object is the key, so only an object whose exact type was
            // created here is released.
            Type _type = _obj.GetType();
            if (dicMono.ContainsKey(_type))
            {
                // The type is removed from the dictionary after Destroy, so a later CreateObject for it
                // builds a new object.
                UnityEngine.Object.Destroy(dicMono[_type]);
                dicMono.Remove(_type);
            }
        }

        public object GetObject(Type _type)
        {
            if (dicMono.ContainsKey(_type))
            {
                // Returns the component from the stored GameObject, or null when the type was
                // never created or has been released.
                return dicMono[_type].GetComponent(_type);
            }
            return null;
        }

        public object GetObject(string _name)
        {
            Type _type = ReflectUtil.GetType(_name);
            return GetObject(_type);
        }

        public object GetObject<T>() where T : class, new()
        {
            Type _type = typeof(T);
            return GetObject(_type);
        }

        public void Dispose()
        {
            dicMono.Clear();
        }

        /// <summary>
        /// Walks up BaseType and returns typeof(MonoBehaviour) once a direct base is exactly
        /// MonoBehaviour, or null on reaching a type with no base. A class deriving from
        /// MonoBehaviour returns MonoBehaviour; MonoBehaviour itself goes Behaviour, Component,
        /// UnityEngine.Object, System.Object, then null.
        /// </summary>
        private Type GetRooType(Type _type)
        {
            if (_type.BaseType == null)
            {
                return null;
            }
            Type _baseType = _type.BaseType;
            if (_baseType == typeof(MonoBehaviour))
            {
                return typeof(MonoBehaviour);
            }
            return GetRooType(_baseType);
        }

        public object CreateObject(Type _type)
        {
            if (GetRooType(_type) != typeof(MonoBehaviour))
            {
                throw new Exception(string.Format("该类型不是MonoBehaviour类型", _type));
            }
            // Returns the new component only on the first call. Later calls for the same type
            // return null until that type is released.
            if (!dicMono.ContainsKey(_type))
            {
                GameObject _go = new GameObject("[ " + _type.ToString() + "_MonoSigleton ]");
                _go.AddComponent(_type);
                dicMono.Add(_type, _go);
                return _go.GetComponent(_type);
            }
            return null;
        }
        public object CreateObject(Type _type, params object[] _params)
        {
            if (GetRooType(_type) != typeof(MonoBehaviour))
            {
                throw new Exception(string.Format("该类型不是MonoBehaviour类型", _type));
            }
            if (!dicMono.ContainsKey(_type))
            {
            Debug.Log(_params.Length);

                // The GameObject is named by the first parameter's ToString() when one is given
                // and not null; otherwise a name built from the type is used.
                GameObject _go = new GameObject(_params.Length == 0 || _params[0] == null ? "[ MonoSigleton_ " + _type.ToString() + " ]":_params[0].ToString());
                _go.AddComponent(_type);
                dicMono.Add(_type, _go);
                return _go.GetComponent(_type);
            }
            return null;
        }

        public void Clear()
        {
            foreach (KeyValuePair<Type, GameObject> item in dicMono)
            {
                // Unity's Destroy takes effect at the end of the frame, while the dictionary is
                // emptied at once.
                UnityEngine.Object.Destroy(item.Value);
            }
            dicMono.Clear();
        }

        public object CreateObject(object _target)
        {
            return _target;

        }
    }
}
