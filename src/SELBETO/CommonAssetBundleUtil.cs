/*
 * Data types for the two bundle indexes. AssetBundleInfo entries, parsed from the JSON config into
 * AssetBundleConfig, tie a key to the bundle file to download and to a type tag. AssetInfo lists
 * packed into manifest bundles map each asset path to the bundle key it lives in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    [Serializable]
    public class AssetInfo
    {
        public string AssetName;
        public string BundleName;

        public AssetInfo(string _assetName, string _bundleName)
        {
            AssetName = _assetName;
            BundleName = _bundleName;
        }
    }

    [Serializable]
    public class AssetInfoList : ScriptableObject
    {
        public List<AssetInfo> AssetInfos = new List<AssetInfo>();
    }

    /// <summary>
    /// 加密资源包还原
    /// </summary>
    [Serializable]
    public class AssetBundleInfo
    {
        public string AssetName;
        public string BundleName;
        /// <summary>
        /// ResMgr.LoadManifest treats entries whose ABType is "mf" as manifest bundles.
        /// </summary>
        public string ABType;

        public AssetBundleInfo(string _assetName, string _bdName, string _type)
        {
            AssetName = _assetName;
            BundleName = _bdName;
            ABType = _type;
        }
    }

    public class AssetBundleConfig
    {
        public List<AssetBundleInfo> assetBundleInfos = new List<AssetBundleInfo>();
    }

    /// <summary>
    /// 加密资源包加载
    /// </summary>
    [Serializable]
    public class EncryptBundleConfig : ScriptableObject
    {
        public List<AssetBundleInfo> assetBundleInfos = new List<AssetBundleInfo>();
    }
}
