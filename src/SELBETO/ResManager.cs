using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 本地资源管理器：从 Resources 读取资源
    /// </summary>
    public class ResManager : MonoSingleton<ResManager>
    {
        /// <summary>
        /// Loads the asset at a Resources path; null (with a warning) when there is none.
        /// </summary>
        public T LoadResource<T>(string _path) where T : Object
        {
            T _asset = Resources.Load<T>(_path);
            if (_asset == null)
            {
                Debug.LogWarning("资源不存在：" + _path);
            }
            return _asset;
        }
    }
}
