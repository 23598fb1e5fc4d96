namespace SELBETO
{
    /// <summary>
    /// 发布配置：资源包加密用的 Key 与 IV
    /// </summary>
    public class ProjectConfig
    {
        public string Key;
        public string IV;
    }
}
