/*
 * Contract for any type that supplies a list of button info items of type T.
 */
using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 按钮信息列表接口
    /// </summary>
    public interface IButtonInfoList<T> where T : IButtonInfo
    {
        List<T> GetInfoList();
    }
}
