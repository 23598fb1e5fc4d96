/*
 * Lets callers attach and detach change handlers on a model's BindableProperty members, found by
 * name through reflection. GetPropertyValue does the lookup for both Bind and UnBind: it tries a
 * field first, then a property without index parameters, and it searches public and non-public
 * instance members of the runtime subclass. Dispose takes the other route. It scans every instance
 * field and clears the public OnValueChanged field on each BindableProperty, so every handler is
 * dropped at once instead of one by one.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// ViewModel基类：按名称绑定/解绑其 BindableProperty 字段或属性
    /// </summary>
    public class ViewModelBase : IViewModel, IDisposable
    {
        private const BindingFlags MemberFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// 绑定属性值改变事件
        /// </summary>
        public void Bind<T>(string name, BindableProperty<T>.ValueChangedHandler valueChangedHandler)
        {
            // A wrong name or a wrong T is only logged by the lookup, and then nothing is bound.
            BindableProperty<T> property = GetPropertyValue<T>(name);
            if (property != null)
            {
                // Delegates combine, so binding the same handler twice makes it run twice on each
                // change.
                property.OnValueChanged += valueChangedHandler;
            }
        }

        /// <summary>
        /// 解绑属性值改变事件; only the same delegate instance is removed.
        /// </summary>
        public void UnBind<T>(string name, BindableProperty<T>.ValueChangedHandler valueChangedHandler)
        {
            BindableProperty<T> property = GetPropertyValue<T>(name);
            if (property != null)
            {
                // This removes one matching occurrence of the handler. Removing a handler that was
                // never added changes nothing.
                property.OnValueChanged -= valueChangedHandler;
            }
        }

        /// <summary>
        /// 根据名称查找 BindableProperty&lt;T&gt; 字段或属性 (public or not). Returns null and logs
        /// when there is none or it holds another T.
        /// </summary>
        public BindableProperty<T> GetPropertyValue<T>(string name)
        {
            object value = null;
            Type type = GetType();
            // Name matching is case-sensitive because no IgnoreCase flag is given. A private field
            // declared in a base class of the runtime type is not returned by this lookup.
            FieldInfo fieldInfo = type.GetField(name, MemberFlags);
            if (fieldInfo != null)
            {
                value = fieldInfo.GetValue(this);
            }
            else
            {
                PropertyInfo propertyInfo = type.GetProperty(name, MemberFlags);
                // Indexers are excluded because GetValue(this, null) passes no index arguments.
                if (propertyInfo != null && propertyInfo.GetIndexParameters().Length == 0)
                {
                    value = propertyInfo.GetValue(this, null);
                }
            }

            // The cast gives null in three cases: the member is missing, its value is still null,
            // or it holds another T. Asking for BindableProperty<int> on a
            // BindableProperty<string> field is one example. All three cases log the same error.
            BindableProperty<T> property = value as BindableProperty<T>;
            if (property == null)
            {
                Debug.LogError(string.Format("获取属性失败 '{0}.{1}' ", type, name));
            }
            return property;
        }

        /// <summary>
        /// Drops every handler bound to the BindableProperty fields of this model.
        /// </summary>
        public virtual void Dispose()
        {
            // Only fields are scanned here; properties are not visited on their own.
            foreach (FieldInfo fieldInfo in GetType().GetFields(MemberFlags))
            {
                object value = fieldInfo.GetValue(this);
                if (value == null || !IsBindableProperty(value.GetType()))
                {
                    continue;
                }
                // The field is looked up on the value's own runtime type, and only public instance
                // fields are matched.
                FieldInfo handlerField = value.GetType().GetField("OnValueChanged", BindingFlags.Public | BindingFlags.Instance);
                if (handlerField != null)
                {
                    handlerField.SetValue(value, null);
                }
            }
        }

        /// <summary>
        /// Walks up the base types, so a class deriving from BindableProperty&lt;int&gt; still
        /// matches through its BindableProperty&lt;int&gt; ancestor.
        /// </summary>
        private static bool IsBindableProperty(Type _type)
        {
            for (Type t = _type; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(BindableProperty<>))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
