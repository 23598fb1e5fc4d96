/*
 * Fluent registration builder. FromInstance or FromMethod supplies the object and returns the
 * binder for chaining. ToSingleton or ToTansient then picks the lifetime. The generic form types
 * the instance and the getter.
 */
using System;

namespace SELBETO
{
    /// <summary>
    /// 注册绑定信息
    /// </summary>
    public interface IBinderInfo
    {
        IBinderInfo FromInstance(object _instance);

        IBinderInfo FromMethod(Func<object> _getter);

        IServiceContainer container { get; }

        Type TargetType { get; }

        void NoLazy();

        void ToSingleton();

        void ToTansient();


    }

    public interface IBinderInfo<TInterface> : IBinderInfo
    {
        IBinderInfo<TInterface> FromInstance(TInterface _instance);

        IBinderInfo<TInterface> FromMethod(Func<TInterface> _getter);

    }



}
