namespace SELBETO
{
    /// <summary>
    /// ViewModel 标记接口（ViewModelBinder 按类型登记）
    /// </summary>
    public interface IViewModel
    {
    }
}
