/*
 * Two implementations of IResLoad built on ResourceLoaderBase. ResourceLoader reads everything
 * from Resources; its bundle and removal methods load nothing, and its progress callbacks jump
 * straight to 1. ResMgr drives the bundle pipeline: OnCreate builds one AssetBundleLoader and an
 * AssetLoader that shares it, LoadConfig fills the bundle index, and LoadManifest downloads the
 * manifest bundles and fills the asset-to-bundle map. Only after both have run do LoadAsset,
 * LoadGameObject and scene loads find bundled content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SELBETO
{
    public class ResourceLoader : ResourceLoaderBase<ResourceLoader>, IResLoad
    {
        public T[] GetAllAssetObjects<T>(string _abName) where T : UnityEngine.Object
        {
            // Here _abName is used as a Resources folder path, not a bundle name.
            return Resources.LoadAll<T>(_abName);
        }

        public override IEnumerator IEInitialize()
        {
            yield return null;
        }

        public override void Initial()
        {
        }

        public T LoadAsset<T>(string _assetNPath) where T : UnityEngine.Object
        {
            return Resources.Load<T>(_assetNPath);
        }

        public UnityEngine.Object LoadAsset(string _assetNPath)
        {
            return Resources.Load(_assetNPath);
        }

        public IEnumerator LoadAssetAsyn(string _assetName, Action<float> _lp = null, Action<object> _lc = null)
        {
            // Loads synchronously, then waits one frame before reporting progress 1 and passing
            // the result, which is null when nothing is found.
            UnityEngine.Object _asset = LoadAsset(_assetName);
            yield return null;
            _lp?.Invoke(1);
            _lc?.Invoke(_asset);
        }

        public IEnumerator LoadAssetBundle(string _abName, Action<float> _lp = null, Action _lc = null)
        {
            // Nothing is loaded: progress is reported as 1 at once, and _lc follows one frame
            // later.
            _lp?.Invoke(1);
            yield return null;
            _lc?.Invoke();
        }

        /// <summary>
        /// 加载多个资源包
        /// </summary>
        public IEnumerator LoadAssetBundles(string[] _abNames, Action<float> _lp = null, Action _lc = null)
        {
            _lp?.Invoke(1);
            yield return null;
            _lc?.Invoke();
        }

        public GameObject LoadGameObject(string _path)
        {
            GameObject _asset = LoadAsset<GameObject>(_path);
            // A missing prefab returns null instead of reaching Instantiate.
            if (_asset == null)
            {
                return null;
            }

            var _obj = GameObject.Instantiate(_asset);
            return _obj;
        }

        public IEnumerator LoadSceneAsyn(string _sceneName, Action<float> _lp = null, Action _lc = null)
        {
            yield return LoadSceneAsyn(_sceneName, LoadSceneMode.Single, _lp, _lc);
        }

        public IEnumerator LoadSceneAsyn(string _sceneName, LoadSceneMode _lsm = LoadSceneMode.Single, Action<float> _lp = null, Action _lc = null)
        {
            var _asyns = SceneManager.LoadSceneAsync(_sceneName, _lsm);
            // Activation is held as in AssetLoader, so progress stops at 0.9 until
            // allowSceneActivation is set, and the loop breaks on that value.
            _asyns.allowSceneActivation = false;
            while (!_asyns.isDone)
            {
                _lp?.Invoke(_asyns.progress);
                if (_asyns.progress >= 0.9f)
                {
                    break;
                }
                yield return null;
            }
            _lp?.Invoke(1);
            _asyns.allowSceneActivation = true;
            // _lc waits for a 0.1 s real-time delay and four end-of-frame yields after activation
            // is allowed.
            yield return new WaitForSecondsRealtime(0.1f);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            _lc?.Invoke();
        }

        public void RemoveAllAssetBundle()
        {

        }

        public void RemoveAssetBundle(string _abName)
        {
        }

        public void SetLocalResource(bool _isLocalResource = true)
        {
        }

        public void UnloadScene(string _sceneName)
        {
            SceneManager.UnloadSceneAsync(_sceneName);
        }
    }

    /// <summary>
    /// 个人 资源加载器
    /// </summary>
    public class ResMgr : ResourceLoaderBase<ResMgr>, IResLoad
    {
        /// <summary>
        /// 应用框架实例
        /// </summary>
        private AssetBundleLoader abLoader;

        /// <summary>
        /// 应用框架资源实例
        /// </summary>
        private AssetLoader assetLoader;


        // 预设集
        Dictionary<string, string> dicAssetPath = new Dictionary<string, string>();

        /// <summary>
        /// 初始化
        /// </summary>
        public override void OnCreate()
        {
            // Both loaders are created here and the loading methods all go through them, so none
            // of them works before OnCreate runs.
            abLoader = new AssetBundleLoader();
            assetLoader = new AssetLoader(abLoader);
        }

        /// <summary>
        /// 强制以不加载AssetBundle的模式进行开发时
        /// </summary>
        /// <param name="_isLocalResource">true强制以本地资源模式，false不强制</param>
        public void SetLocalResource(bool _isLocalResource = true)
        {
            // The switch affects asset and scene loads through the shared AssetLoader; bundles
            // already loaded stay in memory.
            assetLoader.IsResourceLoad = _isLocalResource;
        }

        /// <summary>
        /// 加载资源打包配置信息
        /// </summary>
        public IEnumerator LoadConfig(string _file)
        {
            // The callback only logs. AssetBundleLoader reports a failed download itself, and this
            // coroutine finishes either way.
            yield return abLoader.LoadConfig(_file, () =>
            {
                Debug.Log("加载配置文件完毕！");
            });
        }

        //1.
        /// <summary>
        /// 应用下载完， 
        /// 加载资源清单配置文件Json
        /// </summary>
        public IEnumerator LoadManifest(Action<float> _lp = null)
        {
            List<string> _manifestList = new List<string>();
            // Manifest bundles are the config entries tagged "mf", so LoadConfig must have run
            // first; otherwise the list is empty and nothing is indexed.
            foreach (KeyValuePair<string, AssetBundleInfo> item in abLoader.dicEncryptBundle)
            {
                if (item.Value.ABType == "mf")
                {
                    _manifestList.Add(item.Key);
                }
            }
            Debug.Log("开始内部加载_manifestList11111111111111！！！！");
            //通过WWW技术加载资源列表中的资源     Config/Manifest/部分打进xxx.unity3d里
            yield return abLoader.LoadAssetBundlesByWWW(_manifestList.ToArray(), _lp);
            Debug.Log("内部加载完成_manifestList11111111111111！！！！");

            // Each manifest bundle must hold an AssetInfoList asset named exactly like its config
            // key, and the list is read from the bundle stored under that key.
            for (int i = 0; i < _manifestList.Count; i++)
            {
                //加载的AssetInfoList内包含着打入AssetBundle包中的资源信息
                AssetInfoList _ai = abLoader.GetAssetBundle(_manifestList[i]).LoadAsset<AssetInfoList>(_manifestList[i]);
                for (int j = 0; j < _ai.AssetInfos.Count; j++)
                {
                    //_ai.AssetInfos[j].AssetName   Prefab/1.0/Prefabs/GameManager
                    //_ai.AssetInfos[j].BundleName  pd

                    string _path = _ai.AssetInfos[j].AssetName;
                    string _shortPath = "";

                    // The short path is the part after the last '/', so UI/Panels/Login gives
                    // Login; a name without '/' is used as is.
                    if (_ai.AssetInfos[j].AssetName.Contains("/"))
                    {
                        _shortPath = _path.Substring(_path.LastIndexOf("/") + 1);
                    }
                    else
                    {
                        _shortPath = _ai.AssetInfos[j].AssetName;
                    }

                    // Short paths can collide across folders. The first full path is kept, and
                    // later ones only log a warning.
                    if (!dicAssetPath.ContainsKey(_shortPath))
                    {
                        dicAssetPath.Add(_shortPath, _path);
                    }
                    else
                    {
                        Debug.LogWarning("有重复ID" + _shortPath);
                    }
                    // Maps the full asset path to its bundle key. AssetLoader.LoadAsset resolves
                    // paths through this map, and a repeated path keeps its first bundle without a
                    // warning.
                    abLoader.AddAssetName(_ai.AssetInfos[j].AssetName, _ai.AssetInfos[j].BundleName);
                }
            }
            Debug.Log("加载资源列表配置文件完成！");
        }

        //2.
        /// <summary>
        /// 加载单个资源包方法
        /// </summary>
        /// <param name="_bdName">加载资源包名称</param>
        public IEnumerator LoadAssetBundle(string _bdName, Action<float> _lp = null, Action _lc = null)
        {
            yield return abLoader.LoadAssetBundleByWWW(_bdName, _lp, _lc);
        }

        /// <summary>
        /// 加载多个资源包方法
        /// </summary>
        /// <param name="_list">加载资源包名称列表</param>
        public IEnumerator LoadAssetBundles(string[] _list, Action<float> _lp = null, Action _lc = null)
        {
            yield return abLoader.LoadAssetBundlesByWWW(_list, _lp, _lc);
        }

        /// <summary>
        /// 异步加载场景
        /// </summary>
        /// <param name="_sceneName">场景名称</param>
        public IEnumerator LoadSceneAsyn(string _sceneName, Action<float> _lp = null, Action _lc = null)
        {
            yield return LoadSceneAsyn(_sceneName, LoadSceneMode.Single, _lp, _lc);
        }

        public IEnumerator LoadSceneAsyn(string _sceneName, LoadSceneMode _lsm = LoadSceneMode.Single, Action<float> _lp = null, Action _lc = null)
        {
            // A null or empty name is only logged, and no scene load is started.
            if (!string.IsNullOrEmpty(_sceneName))
                yield return assetLoader.LoadSceneAsyn(_sceneName, _lsm, _lp, _lc);
            else Debug.LogWarning(_sceneName + "场景名称为空！");
        }

        public void UnloadScene(string _sceneName)
        {
            if (string.IsNullOrEmpty(_sceneName))
            {
                return;
            }
            assetLoader.UnloadScene(_sceneName);
        }

        //4.
        /// <summary>
        /// 加载常见物体
        /// </summary>
        public GameObject LoadGameObject(string _path)
        {
            // Uses the default _isCache of false, and the AssetLoader is private to this class, so
            // each call returns a new, uncached clone.
            return assetLoader.LoadGameObject(_path);
        }

        //5.
        /// <summary>
        /// 加载常见资源对象
        /// </summary>
        public T LoadAsset<T>(string _assetName) where T : UnityEngine.Object
        {
            return assetLoader.LoadAsset<T>(_assetName);
        }

        /// <summary>
        /// 加载常见资源对象
        /// </summary>
        public UnityEngine.Object LoadAsset(string _assetNPath)
        {
            return assetLoader.LoadAsset<UnityEngine.Object>(_assetNPath);
        }

        public IEnumerator LoadAssetAsyn(string _assetName, Action<float> _lp = null, Action<object> _lc = null)
        {
            // Loads synchronously and waits a frame before the callbacks, the same way
            // ResourceLoader.LoadAssetAsyn does.
            UnityEngine.Object _asset = LoadAsset(_assetName);
            yield return null;
            _lp?.Invoke(1);
            _lc?.Invoke(_asset);
        }

        /// <summary>
        /// 获取资源包中的所有Assets资源
        /// </summary>
        /// <typeparam name="T">资源对象类型</typeparam>
        /// <param name="_abName">资源包名称</param>
        /// <returns></returns>
        public T[] GetAllAssetObjects<T>(string _abName) where T : UnityEngine.Object
        {
            // In bundle mode _abName must be the key of a loaded bundle; in Resources mode it is
            // read as a folder.
            return assetLoader.LoadAllAssets<T>(_abName);
        }

        /// <summary>
        /// 获取所有资源名
        /// </summary>
        public string[] GetAllAssetNames(string _abName)
        {
            return assetLoader.GetAllAssetNames(_abName);
        }

        /// <summary>
        /// 获取资源包实例
        /// </summary>
        /// <param name="_abName">资源包名称</param>
        private AssetBundle GetAssetBundle(string _abName)
        {
            return abLoader.GetAssetBundle(_abName);
        }

        //6.
        /// <summary>
        /// 卸载资源包
        /// </summary>
        public void RemoveAssetBundle(string _abName)
        {
            // Unload(true) inside also destroys assets already loaded from that bundle.
            abLoader.RemoveAssetBundle(_abName);
        }

        //7.
        /// <summary>
        /// 卸载所有资源包
        /// </summary>
        public void RemoveAllAssetBundle()
        {
            abLoader.RemoveAllAssetBundle();
        }

        public IEnumerator LoadData(string _path, Action<string> _action)
        {
            // _path is the full URL. No base path is added, and _action is skipped when the
            // request fails.
            yield return abLoader.LoadData(_path, _action);
        }

        public override void Initial()
        {
        }

        public override IEnumerator IEInitialize()
        {
            yield return null;
        }
    }
}
