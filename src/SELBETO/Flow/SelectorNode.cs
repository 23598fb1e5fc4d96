/*
 * Composite node that ticks its children in order and completes as soon as one of them returns
 * COMPLETE.
 */
using UnityEngine;

namespace SELBETO.Flow
{
    /// <summary>
    /// 选择节点类
    /// </summary>
    [NodeClass("SelectorNode",NodeClassAttribute.NodeType.Composite)]
    public class SelectorNode : CompositeNode
    {
        /// <summary>
        /// 子节点下标
        /// </summary>
        private int taskIndex;

        /// <summary>
        /// 循环调用子节点，返回结果
        /// </summary>
        /// <returns></returns>
        public override NodeState OnRun()
        {
            if (ChildNodeList == null || ChildNodeList.Count <= 0)
            {
                // An empty list returns FAILURE without storing it in nodeState.
                return NodeState.FAILURE;
            }

            foreach (var item in ChildNodeList)
            {
                // A child that is still RUNNING does not stop the loop, so later children are
                // ticked in the same call. If none completes, nodeState keeps its previous value,
                // which is READY on the first tick.
                if (item.Tick() == NodeState.COMPLETE)
                {
                    nodeState = NodeState.COMPLETE;
                    break;
                }
            }

            return nodeState;
        }

        public override void OnReset()
        {
            base.OnReset();

            taskIndex = 0;
        }
    }
}
