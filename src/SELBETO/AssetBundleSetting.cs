using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// AssetBundleLoader loads this from Resources under the name AssetBundleSetting.
    /// </summary>
    [System.Serializable]
    public class AssetBundleSetting : ScriptableObject
    {
        /// <summary>
        /// 路径
        /// </summary>
        public string Path;

        /// <summary>
        /// AB包加密KEY
        /// </summary>
        public string EncryptKey;

        /// <summary>
        /// AB包加密lv
        /// </summary>
        public string EncryptIV;
    }
}
