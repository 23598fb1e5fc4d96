namespace SELBETO
{
    /// <summary>
    /// 公共协程管理器：给不是 MonoBehaviour 的类（场景、登录检查）运行协程
    /// </summary>
    public class CoroutineManager : MonoSingleton<CoroutineManager>
    {
        public override void OnCreate()
        {
            // Coroutines started here must outlive the scene that started them.
            DontDestroyOnLoad(gameObject);
        }
    }
}
