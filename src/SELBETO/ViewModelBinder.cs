/*
 * Static registry of one view model per type. Add registers an instance, Get returns it, and
 * Remove drops it. Bind and UnBind fetch the registered view model, find a non-public instance
 * field by name through reflection, read it as a BindableProperty<U>, and add or remove a change
 * handler; a view model must be added before either is called.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Reflection;

namespace SELBETO
{
    public class ViewModelBinder
    {
        /// <summary>
        /// Keyed by the generic type argument used in Add, not by the instance's runtime type.
        /// </summary>
        static Dictionary<Type, IViewModel> dicViewModel = new Dictionary<Type, IViewModel>();
        
        public static  T Add<T>() where T : class, IViewModel,new()
        {
            Type type = typeof(T);
            if (!dicViewModel.ContainsKey(type))
            {
                // Creates the instance only the first time; later calls return the stored one.
                dicViewModel.Add(type, new T());
            }
            return dicViewModel[type] as T;
        }
        /// <summary>
        /// 添加ViewModel对象
        /// </summary>
        public static T Add<T>(IViewModel instance) where T : class, IViewModel
        {
            Type type = typeof(T);
            // When the type is already registered, the stored instance is kept and the passed one
            // is still returned, so the return value can differ from what Get<T> gives.
            if (!dicViewModel.ContainsKey(type))
            {
                dicViewModel.Add(type, instance);
            }
            return instance as T;
        }
        /// <summary>
        /// 移除ViewModel对象
        /// </summary>
        public static void Remove<T>() where T : IViewModel
        {
            Type type = typeof(T);
            if (dicViewModel.ContainsKey(type))
            {
                dicViewModel.Remove(type);
            }
        }
        /// <summary>
        /// 获取ViewModel对象
        /// </summary>
        public static T Get<T>() where T : class, IViewModel
        {
            Type type = typeof(T);
            if (dicViewModel.ContainsKey(type))
            {
                return dicViewModel[type] as T;
            }
            return null;
        }
        /// <summary>
        /// 绑定ViewModel对象
        /// </summary>
        public static void Bind<T, U>(string name, BindableProperty<U>.ValueChangedHandler valueChangedHandler) where T : class, IViewModel
        {
            IViewModel viewModel = Get<T>() as IViewModel;
            if (viewModel == null)
            {
                Debug.LogWarningFormat("获取ViewModel : {0}失败", typeof(T));
                return;
            }

            // Only non-public instance fields are searched, so public fields, properties and
            // private fields declared in a base class of T are not found.
            FieldInfo fieldInfo = typeof(T).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

            BindableProperty<U> propertyValue = GetPropertyValue<U>(name, viewModel, fieldInfo);

            if (propertyValue != null)
            {
                // Delegates accumulate, so calling Bind twice with the same handler makes it run
                // twice per change.
                propertyValue.OnValueChanged += valueChangedHandler;
            }
            else
            {
                Debug.LogError(string.Format("没有找到属性： '{0}.{1}'", propertyValue, name));
            }
        }

        /// <summary>
        /// 解绑 ViewModel对象
        /// </summary>
        public static void UnBind<T, U>(string name, BindableProperty<U>.ValueChangedHandler valueChangedHandler) where T : class, IViewModel
        {
            IViewModel viewModel = Get<T>() as IViewModel;

            if (viewModel == null)
            {
                Debug.LogWarningFormat("获取ViewModel : {0}失败", typeof(T));

                return;
            }

            FieldInfo fieldInfo = typeof(T).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

            BindableProperty<U> propertyValue = GetPropertyValue<U>(name, viewModel, fieldInfo);

            if (propertyValue != null)
            {
                // Removing a handler takes off one subscription; one added twice needs two UnBind
                // calls.
                propertyValue.OnValueChanged -= valueChangedHandler;
            }
            else
            {
                Debug.LogError(string.Format("没有找到属性： '{0}.{1}'", propertyValue, name));
            }
        }
        /// <summary>
        /// 根据属性名在 IViewModel 对象中查找，是否存在该BindableProperty<T>属性
        /// </summary>
        static BindableProperty<U> GetPropertyValue<U>(string name, IViewModel viewModel, FieldInfo fieldInfo)
        {

            // The as cast gives null when the field holds another type, for example a
            // BindableProperty<int> read with U as string.
            BindableProperty<U> obj = fieldInfo == null ? null : fieldInfo.GetValue(viewModel) as BindableProperty<U>;

            if (null == obj)
            {
                Debug.LogError(string.Format("获取属性失败 '{0}.{1}' ", viewModel, name));

                return null;
            }

            return obj;
        }
    }
}
