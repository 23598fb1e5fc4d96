/*
 * Starts the MVVM test scene. Awake binds the resource loader and UI manager singletons in the
 * application container, gets the manager back as a service, initializes it with "UI" and shows
 * MVVMTestWindow. Update then lets keys 1–3 restyle that window.
 */
using SELBETO;
using SELBETO.UI;
using DG.Tweening;
using UnityEngine;
public class MVVMTestRoot : MonoBehaviour
{
    IUIManager uiManager;
    ApplicationContext appContext;
    void Awake()
    {
        appContext = Context.GetApplicationContext();
        appContext.GetContainer().Bind<IResLoad>(ResourceLoader.Instance); //动态绑定服务(单件)
        appContext.GetContainer().Bind<IUIManager>(UIManager.Instance); //动态绑定服务(单件)
        uiManager = appContext.GetService<IUIManager>();
        uiManager.Initialize("UI");
        uiManager.ShowUIView<MVVMTestWindow>();
    }

    void Start()
    {
        
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            // These setters fire the callbacks MVVMTestWindow bound in InitView, so key 1 gives a
            // gray background and font size 15.
            ViewModelBinder.Get<UIViewStyleViewModel>().WindowBgColor.Value = Color.gray;
            ViewModelBinder.Get<UIViewStyleViewModel>().ButtonTextMiddleSize.Value = 15;
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            // In Unity, Color.grey is the same color as Color.gray, so keys 1 and 2 differ only in
            // font size: 20 here against 15.
            ViewModelBinder.Get<UIViewStyleViewModel>().WindowBgColor.Value = Color.grey;
            ViewModelBinder.Get<UIViewStyleViewModel>().ButtonTextMiddleSize.Value =20;
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            ViewModelBinder.Get<UIViewStyleViewModel>().WindowBgColor.Value = Color.yellow;
            ViewModelBinder.Get<UIViewStyleViewModel>().ButtonTextMiddleSize.Value =11;
        }
    }
}
