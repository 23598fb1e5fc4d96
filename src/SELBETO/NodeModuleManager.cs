/*
 * Node-area hub for ManagerCenter area 2. Both init hooks call NodeControllor.Instance.OnInit, so
 * starting this manager also binds the node controller, and a repeated call adds no second
 * subscription.
 */
using Loxodon.Framework.Bundles;
using UnityEngine;

namespace SELBETO
{
    [MonoSingletonPath("[模块管理器]/NodeModuleManager")]
    public class NodeModuleManager : ManageBase, ISingleton, System.IDisposable
    {
        public static NodeModuleManager Instance => MonoSingletonProperty<NodeModuleManager>.Instance;

        public void Dispose()
        {
            MonoSingletonProperty<NodeModuleManager>.Dispose();
        }

        public void OnCreate()
        {
            NodeControllor.Instance.OnInit();
        }
        public void OnSingletonInit()
        {
            NodeControllor.Instance.OnInit();
        }

        private void OnDisable()
        {
            Dispose();
        }
    }
}
