/*
 * Parsed table: Init runs after parsing, and Get finds an entry by id.
 */
using System;

namespace SELBETO
{

    /// <summary>
    /// 表格数据抽象接口
    /// </summary>
    public interface IDataInfo:IDisposable
    {

        void Init();
        object Get(string _id);
    }
}
