/*
 * Condition that completes as soon as Check is called; it sets the node state directly and returns
 * it from OnRun instead of mapping isSuccess.
 */
using UnityEngine;

namespace SELBETO.Flow
{
    /// <summary>
    /// 等待触发
    /// </summary>
    public class WaitTrigger : Condition
    {
        public override void Check(object _data = null)
        {
            base.Check();
            nodeState = NodeState.COMPLETE;
        }

        public override NodeState OnRun()
        {
            return nodeState;
        }
    }
}
