/*
 * Loads scenes, assets and prefab instances either from Resources or from bundles held by a shared
 * AssetBundleLoader, with IsResourceLoad choosing between them. In bundle mode, an asset path is
 * first turned into a bundle name through the loader's asset-name map, and the asset is then read
 * from that bundle by the last segment of the path. LoadGameObject instantiates prefabs and can
 * keep the instances in dicGameObject; Clear destroys those instances and empties the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SELBETO
{
    public class AssetLoader
    {
        //使用UnityEditor模拟
        //编辑器模式下直接从Resources中加载资源
        public bool IsResourceLoad = false;

        /// <summary>
        /// 应用的对象
        /// </summary>
        private AssetBundleLoader abLoader;

        //对象池
        //reload时需要clear
        private Dictionary<string, GameObject> dicGameObject = new Dictionary<string, GameObject>();

        /// <summary>
        /// The loader is shared by reference, so bundles loaded here are visible to every other
        /// holder of the same AssetBundleLoader.
        /// </summary>
        public AssetLoader(AssetBundleLoader _abLoader)
        {
            abLoader = _abLoader;
        }

        /// <summary>
        /// 异步 场景加载
        /// </summary>
        public IEnumerator LoadSceneAsyn(string _sceneName, Action<float> _lp = null, Action _lc = null)
        {
            yield return LoadSceneAsyn(_sceneName, LoadSceneMode.Single, _lp, _lc);
        }

        /// <summary>
        /// 异步 场景加载
        /// </summary>
        public IEnumerator LoadSceneAsyn(string _sceneName, LoadSceneMode _lsm, Action<float> _lp = null, Action _lc = null)
        {
            if (!IsResourceLoad)
            {
                // The scene's bundle is found through the asset-name map and is downloaded first
                // only if it is not loaded yet; the same _lp reports bundle progress and then
                // scene progress.
                string _abName = abLoader.GetAssetBundleName(_sceneName);
                if (abLoader.GetAssetBundle(_abName) == null)
                {
                    yield return abLoader.LoadAssetBundleByWWW(_abName, _lp);
                }
            }

            AsyncOperation _asyns = SceneManager.LoadSceneAsync(_sceneName, _lsm);
            // With activation held, Unity stops reported progress at 0.9, so the loop breaks on
            // that value; waiting for isDone alone would never finish.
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
            // WaitForSecondsRealtime ignores Time.timeScale, so the delay still holds while the
            // game is paused; _lc runs only after this delay and the four end-of-frame yields that
            // follow activation.
            yield return new WaitForSecondsRealtime(0.1f);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            _lc?.Invoke();
        }

        /// <summary>
        /// 加载场景
        /// </summary>
		public void LoadScene(string _sceneName,LoadSceneMode _lsm)
        {
            SceneManager.LoadScene(_sceneName, _lsm);
        }

        /// <summary>
        /// 卸载场景
        /// </summary>
        public void UnloadScene(string _sceneName)
        {
            SceneManager.UnloadSceneAsync(_sceneName);
        }

        //场景切换的时候调用
        public void Clear()
        {
            foreach (KeyValuePair<string, GameObject> item in dicGameObject)
            {
                MonoBehaviour.Destroy(item.Value);
            }
            dicGameObject.Clear();
            Util.ClearMemory();
        }



        /// <summary>
        /// 加载资源包
        /// </summary>
        public AssetBundle GetAssetBundleByAsset(string _assetPath)
        {
            return null;
        }

        /// <summary>
        /// 已经加载的资源包中拿出来
        /// </summary>
        /// <param name="_abName"></param>
        /// <returns></returns>
		public AssetBundle GetAssetBundleByName(string _abName)
        {
            return abLoader.GetAssetBundle(_abName);
        }

        /// <summary>
        /// 从AB包中加载资源
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_path"></param>
        /// <returns></returns>
        public T LoadAsset<T>(string _path) where T : UnityEngine.Object
        {
            if (!IsResourceLoad)
            {
                // An unknown path maps to an empty bundle name, which GetAssetBundle treats as not
                // loaded, so the warning and null below follow.
                AssetBundle _ab = GetAssetBundleByName(abLoader.GetAssetBundleName(_path));
                if (_ab == null)
                {
                    Debug.LogWarning(_path + "该资源所在的资源包没有找到，请检查路径！");
                    return null;
                }
                // Assets are looked up in the bundle by the text after the last '/':
                // Prefabs/UI/Button becomes Button. A path with no '/' is used whole, because
                // LastIndexOf returns -1 and the substring starts at 0.
                string _short = _path.Substring(_path.LastIndexOf("/") + 1);
                return _ab.LoadAsset<T>(_short);
            }
            return Resources.Load<T>(_path);
        }

        /// <summary>
        /// 加载物体
        /// </summary>
        public GameObject LoadGameObject(string _path, bool _isCache = false)
        {
            // A cached path returns the same instance on every call, whatever _isCache says,
            // rather than a new clone.
            if (dicGameObject.ContainsKey(_path))
            {
                return dicGameObject[_path];
            }
            GameObject _o = LoadAsset<GameObject>(_path);
            if (_o == null)
            {
                return null;
            }
            //这里先克隆出来
            GameObject _clone = GameObject.Instantiate(_o);
            //把_clone放入对象池当中去
            if (_isCache)
            {
                // Only cached clones are tracked. Uncached ones belong to the caller to destroy,
                // and Clear never sees them.
                dicGameObject.Add(_path, _clone);
            }
            return _clone;
        }

        /// <summary>
        /// 加载所有资源包对象
        /// </summary>
        public T[] LoadAllAssets<T>(string _path) where T : UnityEngine.Object
        {
            if (!IsResourceLoad)
            {
                // In bundle mode _path is a bundle name; in Resources mode it is a folder path for
                // Resources.LoadAll.
                AssetBundle _ab = GetAssetBundleByName(_path);
                if (_ab == null)
                {
                    Debug.LogWarning(_path + "该资源包没有找到，请检查路径！");
                    return null;
                }
                return _ab.LoadAllAssets<T>();
            }
            return Resources.LoadAll<T>(_path);
        }

        /// <summary>
        /// 获取所有资源名
        /// </summary>
        public string[] GetAllAssetNames(string _path)
        {
            // Reads only from loaded bundles, whatever IsResourceLoad says.
            AssetBundle _ab = GetAssetBundleByName(_path);
            if (_ab == null)
            {
                Debug.LogWarning(_path + "该资源包没有找到，请检查路径！");
                return null;
            }
            return _ab.GetAllAssetNames();
        }
    }
}
