/*
 * Composite node that ticks its children in order and completes once all of them have completed.
 */
using UnityEngine;

namespace SELBETO.Flow
{
    /// <summary>
    /// 顺序节点
    /// </summary>
    [NodeClass("SequenceNode",NodeClassAttribute.NodeType.Composite)]
    public class SequenceNode : CompositeNode
    {
        /// <summary>
        /// 节点下标
        /// </summary>
        private int taskIndex;

        /// <summary>
        /// 循环调用子节点，返回结果
        /// </summary>
        /// <returns></returns>
        public override NodeState OnRun()
        {
            nodeState = NodeState.RUNNING;
            // Restarts from index 0 on every tick. Completed children are ticked again, but they
            // only rerun OnRun, so the loop quickly reaches the first unfinished child.
            taskIndex = 0;
            while (taskIndex < ChildNodeList.Count)
            {
                if (ChildNodeList[taskIndex].Tick() != NodeState.COMPLETE)
                {
                    break;
                }

                taskIndex++;
            }

            // True when taskIndex has reached the count. An empty list completes on the first
            // tick, since 0 > -1.
            if (taskIndex > ChildNodeList.Count - 1)
            {
                nodeState = NodeState.COMPLETE;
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
