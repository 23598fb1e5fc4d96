namespace SELBETO
{
    /// <summary>
    /// 工厂容器接口（FactoryContainer 实现）
    /// </summary>
    public interface IFactoryContainer
    {
    }
}
