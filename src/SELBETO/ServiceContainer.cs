/*
 * Maps each type either to one stored instance or to a transient registration, and resolves a type
 * by returning the stored instance, building a new one by reflection, or giving null. The two
 * registrations exclude each other: adding a type to one removes it from the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 服务容器：按类型保存单例实例或瞬态类型（ApplicationContext 创建并持有）
    /// </summary>
    public class ServiceContainer : IServiceContainer
    {
        private Dictionary<Type, object> dicSingleton = new Dictionary<Type, object>();

        private HashSet<Type> transientTypes = new HashSet<Type>();

        /// <summary>
        /// A later registration of the same type replaces the earlier one.
        /// </summary>
        public void AddToSingleton(Type _type, object _instance)
        {
            // Drops any transient entry so the type now resolves to this one instance.
            transientTypes.Remove(_type);
            dicSingleton[_type] = _instance;
        }

        public void AddToTansient(Type _type)
        {
            dicSingleton.Remove(_type);
            transientTypes.Add(_type);
        }

        public object Resolve(Type _type, bool _registeredOnly)
        {
            object instance;
            // A stored instance wins; a stored null still counts as found and is returned.
            if (dicSingleton.TryGetValue(_type, out instance))
            {
                return instance;
            }
            // With _registeredOnly false, any concrete type is built even if never registered;
            // with it true, only transient types are built and others give null.
            if (transientTypes.Contains(_type) || !_registeredOnly)
            {
                return CreateInstance(_type);
            }
            return null;
        }

        public IBinderInfo<T> Bind<T>(T _instance)
        {
            return new BinderInfo<T>(this, typeof(T)).FromInstance(_instance);
        }

        /// <summary>
        /// Only forgets registrations; stored instances are not disposed or destroyed.
        /// </summary>
        public void UnregisterAll()
        {
            dicSingleton.Clear();
            transientTypes.Clear();
        }

        /// <summary>
        /// Interfaces, abstract classes and types without a parameterless constructor give null.
        /// </summary>
        private static object CreateInstance(Type _type)
        {
            if (_type.IsInterface || _type.IsAbstract)
            {
                Debug.LogError("无法创建服务实例: " + _type);
                return null;
            }
            try
            {
                // The true argument allows a non-public parameterless constructor.
                return Activator.CreateInstance(_type, true);
            }
            catch (MissingMethodException)
            {
                Debug.LogError("无法创建服务实例: " + _type);
                return null;
            }
        }
    }
}
