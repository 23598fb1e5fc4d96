/*
 * Decorator that completes at once and, on exit, stops its wrapped node plus a set of action
 * nodes, clearing their IsWait so that their OnRun stops waiting.
 */
using UnityEngine;
using Loxodon.Framework.Localizations;
using System.Collections.Generic;
namespace SELBETO.Flow
{
    /// <summary>
    /// 用在复合节点的子节点，子节点下的第一个节点的子节点下面,填了对象需要停止同时执行的节点
    /// 如果对象为空，就停止，动画节点
    /// </summary>
    public class StopSomeNode : Decorator
    {
        public ActionNode[] actionNodes;
        public override NodeState OnRun()
        {
            nodeState = NodeState.COMPLETE;
            return nodeState;
        }
        public override void OnExit()
        {
            Node.OnStop();
            // With no nodes assigned, the set is built once from the active ActionNodes in the
            // wrapped node's hierarchy that have IsWait on, and it is kept for later exits.
            if (actionNodes.Length == 0)
            {
                var arr = Node.GetComponentsInChildren<ActionNode>();
                List<ActionNode> list = new List<ActionNode>();
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i].IsWait)
                    {
                        list.Add(arr[i]);
                    }
                }
                actionNodes = list.ToArray();
            }
            for (int i = 0; i < actionNodes.Length; i++)
            {
                actionNodes[i].IsWait = false;
                actionNodes[i].OnStop();

            }
        }
    }
}
