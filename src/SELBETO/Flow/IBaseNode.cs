/*
 * A flow node is ticked for its NodeState, and can be reset, stopped and disposed.
 */
using System;
using SELBETO.Flow;

namespace SELBETO
{
    /// <summary>
    /// 流程节点接口（MonoBaseNode 实现）
    /// </summary>
    public interface IBaseNode : IDisposable
    {
        string ID { get; set; }

        NodeState Tick();

        void OnReset();

        void OnStop();
    }
}
