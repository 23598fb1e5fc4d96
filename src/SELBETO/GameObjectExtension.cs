using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// GameObject 扩展方法
    /// </summary>
    public static class GameObjectExtension
    {
        /// <summary>
        /// 递归查找子物体 (a name or a "a/b" path), as Util.FindChildTrans. Null when absent.
        /// </summary>
        public static Transform FindChildTrans(this GameObject go, string _childName)
        {
            return Util.FindChildTrans(go, _childName);
        }
    }
}
