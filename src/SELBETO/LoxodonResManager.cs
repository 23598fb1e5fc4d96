using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Loxodon.Framework.Asynchronous;
using Loxodon.Framework.Bundles;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SELBETO
{
    /// <summary>
    /// Loxodon 资源管理器：读取文件夹的 manifest.dat 合并到资源清单，通过 BundleResources 加载资源包、资源与场景
    /// </summary>
    public class LoxodonResManager : MonoSingleton<LoxodonResManager>, IResLoad
    {
        private const string MANIFEST = "manifest.dat";
        /// <summary>
        /// Downloaded bundles of remote folders are kept under the temporary cache in this folder.
        /// </summary>
        private const string REMOTE_CACHE = "RemoteBundles";

        /// <summary>
        /// Every loaded folder's bundles in one manifest. Each bundle's Filename is the full path
        /// (or URL) of its file, so one bundle manager serves every folder.
        /// </summary>
        private BundleManifest manifest;
        private SelbetoMappingPathInfoParser pathInfoParser;
        private BundleManager bundleManager;
        private BundleResources resources;

        /// <summary>
        /// Folder (normalised, ending with "/") to its manifest, in load order. The first one is the
        /// application's own folder loaded by Initial; OnReset keeps it.
        /// </summary>
        private readonly List<KeyValuePair<string, BundleManifest>> folderManifests = new List<KeyValuePair<string, BundleManifest>>();
        private string baseFolder;

        /// <summary>
        /// One reference per loaded bundle, by bundle name (any case).
        /// </summary>
        private readonly Dictionary<string, IBundle> loadedBundles = new Dictionary<string, IBundle>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// In local resource mode every asset comes from Resources and bundles are not used.
        /// </summary>
        private bool isLocalResource;

        public override void OnCreate()
        {
            DontDestroyOnLoad(gameObject);
            manifest = new BundleManifest(new BundleInfo[0], string.Empty);
            pathInfoParser = new SelbetoMappingPathInfoParser(manifest);
            bundleManager = new BundleManager(manifest, string.Empty);
            resources = new BundleResources(pathInfoParser, bundleManager);
        }

        #region 初始化
        /// <summary>
        /// Reads the application's manifest in StreamingAssets, when there is one.
        /// </summary>
        public void Initial()
        {
            baseFolder = NormalizeFolder(PathUtil.GetStreamingAssetsPath());
            if (File.Exists(baseFolder + MANIFEST))
            {
                LoadResource(baseFolder);
            }
        }

        public IEnumerator IEInitialize()
        {
            Initial();
            yield return null;
        }

        public void SetLocalResource(bool _isLocalResource = true)
        {
            isLocalResource = _isLocalResource;
        }

        /// <summary>
        /// Reads a local folder's manifest.dat and adds its bundles. A folder already read is kept.
        /// </summary>
        public void LoadResource(string _folder)
        {
            _folder = NormalizeFolder(_folder);
            if (FindFolder(_folder) != null)
            {
                return;
            }
            string _path = _folder + MANIFEST;
            if (!File.Exists(_path))
            {
                Debug.LogWarning("资源清单不存在：" + _path);
                return;
            }
            AddFolder(_folder, FileUtil.ReadFileNoCompress(_path));
        }

        /// <summary>
        /// Like LoadResource; a folder URL (http://) is read with WWW.
        /// </summary>
        public IEnumerator LoadAsynResource(string _folder)
        {
            _folder = NormalizeFolder(_folder);
            if (FindFolder(_folder) != null)
            {
                yield break;
            }
            if (!IsRemote(_folder))
            {
                LoadResource(_folder);
                yield break;
            }
            using (WWW _www = new WWW(_folder + MANIFEST))
            {
                yield return _www;
                if (!string.IsNullOrEmpty(_www.error))
                {
                    Debug.LogWarning("资源清单加载错误：" + _folder + MANIFEST + "," + _www.error);
                    yield break;
                }
                AddFolder(_folder, _www.text);
            }
        }

        /// <summary>
        /// Unloads every bundle and forgets every folder except the application's own.
        /// </summary>
        public void OnReset()
        {
            RemoveAllAssetBundle();
            for (int i = folderManifests.Count - 1; i >= 0; i--)
            {
                if (folderManifests[i].Key != baseFolder)
                {
                    manifest.RemoveManifest(folderManifests[i].Value);
                    folderManifests.RemoveAt(i);
                }
            }
            pathInfoParser.BundleManifest = manifest;
        }
        #endregion

        #region 场景
        public IEnumerator LoadSceneAsyn(string _sceneName, Action<float> _lp = null, Action _lc = null)
        {
            yield return LoadSceneAsyn(_sceneName, LoadSceneMode.Single, _lp, _lc);
        }

        /// <summary>
        /// A scene listed in a loaded manifest loads from its bundle; any other scene loads by name.
        /// </summary>
        public IEnumerator LoadSceneAsyn(string _sceneName, LoadSceneMode _lsm = LoadSceneMode.Single, Action<float> _lp = null, Action _lc = null)
        {
            string _scenePath = isLocalResource ? null : FindScenePath(_sceneName);
            if (_scenePath != null)
            {
                AssetPathInfo _info = pathInfoParser.Parse(_scenePath);
                if (_info != null)
                {
                    yield return DownloadRemoteBundle(_info.BundleName);
                }
                ISceneLoadingPromise<Scene> _promise = resources.LoadSceneAsync(_scenePath, _lsm);
                while (!_promise.IsDone)
                {
                    if (_lp != null)
                    {
                        _lp(_promise.Progress);
                    }
                    yield return null;
                }
                if (_promise.Exception != null)
                {
                    Debug.LogWarning("场景加载错误：" + _sceneName + "," + _promise.Exception.Message);
                }
            }
            else
            {
                AsyncOperation _operation = SceneManager.LoadSceneAsync(_sceneName, _lsm);
                while (_operation != null && !_operation.isDone)
                {
                    if (_lp != null)
                    {
                        _lp(_operation.progress);
                    }
                    yield return null;
                }
            }
            if (_lp != null)
            {
                _lp(1f);
            }
            if (_lc != null)
            {
                _lc();
            }
        }

        public void UnloadScene(string _sceneName)
        {
            if (!string.IsNullOrEmpty(_sceneName))
            {
                SceneManager.UnloadSceneAsync(_sceneName);
            }
        }
        #endregion

        #region 资源包
        /// <summary>
        /// Loads the bundle named _abName (any case; the name may leave out the file extension).
        /// _lc runs even when there is no such bundle.
        /// </summary>
        public IEnumerator LoadAssetBundle(string _abName, Action<float> _lp = null, Action _lc = null)
        {
            if (!isLocalResource)
            {
                yield return DownloadRemoteBundle(_abName);
                GetOrLoadBundle(_abName, true);
            }
            if (_lp != null)
            {
                _lp(1f);
            }
            yield return null;
            if (_lc != null)
            {
                _lc();
            }
        }

        /// <summary>
        /// Loads the bundles in order; progress is the share of them loaded.
        /// </summary>
        public IEnumerator LoadAssetBundles(string[] _abNames, Action<float> _lp = null, Action _lc = null)
        {
            int _count = _abNames == null ? 0 : _abNames.Length;
            for (int i = 0; i < _count; i++)
            {
                yield return LoadAssetBundle(_abNames[i]);
                if (_lp != null)
                {
                    _lp((i + 1f) / _count);
                }
            }
            if (_count == 0 && _lp != null)
            {
                _lp(1f);
            }
            if (_lc != null)
            {
                _lc();
            }
        }

        public void RemoveAssetBundle(string _abName)
        {
            BundleInfo _info = FindBundle(_abName);
            string _name = _info != null ? _info.Name : _abName;
            IBundle _bundle;
            if (_name != null && loadedBundles.TryGetValue(_name, out _bundle))
            {
                loadedBundles.Remove(_name);
                _bundle.Dispose();
            }
        }

        public void RemoveAllAssetBundle()
        {
            foreach (IBundle _bundle in new List<IBundle>(loadedBundles.Values))
            {
                _bundle.Dispose();
            }
            loadedBundles.Clear();
            bundleManager.UnloadAll();
        }
        #endregion

        #region 资源
        /// <summary>
        /// Loads the asset at _assetName and hands it to _lc (null when there is none).
        /// </summary>
        public IEnumerator LoadAssetAsyn(string _assetName, Action<float> _lp = null, Action<object> _lc = null)
        {
            UnityEngine.Object _asset = LoadAsset(_assetName);
            yield return null;
            if (_lp != null)
            {
                _lp(1f);
            }
            if (_lc != null)
            {
                _lc(_asset);
            }
        }

        public T LoadAsset<T>(string _assetNPath) where T : UnityEngine.Object
        {
            return (T)Load(_assetNPath, typeof(T));
        }

        public UnityEngine.Object LoadAsset(string _assetNPath)
        {
            return Load(_assetNPath, typeof(UnityEngine.Object));
        }

        /// <summary>
        /// A new instance of the prefab at _path, or null when there is none.
        /// </summary>
        public GameObject LoadGameObject(string _path)
        {
            GameObject _prefab = LoadAsset<GameObject>(_path);
            if (_prefab == null)
            {
                Debug.LogWarning("预设不存在：" + _path);
                return null;
            }
            return Instantiate(_prefab);
        }

        /// <summary>
        /// Every T of the bundle _abName; from Resources when no loaded manifest has that bundle.
        /// </summary>
        public T[] GetAllAssetObjects<T>(string _abName) where T : UnityEngine.Object
        {
            IBundle _bundle = isLocalResource ? null : GetOrLoadBundle(_abName, false);
            if (_bundle != null)
            {
                return _bundle.LoadAllAssets<T>();
            }
            return Resources.LoadAll<T>(_abName);
        }
        #endregion

        #region 内部方法
        private void AddFolder(string _folder, string _json)
        {
            BundleManifest _folderManifest;
            try
            {
                _folderManifest = BundleManifest.Parse(_json);
            }
            catch (Exception e)
            {
                Debug.LogError("资源清单解析错误：" + _folder + MANIFEST + "," + e.Message);
                return;
            }
            foreach (BundleInfo _info in _folderManifest.GetAll())
            {
                string _file = string.IsNullOrEmpty(_info.Filename) ? _info.Name : _info.Filename;
                _info.Filename = _folder + _file.Replace("\\", "/");
                // A bundle of the same name from an earlier folder gives way to this folder's.
                BundleInfo _old = manifest.GetBundleInfo(_info.Name);
                if (_old != null)
                {
                    RemoveAssetBundle(_old.Name);
                    manifest.RemoveManifest(new BundleManifest(new BundleInfo[] { _old }, string.Empty));
                }
            }
            manifest.AddManifest(_folderManifest);
            // The parser rebuilds its path map from the whole manifest.
            pathInfoParser.BundleManifest = manifest;
            folderManifests.Add(new KeyValuePair<string, BundleManifest>(_folder, _folderManifest));
            Debug.Log("加载资源清单：" + _folder + MANIFEST);
        }

        private BundleManifest FindFolder(string _folder)
        {
            foreach (KeyValuePair<string, BundleManifest> _item in folderManifests)
            {
                if (_item.Key == _folder)
                {
                    return _item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// The asset from its bundle (loaded on demand), else from Resources.
        /// </summary>
        private UnityEngine.Object Load(string _path, Type _type)
        {
            if (string.IsNullOrEmpty(_path))
            {
                return null;
            }
            if (!isLocalResource)
            {
                AssetPathInfo _info = pathInfoParser.Parse(_path) ?? FindAsset(_path);
                IBundle _bundle = _info != null ? GetOrLoadBundle(_info.BundleName, true) : null;
                if (_bundle != null)
                {
                    UnityEngine.Object _asset = LoadFromBundle(_bundle, _info.AssetName, _type);
                    if (_asset != null)
                    {
                        return _asset;
                    }
                }
            }
            return Resources.Load(_path, _type);
        }

        private UnityEngine.Object LoadFromBundle(IBundle _bundle, string _assetName, Type _type)
        {
            UnityEngine.Object _asset = LoadTyped(_bundle, _assetName, _type);
            if (_asset == null)
            {
                // Bundles may list assets by full path and store them by name only.
                _asset = LoadTyped(_bundle, Path.GetFileNameWithoutExtension(_assetName), _type);
            }
            if (_type == typeof(UnityEngine.Object) && _asset is TextAsset)
            {
                // Data assets keep their fields as JSON and not their class. An untyped load of
                // "ModelAssets" gives the ScriptableObject class named ModelAssets or ModelAssetsInfo.
                Type _dataType = FindDataType(Path.GetFileNameWithoutExtension(_assetName));
                if (_dataType != null)
                {
                    _asset = LoadFromBundle(_bundle, _assetName, _dataType) ?? _asset;
                }
            }
            return _asset;
        }

        private static UnityEngine.Object LoadTyped(IBundle _bundle, string _name, Type _type)
        {
            MethodInfo _method = typeof(IBundle).GetMethod("LoadAsset").MakeGenericMethod(_type);
            return (UnityEngine.Object)_method.Invoke(_bundle, new object[] { _name });
        }

        private static Type FindDataType(string _assetName)
        {
            foreach (Type _type in typeof(LoxodonResManager).Assembly.GetTypes())
            {
                if (!_type.IsAbstract && typeof(ScriptableObject).IsAssignableFrom(_type)
                    && (string.Equals(_type.Name, _assetName, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(_type.Name, _assetName + "Info", StringComparison.OrdinalIgnoreCase)))
                {
                    return _type;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds an asset path that the parser's exact map misses: the listed asset equal to _path or
        /// ending with it (ignoring case, "assets/" and the extension), else "&lt;bundle&gt;/&lt;asset&gt;".
        /// Later folders win.
        /// </summary>
        private AssetPathInfo FindAsset(string _path)
        {
            string _key = StripAsset(_path);
            BundleInfo[] _infos = manifest.GetAll();
            for (int i = _infos.Length - 1; i >= 0; i--)
            {
                BundleInfo _info = _infos[i];
                if (_info == null || !_info.Published || _info.Assets == null)
                {
                    continue;
                }
                foreach (string _asset in _info.Assets)
                {
                    string _assetKey = StripAsset(_asset);
                    if (_assetKey == _key || _assetKey.EndsWith("/" + _key))
                    {
                        return new AssetPathInfo(_info.Name, _asset);
                    }
                }
            }
            int _slash = _path.LastIndexOf('/');
            if (_slash > 0)
            {
                BundleInfo _bundle = FindBundle(_path.Substring(0, _slash));
                if (_bundle != null)
                {
                    return new AssetPathInfo(_bundle.Name, _path.Substring(_slash + 1));
                }
            }
            return null;
        }

        private string FindScenePath(string _sceneName)
        {
            if (string.IsNullOrEmpty(_sceneName))
            {
                return null;
            }
            BundleInfo[] _infos = manifest.GetAll();
            for (int i = _infos.Length - 1; i >= 0; i--)
            {
                if (_infos[i] == null || !_infos[i].Published || _infos[i].Assets == null)
                {
                    continue;
                }
                foreach (string _asset in _infos[i].Assets)
                {
                    if (_asset.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)
                        && string.Equals(Path.GetFileNameWithoutExtension(_asset), _sceneName, StringComparison.OrdinalIgnoreCase))
                    {
                        // The parser's keys leave out a leading "assets/".
                        return _asset.StartsWith("assets/", StringComparison.OrdinalIgnoreCase) ? _asset.Substring(7) : _asset;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The bundle by name (any case), by name without extension, or by file name.
        /// </summary>
        private BundleInfo FindBundle(string _abName)
        {
            if (string.IsNullOrEmpty(_abName))
            {
                return null;
            }
            _abName = _abName.Replace("\\", "/").Trim('/');
            BundleInfo[] _infos = manifest.GetAll();
            for (int i = _infos.Length - 1; i >= 0; i--)
            {
                if (_infos[i] != null && string.Equals(_infos[i].Name, _abName, StringComparison.OrdinalIgnoreCase))
                {
                    return _infos[i];
                }
            }
            for (int i = _infos.Length - 1; i >= 0; i--)
            {
                BundleInfo _info = _infos[i];
                if (_info == null)
                {
                    continue;
                }
                if (string.Equals(StripExtension(_info.Name), _abName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(_info.Filename), _abName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(StripExtension(Path.GetFileName(_info.Filename)), _abName, StringComparison.OrdinalIgnoreCase))
                {
                    return _info;
                }
            }
            return null;
        }

        /// <summary>
        /// The loaded bundle, loading it through BundleResources when needed. Null (with a warning
        /// when _warn) when no loaded manifest has it or its file does not load.
        /// </summary>
        private IBundle GetOrLoadBundle(string _abName, bool _warn)
        {
            BundleInfo _info = FindBundle(_abName);
            if (_info == null)
            {
                if (_warn)
                {
                    Debug.LogWarning("资源清单中没有资源包：" + _abName);
                }
                return null;
            }
            IBundle _bundle;
            if (loadedBundles.TryGetValue(_info.Name, out _bundle))
            {
                return _bundle;
            }
            if (IsRemote(_info.Filename))
            {
                Debug.LogWarning("远程资源包尚未下载：" + _info.Filename);
                return null;
            }
            IProgressResult<float, IBundle> _result = resources.LoadBundle(_info.Name, 0);
            if (_result.Exception != null || _result.Result == null)
            {
                Debug.LogWarning("资源包加载错误：" + _info.Name + (_result.Exception != null ? "," + _result.Exception.Message : string.Empty));
                return null;
            }
            loadedBundles[_info.Name] = _result.Result;
            return _result.Result;
        }

        /// <summary>
        /// A bundle of a remote folder is downloaded once into the temporary cache; its Filename
        /// then points at the local copy.
        /// </summary>
        private IEnumerator DownloadRemoteBundle(string _abName)
        {
            BundleInfo _info = FindBundle(_abName);
            if (_info == null || !IsRemote(_info.Filename))
            {
                yield break;
            }
            string _url = _info.Filename;
            string _local = Path.Combine(Application.temporaryCachePath, REMOTE_CACHE,
                EncryUtil.GetMD5Hash(System.Text.Encoding.UTF8.GetBytes(_url)), Path.GetFileName(_url)).Replace("\\", "/");
            if (!File.Exists(_local))
            {
                using (WWW _www = new WWW(_url))
                {
                    yield return _www;
                    if (!string.IsNullOrEmpty(_www.error))
                    {
                        Debug.LogWarning("资源包下载错误：" + _url + "," + _www.error);
                        yield break;
                    }
                    FileUtil.WriteBytes(_local, _www.bytes);
                }
            }
            _info.Filename = _local;
        }

        private static string NormalizeFolder(string _folder)
        {
            _folder = (_folder ?? string.Empty).Replace("\\", "/");
            return _folder.EndsWith("/") ? _folder : _folder + "/";
        }

        private static bool IsRemote(string _path)
        {
            return _path != null && (_path.StartsWith("http://") || _path.StartsWith("https://"));
        }

        private static string StripAsset(string _path)
        {
            string _key = StripExtension(_path.Replace("\\", "/").Trim('/').ToLowerInvariant());
            return _key.StartsWith("assets/") ? _key.Substring(7) : _key;
        }

        private static string StripExtension(string _path)
        {
            if (string.IsNullOrEmpty(_path))
            {
                return string.Empty;
            }
            int _dot = _path.LastIndexOf('.');
            return _dot > _path.LastIndexOf('/') && _dot > 0 ? _path.Substring(0, _dot) : _path;
        }
        #endregion
    }
}
