/*
 * Loads a model package from a local folder or a URL. It resolves the folder, reads Config.dat as
 * JSON into a BundleInfoData, and publishes that to the shared AnatomyViewModel. It then loads the
 * asset bundle the config names and the package's data tables, and finally hands the config to the
 * callback. Parsed configs are cached by bundle ID in dicBundleInfo, where Unload looks up the
 * bundle path to release. LoadAsyn is a coroutine, so it has to be started with StartCoroutine or
 * yielded from another coroutine.
 */
using Loxodon.Framework.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// 模型加载器
    /// </summary>
    public class ModelLoader : IModelLoader
    {
        private IResLoad resLoad;
        private IFileOperation fileOperation;
        private const string CONFIG = "Config.dat"; //配置文件名称

        protected string rootPath;
        /// <summary>
        /// Maps bundle ID to its parsed config. The first config stored for an ID is kept, so
        /// reloading the same ID reuses the cached bundle path.
        /// </summary>
        Dictionary<string, BundleInfoData> dicBundleInfo = new Dictionary<string, BundleInfoData>();

        private AnatomyViewModel AnatomyViewModel;

        /// <summary>
        /// All services come from SimpleContext, so they must be registered before a loader is
        /// built. The file service's RootPath is set to empty here, and LoadAsyn passes it whole
        /// paths.
        /// </summary>
        public ModelLoader()
        {
            fileOperation = SimpleContext.Get<IFileOperation>();
            fileOperation.RootPath = string.Empty;
            resLoad = SimpleContext.Get<IResLoad>();
            rootPath = string.Empty;
            this.AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
        }

        public ModelLoader(string _rootPath):this()
        {
            // Relative paths then resolve against the given root, e.g. root "C:/App/" and
            // path "Heart" give "C:/App//Heart/".
            rootPath = _rootPath;
        }

        public virtual IEnumerator LoadAsyn(string _path, Action<float> _progress, Action<object> _action = null)
        {
            string _bundlePath = "";
            string _assetPath = "";
            string _configPath = "";
            string _modelConfig = "";
            string _bundleID;
            // URLs and rooted paths are used as given, with backslashes turned into slashes, and
            // the last segment becomes the bundle ID, e.g. "D:\Models\Heart" gives asset path
            // "D:/Models/Heart/" and ID "Heart".
            if (_path.Contains("http") || System.IO.Path.IsPathRooted(_path))
            {
                _path = _path.Replace("\\", "/");
                _assetPath = _path + "/";
                _bundleID = _path.Substring(_path.LastIndexOf("/") + 1);               
            }
            else
            {                
                // For a relative path the whole path is the bundle ID, e.g. "Heart" with an empty
                // root gives asset path "Heart/" and ID "Heart".
                if (!string.IsNullOrEmpty(rootPath))
                {
                    _assetPath = rootPath + "/" + _path + "/";
                }
                else
                {
                    _assetPath = _path + "/";
                }
                _bundleID = _path;
            }
            _configPath = _assetPath + CONFIG;
            
            Debug.Log("_assetPath...." + _assetPath);
            // A remote folder is fetched and its config read asynchronously; a local one is loaded
            // and read straight away in the same frame.
            if (_assetPath.Contains("http://") || _assetPath.Contains("https://"))
            {
                yield return MonoSingleton<LoxodonResManager>.Instance.LoadAsynResource(_assetPath);
                yield return fileOperation.ReadFileAsyn(_configPath, (string str) => { _modelConfig = str; });
            }
            else
            {
                MonoSingleton<LoxodonResManager>.Instance.LoadResource(_assetPath);
                _modelConfig = fileOperation.ReadFile(_configPath);
            }
            // A missing or empty config is logged here and stops the load below.
            if (string.IsNullOrEmpty(_modelConfig)|| _modelConfig == null)
            {
                Debug.LogError("配置文件为空或加载配置文件出错，请检查配置文件是否存在！" + _configPath);
            }
            BundleInfoData bundleInfo = JsonUtility.FromJson<BundleInfoData>(_modelConfig);
            // The view model receives the config before the null check, so a failed parse
            // publishes null as well.
            this.AnatomyViewModel.BundelInfoDataConfig.Value = bundleInfo;            
            if (bundleInfo == null)
            {
                Debug.LogError("配置文件解析出错！请检查配置文件格式是否正确！");
                // Without a config neither the bundle nor the tables are loaded, so the tables of
                // the model on screen stay; the callback gets null, which the caller takes as a
                // failed load.
                if (_action != null)
                {
                    _action(null);
                }
                yield break;
            }
            else
            {
                // A cached config for this ID takes priority over the one just parsed when
                // choosing the bundle path, but the callback still receives the newly parsed
                // config.
                if (!dicBundleInfo.ContainsKey(_bundleID))
                {
                    dicBundleInfo.Add(_bundleID, bundleInfo);
                }
                _bundlePath = dicBundleInfo[_bundleID].BundlePath;  //获取实际路径
            }
            // The path is lowercased here and in Unload so that both use the same key with
            // resLoad; load progress is forwarded to _progress when one is given.
            yield return resLoad.LoadAssetBundle(_bundlePath.ToLower(), (float o) =>
            {
                if (_progress != null)
                {
                    _progress(o);
                }
            });           
            // The data tables load after the bundle and before the callback. The callback gets the
            // parsed BundleInfoData.
            yield return LoadDataAsyn(_assetPath);
            if (_action != null)
            {
                _action(bundleInfo);
            }
        }

        public virtual void Unload(string _bundleID)
        {
            // Unless the whole ID is registered, only the last path segment is kept, e.g.
            // "D:/Models/Heart" becomes "Heart", to match IDs registered from rooted paths.
            string[] tNames = _bundleID.Split('/');
            if (!dicBundleInfo.ContainsKey(_bundleID))
            {
                _bundleID = tNames[tNames.Length - 1];
            }
            // On a match it clears the shared view model, releases the bundle by its lowercased
            // path and removes the cache entry, so the next LoadAsyn for this ID parses the config
            // again.
            if (dicBundleInfo.ContainsKey(_bundleID))
            {
                this.AnatomyViewModel.Clear();
                string bundlePath = dicBundleInfo[_bundleID].BundlePath;
                resLoad.RemoveAssetBundle(bundlePath.ToLower());
                dicBundleInfo.Remove(_bundleID);
                Debug.Log("现在卸载" + _bundleID + "成功！");
            }
            else
            {
                Debug.Log("卸载失败 ,ID :" + _bundleID);
            }
        }

        /// <summary>
        /// Empties DataManager first, so only the tables of the package just loaded remain. The
        /// eight tables then load one after another from the same folder, and
        /// table_ModelExtensionInfo and table_ModelInfo both load as ModelExtensionInfoList.
        /// </summary>
        protected virtual IEnumerator LoadDataAsyn(string _assetPath)
        {
         
            MonoSingleton<DataManager>.Instance.Clear();
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<ModelHotPointList>(_assetPath, "table_HotPointInfo");
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<ModelTreeStuctureInfo>(_assetPath, "ModelTreeStuctureInfo");
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<ModelCatalogInfo>(_assetPath, "ModelCatalogInfo");
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<ModelRealtaionInfoList>(_assetPath, "table_ModelRealtaionInfo");
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<ModelExtensionInfoList>(_assetPath, "table_ModelExtensionInfo");
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<ModelExtensionInfoList>(_assetPath, "table_ModelInfo");
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<TreeMenuDataList>(_assetPath, "table_ModelMarkInfo");
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<MarkStyleDataList>(_assetPath, "table_ModelMarkTypeInfo");           
        }
    }
}
