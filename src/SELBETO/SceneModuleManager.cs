/*
 * Singleton manager whose two init hooks each call SceneController.Instance.OnInit, which creates
 * the controller and binds its scene codes. Disabling it disposes the singleton.
 */
using UnityEngine;
using SELBETO.Flow;

namespace SELBETO {
    public class SceneModuleManager : ManageBase, ISingleton
    {
        public static SceneModuleManager Instance { get { return MonoSingletonProperty<SceneModuleManager>.Instance; } }
        public void Dispose()
        {
            MonoSingletonProperty<SceneModuleManager>.Dispose();
        }

        /// <summary>
        /// 单例初始化
        /// </summary>
        public void OnSingletonInit()
        {
            SceneController.Instance.OnInit();
        }

        public void OnCreate()
        {
            SceneController.Instance.OnInit();
        }

        private void OnDisable()
        {
            Dispose();
        }
    }
}
