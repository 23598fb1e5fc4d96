namespace SELBETO
{
    /// <summary>
    /// 场景基类：EyeSceneBase 的新名称（EyeSceneBase 已标为弃用，指向本类）。
    /// It adds nothing: progress bar, bundle loading and dynamic objects come from EyeSceneBase.
    /// </summary>
#pragma warning disable 0618
    public abstract class PSceneBase : EyeSceneBase
#pragma warning restore 0618
    {
    }
}
