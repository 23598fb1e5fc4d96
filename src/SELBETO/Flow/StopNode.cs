/*
 * Decorator that completes on its first run and, on exit, calls OnStop on its wrapped node, which
 * for a Condition sets success.
 */
using UnityEngine;
using Loxodon.Framework.Localizations;

namespace SELBETO.Flow
{
    /// <summary>
    /// 用在复合节点的子节点，子节点下的第一个节点的子节点下面
    /// </summary>
    public class StopNode : Decorator
    {
        public override NodeState OnRun()
        {
            nodeState = NodeState.COMPLETE;
            return nodeState;
        }
        public override void OnExit()
        {
            Node.OnStop();
        }
    }
}
