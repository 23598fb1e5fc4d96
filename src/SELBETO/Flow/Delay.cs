/*
 * Leaf node that stays RUNNING until the accumulated frame time reaches delayTime, then reports
 * COMPLETE.
 */
using UnityEngine;

namespace SELBETO.Flow
{
    [NodeClass("Delay", NodeClassAttribute.NodeType.Leaf)]
    public class Delay : ActionNode
    {
        /// <summary>
        /// 延迟时间
        /// </summary>
        [NodeParameter("delayTime")] public float delayTime = 0;

        /// <summary>
        /// 计时器
        /// </summary>
        private float m_timer = 0;

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override NodeState OnRun()
        {
            // Time is summed from Time.deltaTime on each OnRun call, so only frames in which the
            // node is ticked count toward the delay. With delayTime 0, the first tick completes.
            m_timer += Time.deltaTime;
            if (m_timer >= delayTime)
            {
                nodeState = NodeState.COMPLETE;
            }
            else
            {
                nodeState = NodeState.RUNNING;
            }

            return nodeState;
        }

        /// <summary>
        /// 重置状态
        /// </summary>
        public override void OnReset()
        {
            base.OnReset();
            m_timer = 0;
        }


        public override void OnStop()
        {
            Debug.Log("Delay Stopped!!!");
            base.OnStop();
            // Setting the timer to delayTime makes any later OnRun report COMPLETE until OnReset
            // sets it back to zero.
            m_timer = delayTime;
        }
    }
}
