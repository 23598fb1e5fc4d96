/*
 * Object lifetime modes. Factory registration defaults to Transient.
 */
namespace SELBETO
{
    /// <summary>
    /// 工厂类型
    /// </summary>
    public enum FactoryType
    {
        Singleton,
        MonoSingleton,
        Transient,
        Pool
    }
}
