using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// 离线登录界面
    /// </summary>
    [SELBETO.CustomSceneClass("OfflineLoginScene", typeof(OfflineLoginScene))]
    public class OfflineLoginScene : ExamineLoginScene
    {
        public OfflineLoginScene():base()
        {
#if UNITY_STANDALONE_WIN
            anatomyViewModel.RootPath = Application.dataPath+"/";
#endif


        }
    }
}
