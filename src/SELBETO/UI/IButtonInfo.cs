/*
 * Describes one button through three getters: an ID, a display name and whether it is enabled.
 */
namespace SELBETO
{
    /// <summary>
    /// 按钮信息接口（UIUtil.CreateButtonList 用）
    /// </summary>
    public interface IButtonInfo
    {
        string GetID();

        string GetName();

        bool GetEnable();
    }
}
