/*
 * Wraps an AssetBundle and loads a scene by name in Single mode, holding activation until loading
 * reaches 0.9 and reporting progress through the given delegates.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SELBETO
{
    public class SceneLoader : System.IDisposable
    {
        /// <summary>
        /// unity3d资源包
        /// </summary>
        private AssetBundle mAssetBundle;
        public AssetBundle AssetBundle
        {
            get
            {
                return mAssetBundle;
            }
        }

        /// <summary>
        /// 场景加载器
        /// </summary>
        /// <param name="_ab">资源包</param>
        public SceneLoader(AssetBundle _ab)
        {
            this.mAssetBundle = _ab;
        }


        public IEnumerator LoadScene(string _sceneName, SceneLoadProgress _slp, SceneLoadCompleted _slc)
        {
            AsyncOperation _asyn = SceneManager.LoadSceneAsync(_sceneName);
            _asyn.allowSceneActivation = false;
            while (!_asyn.isDone)
            {
                // The wait comes before each progress report, so the first value is sent a frame
                // after the load starts.
                yield return new WaitForEndOfFrame();
                _slp?.Invoke(_asyn.progress);

                // At 0.9, progress is forced to 1 and _slc runs before allowSceneActivation is
                // set, so the completion callback fires while the new scene is not yet active.
                if (_asyn.progress >= 0.9f)
                {
                    if (_slp != null)
                        _slp(1.0f);


                    if (_slc != null)
                        _slc();
                    break;
                }
            }
            _asyn.allowSceneActivation = true;
        }

        public void Dispose()
        {

        }
    }
}
