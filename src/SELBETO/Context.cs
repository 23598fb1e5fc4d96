namespace SELBETO
{
    /// <summary>
    /// 全局上下文入口
    /// </summary>
    public static class Context
    {
        private static ApplicationContext applicationContext;

        /// <summary>
        /// The one application context of the program, made on first use.
        /// </summary>
        public static ApplicationContext GetApplicationContext()
        {
            if (applicationContext == null)
            {
                applicationContext = new ApplicationContext();
            }
            return applicationContext;
        }
    }
}
