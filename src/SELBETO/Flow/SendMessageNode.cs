/*
 * Message node that, on entry, dispatches NodeMessageCode with MessageData through NodeManager and
 * then completes. An empty code, or "NONE" in any letter case, only logs a warning and leaves the
 * state unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Loxodon.Framework.Localizations;

namespace SELBETO.Flow
{
    [NodeClass("SendMessageNode", NodeClassAttribute.NodeType.Leaf)]
    /// <summary>
    /// 发送消息节点，在同一个GameObject上的消息节点进行通信
    /// </summary>
    public class SendMessageNode : MessageNodeBase
    {
        public object MessageData;
        public override void OnEnter()
        {
            base.OnEnter();
            if (string.IsNullOrEmpty(NodeMessageCode) || NodeMessageCode.ToUpper() == "NONE")
            {
                Debug.LogWarning("消息ID有误，请检查！");
                return;
            }
            MonoSingleton<NodeManager>.Instance.Dispatch(NodeMessageCode, MessageData);
            nodeState = NodeState.COMPLETE;
        }

        public override NodeState OnRun()
        {
            // Returns the state set in OnEnter; the dispatch is not retried here.
            return nodeState;
        }

    }
}
