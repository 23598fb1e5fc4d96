using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// Maps a registration name to the factory that serves it. All registrations of one FactoryType
    /// share a single factory instance.
    /// </summary>
    public class FactoryContainer : IFactoryContainer, IDisposable
    {
        private Dictionary<string, IObjectFactory> container = new Dictionary<string, IObjectFactory>();
        private IObjectFactory singletonFactory;
        private IObjectFactory transientFactory;
        private IObjectFactory poolFactory;
        private IObjectFactory monoSingletonFactory;
        #region 容器单例
        private static FactoryContainer mContainer = null;
        public static FactoryContainer Container
        {
            get
            {
                // Created lazily on first access, with no locking.
                if (mContainer == null)
                    mContainer = new FactoryContainer();
                return mContainer;
            }
        }

        #endregion
        /// <summary>
        /// 获取类型工厂
        /// </summary>
        /// <param name="_factoryType">工厂类型</param>

        private IObjectFactory GetFactory(FactoryType _factoryType)
        {
            // Each factory is built once per container. Any value other than MonoSingleton, Pool
            // or Singleton goes to the transient factory.
            switch (_factoryType)
            {
                case FactoryType.MonoSingleton:
                    if (monoSingletonFactory == null)
                    {
                        monoSingletonFactory = new MonoSingletonObjectFactory();
                    }
                    return monoSingletonFactory;
                case FactoryType.Pool:
                    if (poolFactory == null)
                    {
                        poolFactory = new PoolObjectFactory();
                    }
                    return poolFactory;
                case FactoryType.Singleton:
                    if (singletonFactory == null)
                    {
                        singletonFactory = new SingletonObjectFactory();
                    }
                    return singletonFactory;
                default:
                    if (transientFactory == null)
                    {
                        transientFactory = new TransientObjectFactory();
                    }
                    return transientFactory;
            }
        }

        public void Dispose()
        {
            // The static reference is dropped before Clear runs, so the next Container access
            // builds a fresh container.
            mContainer = null;
            Clear();
        }
        /// <summary>
        /// 注册类型
        /// </summary>
        /// <param name="_name">类型名称</param>
        /// <param name="_type">类型type</param>
        /// <param name="_factoryType">类型工厂类型</param>
        public void Register(string _name, Type _type, FactoryType _factoryType = FactoryType.Transient,
            params object[] _params)
        {
            // Abstract types and interfaces cannot be created, so they are rejected before
            // anything is stored.
            if (_type.IsAbstract || _type.IsInterface)
            {
                throw new Exception("类型为接口和抽象类不能注册！");
            }
            // Names must be unique. A second registration under the same name throws instead of
            // replacing the first.
            if (container.ContainsKey(_name))
            {
                throw new Exception("类型重复！" + _name);
            }


            IObjectFactory _Factory = GetFactory(_factoryType);
            Debug.Log(_Factory);
            // One instance is created at registration time. The singleton and mono-singleton
            // factories keep it for later GetObject calls, and the pool marks it in use.
            _Factory.CreateObject(_type, _params);
            container.Add(_name, _Factory);
        }
        /// <summary>
        /// 注册类型
        /// </summary>
        public void Register(Type _type1, Type _type2, FactoryType _factoryType = FactoryType.Transient,
            params object[] _params)
        {
            // The key is Type.ToString(), for example "SELBETO.Foo". Lookups and releases by Type
            // must use this same first type.
            Register(_type1.ToString(), _type2, _factoryType, _params);
        }
        /// <summary>
        /// 注册类型
        /// </summary>
        /// <typeparam name="TClass">类型</typeparam>
        /// /// <param name="_name">类型名称</param>
        /// <param name="_factoryType">类型工厂类型</param>
        public void Register<TClass>(string _name, FactoryType _factoryType = FactoryType.Transient,
            params object[] _params) where TClass : class
        {
            Register(_name, typeof(TClass), _factoryType, _params);
        }
        /// <summary>
        /// 注册类型
        /// </summary>
        /// <typeparam name="TClass">类型</typeparam>
        /// <param name="_factoryType">类型工厂类型</param>
        public void Register<TClass>(FactoryType _factoryType = FactoryType.Transient, params object[] _params) where TClass : class
        {
            Register(typeof(TClass), typeof(TClass), _factoryType, _params);
        }
        /// <summary>
        /// 注册类型
        /// </summary>
        /// <typeparam name="TInterface">接口类型</typeparam>
        /// <typeparam name="TClass">类</typeparam>
        /// <param name="_factoryType">类型工厂类型</param>
        public void Register<TInterface, TClass>(FactoryType _factoryType = FactoryType.Transient, params object[] _params)
            where TClass : class, TInterface
        {
            // Registers with the given factory type and parameters, keyed by TInterface's full name.
            Register(typeof(TInterface), typeof(TClass), _factoryType, _params);
        }
        /// <summary>
        /// 注册类型
        /// </summary>
        /// <typeparam name="TClass">类型</typeparam>
        /// <param name="_target">对象</param>
        /// <param name="_factoryType">类型工厂类型</param>
        public void Register<TClass>(object _target, FactoryType _factoryType = FactoryType.Transient) where TClass : class
        {
            // Stores an existing object instead of creating one. Only the singleton factory
            // records it; the other factories return it without keeping it.
            Type _type = typeof(TClass);
            if (container.ContainsKey(_type.ToString()))
            {
                throw new Exception("类型重复！" + _type.ToString());
            }
            IObjectFactory _Factory = GetFactory(_factoryType);
            _Factory.CreateObject(_target);
            container.Add(_type.ToString(), _Factory);
        }
        /// <summary>
        /// 获取对象实例
        /// </summary>
        /// <param name="_name">类型名称</param>
        /// <param name="_type2">类型</param>
        public object GetObject(string _name, Type _type2)
        {
            // Throws for an unregistered name. The name only selects the factory; _type2 is what
            // that factory builds or looks up.
            if (!container.ContainsKey(_name))
            {
                throw new Exception("该类型没有注册！" + _name);
            }
            return container[_name].GetObject(_type2);
        }
        /// <summary>
        /// 获取对象实例
        /// </summary>
        /// <param name="_type1">类型1</param>
        /// <param name="_type2">类型2</param>
        public object GetObject(Type _type1, Type _type2)
        {
            return GetObject(_type1.ToString(), _type2);
        }
        /// <summary>
        /// 获取对象实例
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="_name">类型名称</param>
        public T GetObject<T>(string _name = null) where T : class
        {
            // A null _name falls back to T's full name, the key used by Register<TClass>.
            return GetObject(_name ?? typeof(T).ToString(), typeof(T)) as T;
        }
        /// <summary>
        /// 获取对象实例
        /// </summary>
        /// <typeparam name="TInterface">接口类型</typeparam>
        /// <typeparam name="TClass">类型</typeparam>
        /// <param name="_factoryType">类型工厂类型</param>
        public TClass GetObject<TInterface, TClass>(FactoryType _factoryType = FactoryType.Transient)
            where TClass : class, TInterface, new()
        {
            return GetObject(typeof(TInterface), typeof(TClass)) as TClass;
        }
        /// <summary>
        /// 销毁对象
        /// </summary>
        /// <param name="_name">类型名称</param>
        /// <param name="_Target">对象</param>
        public void ReleaseObject(string _name, object _Target)
        {
            if (!container.ContainsKey(_name))
            {
                throw new Exception("类型不存在！" + _name);
            }
            container[_name].ReleaseObject(_Target);
        }
        /// <summary>
        /// 销毁对象
        /// </summary>
		public void ReleaseObject(Type _type, object _Target)
        {
            if (!container.ContainsKey(_type.ToString()))
            {
                throw new Exception("类型不存在！" + _type);
            }
            container[_type.ToString()].ReleaseObject(_Target);
        }

        /// <summary>
        /// 销毁对象
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="_Target">对象</param>
        public void ReleaseObject<T>(object _Target)
        {
            ReleaseObject(typeof(T), _Target);
        }
        /// <summary>
        /// 销毁对象
        /// </summary>
        /// <param name="_Target">对象</param>
        public void ReleaseObject(object _Target)
        {
            // If the object implements any interface, registrations keyed by those interface
            // names are released, then its own type name if that is registered. An object with no interfaces
            // is released by its concrete type name, which throws if that name is not registered.
            Type _type = _Target.GetType();
            Type[] _interfaces = _type.GetInterfaces();
            if (_interfaces.Length > 0)
            {
                for (int i = 0; i < _interfaces.Length; i++)
                {
                    if (container.ContainsKey(_interfaces[i].ToString()))
                    {
                        ReleaseObject(_interfaces[i], _Target);
                    }
                }
                if (!container.ContainsKey(_type.ToString()))
                    return;
            }
            ReleaseObject(_type, _Target);
        }

        /// <summary>
        /// 清空容器
        /// </summary>
        public void Clear()
        {
            // A factory shared by several names is cleared once per name. GC.Collect then forces a
            // full collection.
            foreach (KeyValuePair<string, IObjectFactory> item in container)
            {
                item.Value.Clear();
            }
            container.Clear();
            GC.Collect();
        }
    }
}
