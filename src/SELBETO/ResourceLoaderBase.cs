/*
 * Abstract base that joins the MonoSingleton<U> base with two initialisation hooks that every
 * resource loader must implement: IEInitialize as a coroutine and Initial as a plain call.
 * OnCreate only forwards to the base.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SELBETO
{
    /// <summary>
    /// 资源设置基类
    /// </summary>
    /// <typeparam name="U"></typeparam>
    public abstract class ResourceLoaderBase<U> : MonoSingleton<U> where U : MonoSingleton<U>
    {
        /// <summary>
        /// 创建创始
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
        }

        public abstract IEnumerator IEInitialize();
        public abstract void Initial();
    }
}
