/*
 * Persistent bootstrap object. Its Awake registers the scene controller and applies the frame rate
 * and logging settings. On a Windows player it also sets up the window tools. Its Start coroutine
 * loads the audio list when audio was installed, then opens the configured start scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELBETO;

public class GameRoot : MonoBehaviour
{
    [Header("用于调试的开始场景。必须保证路径正确")]
    public string SceneName = "StartScene";
    [Header("游戏运行目标帧数：用于统一游戏帧数")]
    public int Frame = 30;
    [Header("游戏启动后是否全屏：目前仅支持PC")]
    public bool DefaultFullScreen = true;
    [Header("游戏日志是否显示：发布后请关闭")]
    public bool ShowLog = false;

    public static bool audioLoad;
    private WinTools WinTools;
    private ISceneController sceneController;
    private const string AUDIO_LIST = "AudioList.txt";

    #region UNITY生命周期函数
    private void Awake()
    {
        sceneController = SceneController.Instance;
        SimpleContext.Regist<ISceneController>(sceneController);
        // The field is re-read from the context, so later calls use whatever instance the context
        // hands out for the interface.
        sceneController = SimpleContext.Get<ISceneController>();

        DontDestroyOnLoad(this);
        Application.targetFrameRate = Frame;
        Debug.unityLogger.logEnabled = ShowLog;
        // The window tools (user32) run on a Windows player only; registered before the scenes build their views.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            WinTools = new WinTools();
            SimpleContext.Regist(WinTools);
            if (DefaultFullScreen) WinTools.SetMax();
        }
    }

    private IEnumerator Start()
    {
        if(audioLoad)
        {
            // Waits for the list to finish loading, so the first scene starts with the audio
            // entries ready.
            yield return SimpleContext.Get<IAudioLoader>().LoadAsynFest(AUDIO_LIST);
        }
        sceneController.LoadScene(SceneName);
    }
    #endregion
}
