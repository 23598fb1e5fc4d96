/*
 * Binds one target type to a service container through a fluent API. FromInstance and FromMethod
 * register a value as that type's singleton and return the binder for chaining. ToSingleton
 * registers whatever the container resolves for the type, and ToTansient asks the container to
 * treat the type as transient. The generic subclass adds overloads typed to TInterface that do the
 * same.
 */
using System;
using UnityEngine;

namespace SELBETO
{
    // 用于绑定自身类型
    public class BinderInfo : IBinderInfo
    {
        public IServiceContainer container { get; }

        public Type TargetType { get; }

        public BinderInfo(IServiceContainer container, Type targetType)
        {
            this.container = container;
            this.TargetType = targetType;
        }

        public IBinderInfo FromInstance(object _instance)
        {
            container.AddToSingleton(TargetType, _instance);
            return this;
        }

        public IBinderInfo FromMethod(Func<object> _getter)
        {
            // The getter runs right here, once, so the object is built at binding time.
            container.AddToSingleton(TargetType, _getter());
            return this;
        }

        /// <summary>
        /// Has no effect.
        /// </summary>
        public void NoLazy()
        {
        }

        public void ToSingleton()
        {
            container.AddToSingleton(TargetType, container.Resolve(TargetType, false));
        }

        public void ToTansient()
        {
            container.AddToTansient(TargetType);
        }
    }

    public class BinderInfo<TInterface> : BinderInfo, IBinderInfo<TInterface>
    {
        public BinderInfo(IServiceContainer container, Type targetType) : base(container, targetType)
        {
        }

        public IBinderInfo<TInterface> FromInstance(TInterface _instance)
        {
            container.AddToSingleton(TargetType, _instance);
            return this;
        }

        public IBinderInfo<TInterface> FromMethod(Func<TInterface> _getter)
        {
            container.AddToSingleton(TargetType, _getter());
            return this;
        }
    }
}
