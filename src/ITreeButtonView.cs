/// <summary>
/// 树形按钮UI视图接口
/// </summary>
public interface ITreeButtonView
{
    /// <summary>
    /// Receives the tree menu node this button view displays.
    /// </summary>
    void SetData(ITreeMenuData _data);
}
