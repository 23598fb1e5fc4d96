/*
 * Camera-area hub: a ManageBase singleton whose inherited code table CameraControlManager fills
 * through Bind and ManagerCenter reads for area code 1. Its init hooks are empty, so nothing here
 * starts the controller.
 */
using UnityEngine;
using Loxodon.Framework.Bundles;

namespace SELBETO
{
    [MonoSingletonPath("[模块管理器]/CameraModuleManager")]
    public class CameraModuleManager : ManageBase, ISingleton, System.IDisposable
    {
        public static CameraModuleManager Instance => MonoSingletonProperty<CameraModuleManager>.Instance;

        public void Dispose()
        {
            MonoSingletonProperty<CameraModuleManager>.Dispose();
        }

        public void OnCreate()
        {
        }

        public void OnSingletonInit()
        {
        }

        private void OnDisable()
        {
            Dispose();
        }
    }
}
