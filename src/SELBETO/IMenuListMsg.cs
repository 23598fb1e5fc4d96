namespace SELBETO
{
    /// <summary>
    /// 目录菜单按钮消息处理接口
    /// </summary>
    public interface IMenuListMsg
    {
        bool MenuBtnMsg(object _data);
    }
}
