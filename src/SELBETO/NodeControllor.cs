/*
 * Node-area controller. OnInit binds the single code NODE_SEND_MSSAGE on NodeModuleManager, whose
 * init hooks call it. Excute turns the message into a name and optional data for
 * NodeManager.Instance.Dispatch. The controller's own singleton hooks are empty.
 */
using UnityEngine;

namespace SELBETO
{
    [MonoSingletonPath("[控制器]/NodeControllor")]
    public class NodeControllor : ControlBase<NodeModuleManager>, ISingleton, System.IDisposable
	{
		public static NodeControllor Instance => MonoSingletonProperty<NodeControllor>.Instance;

		public void Dispose()
		{
			MonoSingletonProperty<NodeControllor>.Dispose();
		}

		public void OnSingletonInit()
		{
		}

        /// <summary>
        /// Unbinding before Dispose takes this instance out of NodeModuleManager's table.
        /// </summary>
        private void OnDisable()
        {
            UnBind();
            Dispose();
        }
        /// <summary>
        /// 初始化及绑定感兴趣的事件代码
        /// </summary>
        public override void OnInit()
        {
            Bind("NODE_SEND_MSSAGE");
        }

        /// <summary>
        /// 返回模块管理类实现实例的接口
        /// </summary>
        /// <returns></returns>
        protected override NodeModuleManager GetInstance()
        {
            return NodeModuleManager.Instance;
        }

        /// <summary>
        /// 执行事件
        /// </summary>
        /// <param name="eventCode">消息事件代码</param>
        /// <param name="message">可选参数消息</param>
        public override void Excute(string eventCode, object message)
        {
            if (eventCode=="NODE_SEND_MSSAGE")
            {
                // The call to message.ToString() means a null message throws here, before any type
                // test.
                Debug.Log(message + "," + message.ToString());
                // A string or a MessageData<object> gives a name with null data, and a
                // MessageData<object, object> adds Arg2 as data. Any other type is ignored without
                // a warning.
                if (message.GetType()==typeof(string))
                {
                    NodeManager.Instance.Dispatch(message.ToString(), null);
                } else if (message.GetType() == typeof(MessageData<object>))
                {
                    MessageData<object> md = message as MessageData<object>;
                    NodeManager.Instance.Dispatch(md.Arg1.ToString(), null);
                } else if (message.GetType() == typeof(MessageData<object,object>))
                {
                    MessageData<object, object> md = message as MessageData<object, object>;
                    NodeManager.Instance.Dispatch(md.Arg1.ToString(), md.Arg2);
                }
            }
        }

        public void OnCreate()
        {

        }
	}
}
