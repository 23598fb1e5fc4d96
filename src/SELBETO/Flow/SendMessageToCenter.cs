/*
 * Action node that sends a message to ManagerCenter for the area given by AreaCode. The payload
 * shape depends on whether Data2 yields a non-empty value and whether IsWait is set. With IsWait,
 * a callback that sets COMPLETE travels with the data, and the node keeps its current state until
 * that callback is invoked. Without IsWait, the node completes right after the dispatch.
 */
using UnityEngine;
using UnityEngine.UI;
using Loxodon.Framework.Localizations;

namespace SELBETO.Flow
{
    [NodeClass("SendMessageNodeToCenter", NodeClassAttribute.NodeType.Leaf)]
    /// <summary>
    /// 发送消息节点，用于通信中心
    /// </summary>
    public class SendMessageToCenter : ActionNode
    {
        [HideInInspector]
        [NodeParameter("NodeMessageCodeIndex")]
        public int NodeMessageCodeIndex;
        [NodeParameter("AreaCode")]
        public AreaCode AreaCode;
        [NodeParameter("EnumNodeMessageCode")]
        public string NodeMessageCode;


        [SerializeField]
        public string NodeMessageClass;
        [NodeParameter("NodeMessageClassIndex")]
        public int NodeMessageClassIndex;

        [NodeParameter("MessageData")]
        [SerializeField]
        public SendMessageData Data1;
        public SendMessageData Data2;

        System.Action _action;

        public override void OnEnter()
        {
            // ToUpper makes the "NONE" check case-insensitive; with a bad code nothing is sent and
            // the state is left unchanged.
            if (string.IsNullOrEmpty(NodeMessageCode) || NodeMessageCode.ToUpper() == "NONE")
            {
                Debug.LogWarning("消息ID有误，请检查！");
                return;
            }
            if (IsWait)
            {
                // The handler is added on every OnEnter, so after several entries one invocation
                // runs it several times; each run only sets COMPLETE.
                _action += () =>
                {
                    nodeState = NodeState.COMPLETE;
                };

                // An empty Value turns into an empty string and selects the shorter payload.
                // Example: Data2 with Type Bool and Value "false" gives false, whose text "False"
                // is not empty, so both values are sent.
                if (!string.IsNullOrEmpty(Data2.GetDataValue().ToString()))
                {

                    ManagerCenter.Dispatch((int)AreaCode, NodeMessageCode,
                 new MessageData<object, object, System.Action>(Data1.GetDataValue(), Data2.GetDataValue(), _action));

                }
                else
                {
                    ManagerCenter.Dispatch((int)AreaCode, NodeMessageCode,
                        new MessageData<object, System.Action>(Data1.GetDataValue(), _action));
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(Data2.GetDataValue().ToString()))
                {

                    ManagerCenter.Dispatch((int)AreaCode, NodeMessageCode,
                  new MessageData<object, object>(Data1.GetDataValue(), Data2.GetDataValue()));
                }
                else
                {
                    ManagerCenter.Dispatch((int)AreaCode, NodeMessageCode,
                   new MessageData<object>(Data1.GetDataValue()));
                }


                nodeState = NodeState.COMPLETE;
            }

        }

        public override NodeState OnRun()
        {
            return nodeState;
        }

        public override void OnStop()
        {
            base.OnStop();
        }

    }
}
