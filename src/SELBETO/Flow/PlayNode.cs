/*
 * Decorator that, with IsWait set, runs its child and passes on the child's state; with IsWait off
 * it reports COMPLETE without calling the child's OnRun.
 */
using UnityEngine;
using Loxodon.Framework.Localizations;

namespace SELBETO.Flow
{
    [NodeClass("PlayNode", NodeClassAttribute.NodeType.Leaf)]
    public class PlayNode : Decorator
    {
        [NodeParameter("IsWait")]
        public bool IsWait;
        public override NodeState OnRun()
        {
            if (IsWait)
            {
                nodeState = Node.OnRun();
            }
            else
            {
                nodeState = NodeState.COMPLETE;
            }

            return nodeState;
        }
    }
}
