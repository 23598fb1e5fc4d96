using System;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 服务容器抽象接口
    /// </summary>
    public interface IServiceContainer
    {
        /// <summary>
        /// 以单例注册：之后 Resolve(_type) 都返回 _instance
        /// </summary>
        void AddToSingleton(Type _type, object _instance);

        /// <summary>
        /// 以瞬态注册：之后每次 Resolve(_type) 都新建一个实例
        /// </summary>
        void AddToTansient(Type _type);

        /// <summary>
        /// Returns the registered singleton, or a new instance of a transient type. An
        /// unregistered type gives null when _registeredOnly is true, else a new instance of it.
        /// </summary>
        object Resolve(Type _type, bool _registeredOnly);

        /// <summary>
        /// 绑定服务实例（单件）
        /// </summary>
        IBinderInfo<T> Bind<T>(T _instance);

        /// <summary>
        /// Removes every registration.
        /// </summary>
        void UnregisterAll();
    }
}
