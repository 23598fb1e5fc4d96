using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// Mono单例基类：第一次取 Instance 时查找场景中的 T，没有则创建物体并挂上 T
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T mInstance;

        /// <summary>
        /// Set once OnCreate has run on this component, so it runs once per instance.
        /// </summary>
        private bool mCreated;

        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so a new one is made after it.
                if (mInstance == null)
                {
                    mInstance = MonoSingletonCreator.CreateMonoSingleton<T>();
                    if (!mInstance.mCreated)
                    {
                        mInstance.mCreated = true;
                        mInstance.OnCreate();
                    }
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
