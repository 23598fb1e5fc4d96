using System;

namespace SELBETO
{
    /// <summary>
    /// 个人注释接口（NotePanel 实现）
    /// </summary>
    public interface InoteInfo : IDisposable
    {
    }
}
