namespace SELBETO
{
    /// <summary>
    /// 可点击对象标记接口
    /// </summary>
    public interface IClickObject
    {
    }
}
