/*
 * Static shortcuts that load from Resources and, for prefabs, return a fresh instance.
 */
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 资源方式
    /// Resources方式加载方式
    /// </summary>
    public class ResKit
    {
        public static T LoadAsset<T>(string _path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(_path);
        }

        public static GameObject LoadGameObject(string _path)
        {
            var _asset = LoadAsset<GameObject>(_path);
            // Each call clones again; nothing is cached.
            var _obj = GameObject.Instantiate(_asset);
            return _obj;
        }
    }
}
