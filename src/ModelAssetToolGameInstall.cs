using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;
using UnityEngine.EventSystems;
public class ModelAssetToolGameInstall : AnatomyGameInstall
{
    private RayCast rayCast;

    protected override void Awake()
    {
        base.Awake();
        SimpleContext.Regist<IZIP>(new AssetZipMgr());
    }

    protected override void RegistRayCast()
    {
        // Registered in place of the base RayCast, as ModelToolEditorMgr casts it to IRayCastKeyDown.
        // It is polled every frame after the base update.
        SimpleContext.Regist<RayCast>(new KeyRayCast());
        rayCast = SimpleContext.Get<RayCast>();
    }

    protected override void Update()
    {
        base.Update();
        rayCast.OnUpdate();
    }
}
