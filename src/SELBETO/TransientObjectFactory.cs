/*
 * Creates a new instance on every request and keeps no state; GetObject and CreateObject both
 * construct fresh objects, and ReleaseObject only disposes IDisposable ones.
 */
using System;
namespace SELBETO
{
    /// <summary>
    /// 暂时对象类型工厂
    /// </summary>
    public class TransientObjectFactory : IObjectFactory, IDisposable
    {
        public void ReleaseObject(object _obj)
        {
            IDisposable _value = _obj as IDisposable;
            if (_value != null)
            {
                _value.Dispose();
            }
            _obj = null;
        }

        public object GetObject(Type _type)
        {
            // Each call constructs a new object through a public parameterless constructor, so two
            // calls never return the same instance.
            return Activator.CreateInstance(_type, false);
        }

        public object GetObject(string _name)
        {
            return GetObject(ReflectUtil.GetType(_name));
        }

        public object GetObject<T>() where T : class, new()
        {
            // The new() constraint guarantees the parameterless constructor used here.
            return new T();
        }

        public void Dispose()
        {

        }

        public object CreateObject(Type _type)
        {
            return Activator.CreateInstance(_type, false);
        }

        public object CreateObject(Type _type, params object[] _params)
        {
            if (_params.Length > 0)
            {
                // Activator picks the constructor whose parameters match the given arguments.
                return Activator.CreateInstance(_type, _params);
            }
            else
            {
                return CreateObject(_type);
            }
        }

        public void Clear()
        {

        }

        public object CreateObject(object _target)
        {
            return _target;
        }
    }
}
