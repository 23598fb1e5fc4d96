namespace SELBETO
{
    /// <summary>
    /// 应用上下文：持有服务容器，按类型取得服务
    /// </summary>
    public class ApplicationContext
    {
        private IServiceContainer container;

        public ApplicationContext()
        {
            container = new ServiceContainer();
        }

        public IServiceContainer GetContainer()
        {
            return container;
        }

        /// <summary>
        /// Returns the service bound for T, or default when none is bound.
        /// </summary>
        public T GetService<T>()
        {
            object service = container.Resolve(typeof(T), true);
            if (service is T)
            {
                return (T)service;
            }
            return default(T);
        }
    }
}
