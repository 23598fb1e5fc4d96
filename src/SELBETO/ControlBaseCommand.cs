/*
 * Base command whose Excute, Undo and Dispose do nothing until a subclass overrides them.
 */
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 控制器命令，提供撤销功能
    /// </summary>
    public class ControlBaseCommand : IBaseCommand, System.IDisposable
    {
        public virtual void Dispose()
        {
        }

        public virtual void Excute()
        {
        }

        public virtual void Undo()
        {
        }
    }
}
