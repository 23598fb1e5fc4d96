/*
 * Shows the start-up order on a MonoBehaviour. A progress object is shown, the bundle config and
 * then the manifest are loaded through ResMgr, audio is set up and a sound played, and the
 * progress object is hidden. At run time, Escape unloads a scene named Scene and A loads it
 * additively.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SELBETO
{
    /// <summary>
    /// 代码框架使用实例
    /// </summary>
    public class LoadExample : MonoBehaviour
    {
        public GameObject ProgressObject;

        private void Awake()
        {
            
        }

        //加载从这里开始
        IEnumerator Start()
        {
            // Each yield waits for the whole coroutine to finish, so LoadManifest starts only
            // after the config has filled the entries it scans for manifest bundles.
            ProgressObject.gameObject.SetActive(true);


            //加载资源配置文件
            yield return StartCoroutine(ResMgr.Instance.LoadConfig("config.txt"));


            //加载资源清单配置文件
            yield return StartCoroutine(ResMgr.Instance.LoadManifest());

            AudioManager.Instance.Initial("Audios/COMMON", 5);


            //预加载
            AudioManager.Instance.PreloadAudioClip(new string[]
            {
                "fc.all.02",
                "fc.all.01",
                "fc.all.03",
                "fc.all.04",
                "fc.all.05",
                "fc.all.06"
            });
            AudioManager.Instance.PlaySound("fc.all.02");

            ProgressObject.SetActive(false);

            yield return null;
        }

        private void Update()
        {
            //卸载场景
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                AppFacade.ResManger.UnloadScene("Scene");
            }

            if (Input.GetKeyDown(KeyCode.A))
            {
                StartCoroutine(AppFacade.ResManger.LoadSceneAsyn("Scene", LoadSceneMode.Additive, null));
            }
        }

        public void OnProgress(float _p)
        {
            // Progress is shown as the size of the first Scrollbar found under ProgressObject, and
            // Scrollbar size runs from 0 to 1.
            this.ProgressObject.GetComponentInChildren<Scrollbar>().size = _p;
        }
    }
}
