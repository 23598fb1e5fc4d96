/*
 * Loads one model folder. LoadAsyn turns a path into an asset folder and a bundle ID, loads that
 * folder through LoxodonResManager, then reads and parses Config.dat into BundleInfoData and
 * publishes it on AnatomyViewModel. It then loads the asset bundle the config names and the
 * model's data tables through DataManager, and only then hands the config to the callback.
 * dicBundleInfo ties each bundle ID to its config. Unload uses that entry to find the bundle to
 * remove, so an ID can only be unloaded after it was loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace SELBETO.Anatomy
{
	public class ARModelLoader : IModelLoader
	{
		private IResLoad resLoad;
		private IFileOperation fileOperation;
		const string CONFIG = "Config.dat";
		protected string rootPath;
		/// <summary>
		/// Holds one config per bundle ID. An existing entry is never replaced on reload, so the
		/// first config loaded for an ID is kept until Unload removes it.
		/// </summary>
		private Dictionary<string,BundleInfoData> dicBundleInfo = new Dictionary<string,BundleInfoData>();

		private AnatomyViewModel AnatomyViewModel;

		public ARModelLoader ()
		{
			fileOperation = SimpleContext.Get<IFileOperation> ();
			fileOperation.RootPath = string.Empty;
			resLoad = SimpleContext.Get<IResLoad> ();
			rootPath = string.Empty;
			this.AnatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
		}

		public ARModelLoader (string _rootPath)
			:this()
		{
			rootPath = _rootPath;
		}

		public virtual IEnumerator LoadAsyn(string _path, Action<float> _progress, Action<object> _action = null)
		{
			string _bundlePath = "";
			string _assetPath = "";
			string _configPath = "";

			string _modelConfig = "";
			string _bundleID;
			// Paths containing "http", and rooted paths, are used as given with backslashes turned
			// into slashes. For example, C:\m\heart becomes C:/m/heart, with asset path
			// C:/m/heart/ and bundle ID heart.
			if (_path.Contains("http") ||System.IO.Path.IsPathRooted(_path))
			{
				_path = _path.Replace("\\", "/");
				_assetPath = _path + "/";
				_bundleID = _path.Substring(_path.LastIndexOf("/") + 1);
			}
			else
			{
				if (!string.IsNullOrEmpty(rootPath))
				{
					_assetPath = rootPath + "/" + _path + "/";
				}
				else
				{
					_assetPath = _path + "/";
				}
				// Relative paths are placed under rootPath when one is set, and the last segment
				// of the path is the bundle ID.
				_bundleID = _path.Substring(_path.LastIndexOf("/") + 1);
			}
			_configPath = _assetPath + CONFIG;
			Debug.Log ("_bundleID :" + _bundleID);
			Debug.Log ("AR_assetPath...."+_assetPath);
			// A remote folder is fetched and its config read through coroutines. A local one is
			// loaded and read synchronously.
			if (_assetPath.Contains("http://") || _assetPath.Contains("https://")) 
			{
				yield return MonoSingleton<LoxodonResManager>.Instance.LoadAsynResource(_assetPath);
				yield return fileOperation.ReadFileAsyn (_configPath, (str) => {
					_modelConfig = str;
				});
			}
			else
			{
				MonoSingleton<LoxodonResManager>.Instance.LoadResource(_assetPath);
				_modelConfig = fileOperation.ReadFile(_configPath);
			}

			// This check only logs, and execution still goes on to parsing.
			if (string.IsNullOrEmpty(_modelConfig) || _modelConfig == null)
			{
				Debug.LogError("配置文件为空或加载配置文件出错，请检查配置文件是否存在！" + _configPath);
			}
			BundleInfoData _bundleInfo = JsonUtility.FromJson<BundleInfoData>(_modelConfig);
			// The result is published before the null check, so a failed parse sets the view
			// model's config to null.
			AnatomyViewModel.BundelInfoDataConfig.Value = _bundleInfo;
			if (_bundleInfo == null)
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
				if (!dicBundleInfo.ContainsKey(_bundleID))
				{
					dicBundleInfo.Add(_bundleID, _bundleInfo);
				}
				// BundlePath comes from the cached entry. For an ID already in the cache, that may
				// be an earlier config than the one just parsed.
				_bundlePath = dicBundleInfo[_bundleID].BundlePath;
			}
			// The bundle name is lowercased both here and in Unload, so the same name is used to
			// load it and to remove it.
			yield return resLoad.LoadAssetBundle(_bundlePath.ToLower(),o =>
			{
				if (_progress != null)
				{
					_progress(o);
				}
			});



			// Tables load only after the bundle, and _action gets the config only once every table
			// call has finished.
			yield return LoadDataAsyn(_assetPath);
			if (_action != null)
			{
				_action(_bundleInfo);
			}
		}




		/// <summary>
		/// 卸载模型资源
		/// </summary>
		/// <param name="_bundleID"></param>
		public virtual void Unload(string _bundleID)
		{
			// Accepts a bare ID or a path. For example, models/heart and heart both resolve to
			// heart. With no slash, LastIndexOf gives -1, so the substring starts at 0.
			int _index = _bundleID.LastIndexOf ('/') + 1;
			_bundleID = _bundleID.Substring (_index);
			if (dicBundleInfo.ContainsKey (_bundleID)) {
                this.AnatomyViewModel.Clear();

				string _bundlePath = dicBundleInfo [_bundleID].BundlePath;

				resLoad.RemoveAssetBundle (_bundlePath.ToLower ());

				dicBundleInfo.Remove (_bundleID);

				Debug.Log ("现在卸载" + _bundlePath + "成功！");
			} else {
				Debug.Log ("卸载失败 ,ID :" + _bundleID);
			}
		}


		/// <summary>
		/// 加载数据
		/// </summary>
		/// <returns></returns>
		protected virtual IEnumerator LoadDataAsyn(string _assetPath)
		{
            //热点信息
            yield return  MonoSingleton<DataManager>.Instance.LoadAsynData<ModelHotPointList> (_assetPath, "table_HotPointInfo");
			//模型树形目录结构							
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<ModelTreeStuctureInfo> (_assetPath, "ModelTreeStuctureInfo");

            //目录项信息
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<ModelCatalogInfo> (_assetPath, "ModelCatalogInfo");
            //相关信息
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<ModelRealtaionInfoList> (_assetPath, "table_ModelRealtaionInfo");
            //扩展数据信息
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<ModelExtensionInfoList> (_assetPath, "table_ModelExtensionInfo");
            // table_ModelInfo is also parsed as ModelExtensionInfoList. DataManager stores tables
            // by name, so each load replaces the same-named tables of the model loaded before.
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<ModelExtensionInfoList> (_assetPath, "table_ModelInfo");

            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<TreeMenuDataList> (_assetPath, "table_ModelMarkInfo");
            yield return MonoSingleton<DataManager>.Instance.LoadAsynData<MarkStyleDataList>(_assetPath, "table_ModelMarkTypeInfo");
        }


	}

}
