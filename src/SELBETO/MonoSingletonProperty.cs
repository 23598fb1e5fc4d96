using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 属性式Mono单例：实现 ISingleton 的 MonoBehaviour 通过它取得唯一实例
    /// </summary>
    public static class MonoSingletonProperty<T> where T : MonoBehaviour, ISingleton
    {
        private static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    // Stored before OnCreate, so an OnCreate that reaches Instance again gets
                    // this one.
                    mInstance = MonoSingletonCreator.CreateMonoSingleton<T>();
                    mInstance.OnCreate();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 释放单例：销毁其物体，下次取 Instance 时重新创建
        /// </summary>
        public static void Dispose()
        {
            if (mInstance == null)
            {
                return;
            }
            GameObject go = mInstance.gameObject;
            // Cleared first: the OnDisable that Destroy triggers calls Dispose again.
            mInstance = null;
            Object.Destroy(go);
        }
    }
}
