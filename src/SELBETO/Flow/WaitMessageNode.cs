/*
 * Condition that completes when NodeManager delivers the message named by NodeMessageCode. It
 * registers itself as a listener in Awake and removes the registration for that code in OnDisable.
 * Excute forwards to Check, which marks success only for a message without data.
 */
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.UI;

namespace SELBETO.Flow
{
    [NodeClass("WaitMessageNode", NodeClassAttribute.NodeType.Leaf)]
    /// <summary>
    /// 等待消息节点，在同一个GameObject上的消息节点进行通信
    /// </summary>
    public class WaitMessageNode : MessageNodeBase, IMessageNode
    {
        protected override void Awake()
        {
            base.Awake();
            Bind(NodeMessageCode);


        }
        /// <summary>
        /// 绑定消息
        /// </summary>
        /// <param name="_code">消息Code</param>
        protected void Bind(string _code)
        {
            // A bad code only logs a warning; the node is still registered under it.
            if (string.IsNullOrEmpty(_code) || _code.ToUpper() == "NONE")
            {
                Debug.LogWarning(gameObject.name + ",该消息ID错误！请检查！");
            }
            MonoSingleton<NodeManager>.Instance.RegistListener(_code, this);
        }
        private void OnDisable()
        {
            UnBind();
        }

        /// <summary>
        /// 解绑消息
        /// </summary>
        protected void UnBind()
        {
            MonoSingleton<NodeManager>.Instance.RemoveListener(NodeMessageCode);
        }

        public override void Check(object _data = null)
        {
            base.Check();
            //不附带数据
            if (_data == null)
            {
                // Messages that carry data leave isSuccess untouched here; WaitMessageNodeByString
                // checks the data instead.
                isSuccess = true;
            }
        }

        public virtual void Excute(object _data = null)
        {
            Check(_data);
        }

        public override void OnStop()
        {
            base.OnStop();
            // After stopping, marks enter, run and exit as done, in addition to the success set by
            // Condition.OnStop.
            isOnRun = isOnEnter = isOnExit = true;
        }
    }
}
