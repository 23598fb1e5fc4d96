/*
 * Composite node that ticks every child on each of its own ticks and derives its state from
 * counters. It completes when all children complete. It fails when all fail, or when none is still
 * running but not all succeeded; otherwise it stays RUNNING.
 */
using UnityEngine;

namespace SELBETO.Flow
{
    /// <summary>
    /// 并行节点
    /// </summary>
    [NodeClass("ParallelNode",NodeClassAttribute.NodeType.Composite)]
    public class ParallelNode : CompositeNode
    {
        /// <summary>
        /// 任务下标
        /// </summary>
        private int taskIndex;

        /// <summary>
        /// 失败个数
        /// </summary>
        private int failCount;

        /// <summary>
        /// 成功个数
        /// </summary>
        private int successCount;

        protected override void Awake()
        {
            base.Awake();

            taskIndex = 0;
        }

        /// <summary>
        /// 开始执行子节点列表
        /// </summary>
        /// <returns></returns>
        public override NodeState OnRun()
        {
            if (ChildNodeList == null || ChildNodeList.Count <= 0)
            {
                nodeState = NodeState.COMPLETE;
                return nodeState;
            }

            nodeState = NodeState.RUNNING;

            // Both counters start at the child count and count down. For example, with 3 children
            // where 2 complete and 1 fails, successCount is 1 and failCount is 2. Their sum, 3, is
            // not above 3, so the result is FAILURE.
            failCount = ChildNodeList.Count;
            successCount = ChildNodeList.Count;

            foreach (var item in ChildNodeList)
            {
                // Finished children are ticked again each time, but Tick then only calls their
                // OnRun, because their enter and exit flags are already set.
                var temp = item.Tick();

                if (temp == NodeState.COMPLETE)
                {
                    successCount--;
                }
                else if (temp == NodeState.FAILURE)
                {
                    failCount--;
                }
            }

            if (successCount <= 0)
            {
                nodeState = NodeState.COMPLETE;
            }

            // Checked after success, so all-failed returns FAILURE. A mix of success and failure
            // with no child still running also returns FAILURE.
            if (failCount <= 0 || (successCount > 0 && successCount + failCount <= ChildNodeList.Count))
            {
                nodeState = NodeState.FAILURE;
            }

            return nodeState;
        }

        public override void OnReset()
        {
            base.OnReset();

            failCount = ChildNodeList.Count;
            successCount = ChildNodeList.Count;
        }
    }
}
