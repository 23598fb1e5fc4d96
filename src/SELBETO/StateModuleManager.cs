/*
 * Singleton manager with empty init hooks, which StateManager returns as its ControlBase instance.
 * Disabling it disposes the singleton.
 */
using UnityEngine;

namespace SELBETO
{
    public class StateModuleManager : ManageBase, ISingleton
    {
        public static StateModuleManager Instance { get { return MonoSingletonProperty<StateModuleManager>.Instance; } }
        public void Dispose()
        {
            MonoSingletonProperty<StateModuleManager>.Dispose();
        }

        public void OnCreate()
        {
        }

        /// <summary>
        /// 单例初始化
        /// </summary>
        public void OnSingletonInit()
        {
        }

        private void OnDisable()
        {
            Dispose();
        }
    }
}
