using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 服务容器抽象接口
    /// </summary>
    public interface IServiceContainer
    {

        /// <summary>
        /// Exposes only the removal of every registration.
        /// </summary>
        void UnregisterAll();
    }
}
