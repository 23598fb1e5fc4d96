/*
 * Leaf node that writes LogContent to the Unity console once on entry. It completes on the same
 * tick, because Tick calls OnEnter before OnRun.
 */
using UnityEngine;

namespace SELBETO.Flow
{
    [NodeClass("Log", NodeClassAttribute.NodeType.Leaf)]
    public class Log : ActionNode
    {
        [NodeParameter("LogContent")]public string LogContent;

        public override void OnEnter()
        {
            base.OnEnter();
            
            Debug.Log(LogContent);

            nodeState = NodeState.COMPLETE;
        }


        public override NodeState OnRun()
        {
            return nodeState;
        }
    }
}
