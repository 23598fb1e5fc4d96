/*
 * UI-area hub for ManagerCenter area 0. Both init hooks call UIControlManager.Instance.OnInit, so
 * starting this manager binds the UI controller's ten codes, and repeated calls add no second
 * subscription.
 */
using UnityEngine;

namespace SELBETO
{
    [MonoSingletonPath("[模块管理器]/UIModuleManager")]
    public class UIModuleManager : ManageBase, ISingleton, System.IDisposable
    {
        public static UIModuleManager Instace => MonoSingletonProperty<UIModuleManager>.Instance;

        public void Dispose()
        {
            MonoSingletonProperty<UIModuleManager>.Dispose();
        }

        public void OnCreate()
        {
            UIControlManager.Instance.OnInit();
        }
        public void OnSingletonInit()
        {
            UIControlManager.Instance.OnInit(); 
        }

        private void OnDisable()
        {
            Dispose();
        }
    }
}
