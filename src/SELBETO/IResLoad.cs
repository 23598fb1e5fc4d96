/*
 * Resource loader for scenes, assets and asset bundles, with Initial or the IEInitialize coroutine
 * for setup. SetLocalResource selects local resources. The loads that return IEnumerator run as
 * coroutines with optional progress and completion callbacks. Bundles are removed by name one at a
 * time or all at once. ARModelLoader lowercases bundle names both when loading and when removing.
 * GetAllAssetObjects returns every asset of a type from a bundle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using System;

namespace SELBETO
{
	public interface IResLoad
	{
		void Initial ();
		IEnumerator IEInitialize ();
		void SetLocalResource (bool _isLocalResource = true);

		IEnumerator LoadSceneAsyn (string _sceneName,  Action<float> _lp = null, Action _lc = null);

		IEnumerator LoadSceneAsyn(string _sceneName,
			LoadSceneMode _lsm = LoadSceneMode.Single,
			Action<float> _lp = null, Action _lc = null);
		
		void UnloadScene(string _sceneName);

		IEnumerator LoadAssetAsyn (string _assetName,
			Action<float> _lp = null,
			Action<object> _lc = null);

		T LoadAsset<T> (string _assetNPath) where T : UnityEngine.Object;

		UnityEngine.Object LoadAsset (string _assetNPath);
		GameObject LoadGameObject(string _path);

		IEnumerator LoadAssetBundle (string _abName,
			Action<float> _lp = null,
			Action _lc = null);


		IEnumerator LoadAssetBundles (string[] _abNames,
			Action<float> _lp = null,
			Action _lc = null);

		void RemoveAssetBundle(string _abName);

		void RemoveAllAssetBundle ();

		T[] GetAllAssetObjects<T> (string _abName)where T :UnityEngine.Object;
	}
}
