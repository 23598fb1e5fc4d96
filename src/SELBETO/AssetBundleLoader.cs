/*
 * Downloads encrypted asset bundles and keeps them loaded by name. The constructor reads the path,
 * key and IV from the AssetBundleSetting resource. LoadConfig then fills dicEncryptBundle from a
 * JSON config, and it must run first because LoadAssetBundleByWWW looks up each requested name
 * there to find the bundle file. Fetched bytes are decrypted, turned into an AssetBundle and
 * stored in dicAssetBundle, which GetAssetBundle, RemoveAssetBundle and the other lookups read.
 * dicAssetName is filled from outside through AddAssetName and maps asset paths to the names used
 * as dicAssetBundle keys.
 */
using DG.Tweening.Plugins;
using Loxodon.Log;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


namespace SELBETO
{
    /// <summary>
    /// 资源包加载类
    /// </summary>
    public class AssetBundleLoader
    {
        /// <summary>
        /// 包含资源信息（包）
        /// </summary>
        private AssetBundleSetting abSetting;

        /// <summary>
        /// 资源加载路径
        /// </summary>
        private string loadPath;

        /// <summary>
        /// 资源列表：加载配置文件asset
        /// Key[资源文件short路径名]        Value[资源包内容]
        /// Path/Name                      Name
        /// </summary>
        public Dictionary<string, AssetBundleInfo> dicEncryptBundle = new Dictionary<string, AssetBundleInfo>();

        /// <summary>
        /// 已经加载好的资源包
        /// Key[包名]   Vlaue[资源]
        /// </summary>
        public Dictionary<string, AssetBundle> dicAssetBundle = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// 资源列表：加载配置文件asset
        /// Key[资源文件名]         Value[资源包名]
        /// Name                   PD/Name
        /// </summary>
        public Dictionary<string, string> dicAssetName = new Dictionary<string, string>();

        /// <summary>
        /// 加密key
        /// </summary>
        private string key = "000000";

        /// <summary>
        /// 加密iv
        /// </summary>
        private string iv = "000000";

        public AssetBundleLoader()
        {
            // Resources.Load looks for an asset of type AssetBundleSetting named
            // AssetBundleSetting inside a Resources folder; key, iv and loadPath all come from it.
            abSetting = Resources.Load<AssetBundleSetting>("AssetBundleSetting");
            if (abSetting == null)
            {
                Debug.LogError("AssetBundleLoader 初始化失败！");
            }
            key = abSetting.EncryptKey;
            iv = abSetting.EncryptIV;
            loadPath = abSetting.Path;
        }

        /// <summary>
        /// 加载资源包配置文件
        /// </summary>
        public IEnumerator LoadConfig(string _file, Action _action = null)
        {
            // GetAssetBundlePath returns a prefix, and the file name is appended to it directly
            // with no separator added.
            string _filePath = GetAssetBundlePath() + _file;
            WWW _configWWW = new WWW(_filePath);
            yield return _configWWW;

            // An empty body counts as failure just like a request error; _action still runs below
            // in both cases, so the callback alone does not tell success from failure.
            if (_configWWW.error == null && !string.IsNullOrEmpty(_configWWW.text))
            {
                AssetBundleConfig _abConfig = JsonUtility.FromJson<AssetBundleConfig>(_configWWW.text);
                for (int i = 0; i < _abConfig.assetBundleInfos.Count; i++)
                {
                    // Entries are keyed by AssetName, and Dictionary.Add throws on a key already
                    // present, so names must be unique across every config loaded into this
                    // instance.
                    dicEncryptBundle.Add(_abConfig.assetBundleInfos[i].AssetName, _abConfig.assetBundleInfos[i]);
                }
            }
            else
            {
                Debug.LogError("配置文件下载错误：" + _configWWW.error);
            }
            _action?.Invoke();
        }

        public IEnumerator LoadData(string _file, Action<string> _action)
        {
            // Unlike LoadConfig, _file is used as the full URL with no base path prefixed.
            WWW _configWWW = new WWW(_file);
            yield return _configWWW;
            
                // _action runs only on success; on an error nothing is called or logged, so
                // callers get no callback then.
                if (_configWWW.error == null)
                {
                    _action?.Invoke(_configWWW.text);
                }

        }

        /// <summary>
        /// 通过WWW类加载资源包
        /// </summary>
        /// <param name="_abName">所需加载资源包名称</param>
        public IEnumerator LoadAssetBundleByWWW(string _abName, Action<float> _lp = null, Action _lc = null)
        {
            // A bundle already in dicAssetBundle ends the coroutine at once, before either
            // callback is invoked.
            if (dicAssetBundle.ContainsKey(_abName))
            {
                yield break;
            }
            // _abName is a dicEncryptBundle key, not a file name; the indexer below throws
            // KeyNotFoundException for a name LoadConfig never added, and the file requested is
            // that entry's BundleName.
            Debug.Log(_abName);
            //开始加载
            string _filePath = GetAssetBundlePath() + dicEncryptBundle[_abName].BundleName;
            Debug.Log(_filePath);
            WWW _abwww = new WWW(_filePath);
            // Progress is polled once per frame while downloading, and a final 1 is sent after
            // isDone so listeners end at full.
            while (!_abwww.isDone)
            {
                _lp?.Invoke(_abwww.progress);
                yield return null;
            }
            _lp?.Invoke(1);
            yield return _abwww;
            if (_abwww.error == null)
            {  
                //解密资源包
                float _startT = Time.realtimeSinceStartup;
                // The downloaded bytes are passed through EncryUtil.DESDecrypt with the key and iv
                // from the setting, and the result is loaded straight from memory.
                byte[] _decryptBytes = EncryUtil.DESDecrypt(_abwww.bytes, key, iv);
                float _endT = Time.realtimeSinceStartup;
                Debug.Log("解密耗时：" + (_endT - _startT));
                AssetBundle _bundle = AssetBundle.LoadFromMemory(_decryptBytes);
                // The bundle is stored under the requested name, so later GetAssetBundle lookups
                // use that name and not the file name.
                dicAssetBundle.Add(_abName, _bundle);
            }
            else
            {
                Debug.LogError("资源下载错误：" + _abwww.error);
            }
            // _lc runs after a success and after a download error alike.
            _lc?.Invoke();
        }

        /// <summary>
        /// 通过WWW类加载资源包
        /// </summary>
        /// <param name="_abName">所需加载资源包名称列表</param>
        public IEnumerator LoadAssetBundlesByWWW(string[] _abName, Action<float> _lp = null, Action _lc = null)
        {
            //临时用来过度计算进度的变量
            float _progress = 0;
            float _tmp = 0;
            //遍历所有包
            for (int i = 0; i < _abName.Length; i++)
            {
                yield return LoadAssetBundleByWWW(_abName[i], (p) =>
                {
                    // Each bundle adds its share to the total. With 4 names, while the second
                    // bundle is at p = 0.5, _tmp is 0.25 and _progress is 0.25 + 0.5 / 4 = 0.375.
                    _progress = _tmp + p / _abName.Length;
                    _lp?.Invoke(_progress);

                }, () =>
                {
                    // Once a bundle finishes, the completion callback moves the base up by one
                    // bundle's share.
                    _tmp += 1.0f / _abName.Length;
                });
            }
            // An empty array skips the loop and calls _lc straight away.
            _lc?.Invoke();
        }

        /// <summary>
        /// 获取资源包加载目录（Encrypt_Bundle文件夹下）
        /// </summary>
        public string GetAssetBundlePath()
        {
            if (string.IsNullOrEmpty(loadPath))
            {
                Debug.LogError("资源加载地址错误！");
            }
            if (loadPath.Contains("http://") || loadPath.Contains("https://"))
            {
                return loadPath;
            }
            return "file:///" + PathUtil.GetStreamingAssetsPath() + loadPath;
        }

        /// <summary>
        /// 添加到资源列表里
        /// </summary>
        public void AddAssetBundle(string _abName, AssetBundle _bundle)
        {
            // The first bundle registered under a name is kept; a later call with the same name is
            // ignored.
            if (!dicAssetBundle.ContainsKey(_abName))
            {
                dicAssetBundle.Add(_abName, _bundle);
            }
        }

        /// <summary>
        /// 查找缓存中的AsstBundles，AssetBundle进行获取
        /// </summary>
        public AssetBundle GetAssetBundle(string _abName)
        {
            // A missing name gives null with a warning rather than throwing; RemoveAssetBundle and
            // AssetLoader.LoadSceneAsyn rely on that null.
            if (!dicAssetBundle.ContainsKey(_abName))
            {
                Debug.LogWarning("资源包：" + _abName + "不存在！可能还未加载！");
                return null;
            }
            return dicAssetBundle[_abName];
        }

        /// <summary>
        /// 根据资源包名移除指定的AssetBundle资源包对象
        /// </summary>
        public void RemoveAssetBundle(string _abName)
        {
            AssetBundle _bundle = GetAssetBundle(_abName);
            if (_bundle == null)
            {
                return;
            }
            // Unload(true) also destroys objects already loaded from the bundle, so instances
            // still using them lose those assets.
            _bundle.Unload(true);
            dicAssetBundle.Remove(_abName);
        }

        /// <summary>
        /// 移除所有加载的资源包对象
        /// </summary>
        public void RemoveAllAssetBundle()
        {
            foreach (var item in dicAssetBundle)
            {
                // Every bundle is unloaded with true before the dictionary is emptied, so no entry
                // is left pointing at an unloaded bundle.
                item.Value.Unload(true);
            }
            dicAssetBundle.Clear();
        }

        /// <summary>
        /// 根据资源名获取对应的加密资源包名
        /// 资源包资源列表缓存在dicEncryptBundle集合里
        /// </summary>
        /// <param name="_bundleName">资源名</param>
        public string GetEncryptBundleName(string _bundleName)
        {
            // An unknown name returns an empty string, not null.
            if (dicEncryptBundle.ContainsKey(_bundleName))
            {
                return dicEncryptBundle[_bundleName].BundleName;
            }
            return "";
        }

        /// <summary>
        /// 添加到资源列表里
        /// </summary>
        /// <param name="_key">资源短路劲</param>
        /// <param name="_value">资源包名</param>
        public void AddAssetName(string _key, string _value)
        {
            // The first mapping wins; a later call with the same asset path is silently ignored.
            if (!dicAssetName.ContainsKey(_key))
            {
                dicAssetName.Add(_key, _value);
            }
        }

        /// <summary>
        /// 获取资源包的名称
        /// </summary>
        /// <param name="_assetName">资源短路劲</param>
        public string GetAssetBundleName(string _assetName)
        {
            // An unknown path gives an empty string, and callers pass that on as a bundle name.
            if (dicAssetName.ContainsKey(_assetName))
            {
                return dicAssetName[_assetName];
            }
            return "";
        }

        /// <summary>
        /// 资源是否存在于资源包缓存
        /// </summary>
        public bool IsInAssetBundleCache(string _assetName)
        {
            // Whatever the parameter name says, this tests dicAssetBundle keys, which are the
            // names of loaded bundles.
            if (dicAssetBundle.ContainsKey(_assetName))
            {
                return true;
            }
            return false;
        }
    }
}
