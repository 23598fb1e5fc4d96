/*
 * ISceneBase is the lifecycle SceneController drives: it unloads the current scene, calls
 * InitScene on the next, runs OpenScene as a coroutine and forwards OnUpdate each frame. SceneBase
 * supplies empty defaults for these hooks. Its UnloadScene reports progress 0, drops the progress
 * callback, forces a garbage collection and unloads unused assets. The coroutine helpers run on
 * the shared CoroutineManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface ISceneBase : System.IDisposable
{
    System.Action<float> OnProgress { get; set; }
    SELBETO.ISceneController SceneController { get; set; }

    void OnUpdate();
    void UnloadScene();
    void LoadScene(string _sceneID);
    void InitScene();
    IEnumerator OpenScene();
}

namespace SELBETO
{
    public class SceneBase : ISceneBase
    {
        protected System.Action<float> mOnProgress;
        public System.Action<float> OnProgress { get { return mOnProgress; } set { mOnProgress = value; } }
        public ISceneController SceneController { get; set; }
        public string SceneID;
        public virtual void Dispose()
        {
            Debug.Log(this.ToString() + "被销毁！！");
            mOnProgress = null;
        }

        /// <summary>
        /// 只有Mono脚本中自身带有Update方式才可以使用
        /// </summary>
        public virtual void OnUpdate()
        {

        }

        public virtual void InitScene()
        {

        }
        public virtual IEnumerator OpenScene()
        {
            yield return null;
        }

        public virtual void UnloadScene()
        {
            if (mOnProgress != null)
            {
                // Progress is reported before the callback is cleared, so a listener still
                // receives the reset to 0.
                mOnProgress(0.0f);
            }
            mOnProgress = null;
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
        }

        public virtual void LoadScene(string _sceneID)
        {
            // Needs SceneController to be set; SceneController.GetScene assigns it when it creates
            // the scene.
            SceneController.LoadScene(_sceneID);
        }

        //---------场景中协程调用
        [System.Obsolete]   //只能调用一次协程
        protected void StartCoroutine(IEnumerator _enumerator)
        {
            CoroutineManager.Instance.StartCoroutine(_enumerator);
        }
        [System.Obsolete]
        protected void StopCoroutine(IEnumerator _enumerator)
        {
            CoroutineManager.Instance.StopCoroutine(_enumerator);
        }
        [System.Obsolete]
        protected void StopAllCoroutines()
        {
            CoroutineManager.Instance.StopAllCoroutines();
        }
    }
}
