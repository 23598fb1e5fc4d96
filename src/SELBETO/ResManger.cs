/*
 * Forwards scene-loading calls to whichever IResLoad SimpleContext returns, looking it up again on
 * every call.
 */
using System;
using System.Collections;
using UnityEngine.SceneManagement;

namespace SELBETO.AppFacade
{
    /// <summary>
    /// 资源加载门面：转发给 SimpleContext 中注册的 IResLoad
    /// </summary>
    public static class ResManger
    {
        private static IResLoad ResLoad
        {
            get
            {
                IResLoad _resLoad = SimpleContext.Get<IResLoad>();
                // An unregistered loader fails here with a clear message instead of a null
                // reference in the forwarded call.
                if (_resLoad == null)
                {
                    throw new InvalidOperationException("IResLoad 未注册");
                }
                return _resLoad;
            }
        }

        public static void SetLocalResource(bool _isLocalResource = true)
        {
            ResLoad.SetLocalResource(_isLocalResource);
        }

        /// <summary>
        /// Nothing here iterates the returned enumerator; the caller has to run it, for example as
        /// a coroutine.
        /// </summary>
        public static IEnumerator LoadSceneAsyn(string _sceneName, LoadSceneMode _lsm, Action<float> _lp = null, Action _lc = null)
        {
            return ResLoad.LoadSceneAsyn(_sceneName, _lsm, _lp, _lc);
        }

        public static void UnloadScene(string _sceneName)
        {
            ResLoad.UnloadScene(_sceneName);
        }
    }
}
