/*
 * Installs the app-wide services (progress view model, resource loader, messenger, raycast module)
 * and, each frame, scales the UI canvas to the screen height and ticks the raycast module.
 */
using SELBETO;
using UnityEngine;
using UnityEngine.UI;
public class AnatomyGameInstall : GameInstallBase
{
    private RayCast rayCast;

    public CanvasScaler canvas;
    protected RayCast RayCast;
    #region
    protected override void Awake()
    {
        base.Awake();
        RegistRayCast();
    }

    protected override void InstallResLoad()
    {
        ViewModelBinder.Add<ProgressViewModel>();
        SimpleContext.Regist<IResLoad>(MonoSingleton<LoxodonResManager>.Instance);
        SimpleContext.Get<IResLoad>().Initial();
        SimpleContext.Regist<IMessenger>(new Messenger());
    }
    private float slider;

    private void Start()
    {
    }

    /// <summary>
    /// 注册射线检测模块
    /// </summary>
    protected virtual void RegistRayCast()
    {
        // The instance is read back from SimpleContext so that Update ticks the registered one.
        SimpleContext.Regist(new RayCast());
        rayCast = SimpleContext.Get<RayCast>();
    }
    protected override void Update()
    {
        base.Update();
        // Scale is screen height over 1200, clamped to 0.6–2: a 1080-pixel screen gives 0.9, a
        // 600-pixel one gives 0.6 instead of 0.5.
        canvas.scaleFactor = Mathf.Clamp(Screen.height / 1200f, 0.6f, 2f);
        if (rayCast != null)
        {
            rayCast.OnUpdate();
        }
    }

    #endregion

}
