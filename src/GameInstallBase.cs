/*
 * Sets up shared services at startup by registering implementations in SimpleContext and
 * initialising managers in a fixed order: touch input, file access, resource loading, UI, loading
 * bar, then camera. Subclasses can override each Install step, and Update passes every frame to
 * the registered touch handler.
 */
using SELBETO;
using UnityEngine;

public class GameInstallBase : MonoBehaviour
{
    protected const string AUDIO_ROOT_PATH = "Audios/Bundles/";
    protected ITouchEvent touchEvent;

    protected virtual void Awake()
    {
        //注册TouchScript触屏事件
        InstallTouchEvent();
        //注册文件操作接口
        InstallFileOperation();
        //注册资源加载接口
        InstallResLoad();
        //注册UI管理器
        InstallUIManager();

        InstallProgressBar();
        //注册摄像机管理器
        InstallCameraManager();
    }

    protected virtual void Update()
    {
        // touchEvent stays null if a subclass overrides InstallTouchEvent without assigning it.
        if (touchEvent != null)
        {
            touchEvent.OnUpdate();
        }
    }

    protected virtual void InstallTouchEvent()
    {
        SimpleContext.Regist<ITouchEvent>(new TouchScriptEvent());
        touchEvent = SimpleContext.Get<ITouchEvent>();
    }

    protected virtual void InstallFileOperation()
    {
        SimpleContext.Regist<IFileOperation>(new SystemFileOperation(PathUtil.GetStreamingAssetsPath()));
    }

    protected virtual void InstallResLoad()
    {
        SimpleContext.Regist<IResLoad>(MonoSingleton<LoxodonResManager>.Instance);
        // Initial is called through the context, so it runs on the IResLoad that was just
        // registered.
        SimpleContext.Get<IResLoad>().Initial();
    }

    protected virtual void InstallUIManager()
    {
        UIMgr.Instance.SetUIMode(UIMgr.UIModeType.UI2D);
        ManagerCenter.Dispatch(0, "UI_INITIAL", "Bundles/UI");
        ManagerCenter.Dispatch(0, "UI_INITIAL_3D", "Bundles/VRUI");
    }

    protected virtual void InstallProgressBar()
    {
        if (Instantiate(Resources.Load<GameObject>("LoadingBar")) == null)
        {
            Debug.LogError("进度条为空！");
        }
        // The bar comes from SimpleContext, not from the instantiated prefab, so an IProgressBar
        // must already be registered here.
        SimpleContext.Get<IProgressBar>().Show();
    }
    protected virtual void InstallCameraManager()
    {
        CameraControlManager.Instance.OnInit();
    }
}
