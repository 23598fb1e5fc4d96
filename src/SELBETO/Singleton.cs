/*
 * Creates the derived type's single instance on first access to Instance and runs OnCreate on it
 * once.
 */
using System;

namespace SELBETO
{
    /// <summary>
    /// 普通单例基类：第一次取 Instance 时创建（可用非公有无参构造）
    /// </summary>
    public abstract class Singleton<T> where T : Singleton<T>
    {
        private static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = (T)Activator.CreateInstance(typeof(T), true);
                    // The field is set first, so reading Instance inside OnCreate returns this
                    // object rather than creating another.
                    mInstance.OnCreate();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 创建后调用一次
        /// </summary>
        public virtual void OnCreate()
        {
        }
    }
}
