namespace SELBETO
{
    /// <summary>
    /// 单例接口：由 MonoSingletonProperty 创建的 MonoBehaviour 单例实现
    /// </summary>
    public interface ISingleton
    {
        /// <summary>
        /// Called once by MonoSingletonProperty right after the instance is found or created.
        /// </summary>
        void OnCreate();
    }
}
