/*
 * Declares a loader that loads from a path as a coroutine, reporting float progress and passing
 * the result as object.
 */
using System;
using System.Collections;

namespace SELBETO
{
    /// <summary>
    /// 模型加载器接口
    /// </summary>
    public interface IModelLoader
    {
        IEnumerator LoadAsyn(string _path, Action<float> _progress, Action<object> _action = null);

        void Unload(string _bundleID);
    }
}
