/*
 * UI-area controller. OnInit binds ten codes for 2D and 3D views on UIModuleManager, whose init
 * hooks call it, and Excute unpacks each message and forwards it to UIMgr.Instance. Messages are
 * told apart by exact runtime type, so the number and types of MessageData slots decide which
 * arguments reach UIMgr, and unmatched shapes log a warning. OnDisable unbinds before disposing.
 */
using UnityEngine;

namespace SELBETO
{
    [MonoSingletonPath("[控制器]/UIControlManager")]
    public class UIControlManager : ControlBase<UIModuleManager>, ISingleton, System.IDisposable
	{
		public static UIControlManager Instance => MonoSingletonProperty<UIControlManager>.Instance;

		public void Dispose()
		{
			MonoSingletonProperty<UIControlManager>.Dispose();
		}

		/// <summary>
		/// OnSingletonInit and OnCreate are empty, so binding waits until UIModuleManager calls
		/// OnInit.
		/// </summary>
		public void OnSingletonInit()
		{
		}
        public void OnCreate()
        {
        }

        /// <summary>
        /// UnBind runs first so UIModuleManager stops sending events here; it also clears the
        /// bound-code list kept in ControlBase.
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
            // RegistEvent appends this controller to each code's list and creates the list when
            // the code is new.
            Bind("UI_SHOW", "UI_HIDE", "UI_UPDATE", "UI_CLEAR", "UI_INITIAL", "UI_MODE", "UI_SHOW_3D", "UI_HIDE_3D", "UI_UPDATE_3D", "UI_INITIAL_3D");
        }

        /// <summary>
        /// 返回模块管理类实现实例的接口
        /// </summary>
        /// <returns></returns>
        protected override UIModuleManager GetInstance()
        {
            // UIModuleManager exposes its singleton as Instace, and Bind and UnBind register with
            // that manager.
            return UIModuleManager.Instace;
        }

        /// <summary>
        /// 执行事件
        /// </summary>
        /// <param name="eventCode">消息事件代码</param>
        /// <param name="message">可选参数消息</param>
        public override void Excute(string eventCode, object message)
        {
            // Most branches call message.GetType() first, so a null message throws for every code
            // except UI_CLEAR. A code with no case is ignored.
            switch (eventCode)
            {
                case "UI_SHOW":
                    // ShowUI always gets four arguments: the view name from Arg1.ToString(), two
                    // data values and a callback. Shorter messages fill the missing slots with
                    // null; for example, a MessageData<object, object, System.Action> holding a
                    // name, data and callback becomes ShowUI(name, data, null, callback).
                    if (message.GetType() == typeof(MessageData<object, object, object, System.Action>))
                    {
                        MessageData<object, object, object, System.Action> md = message as MessageData<object, object, object, System.Action>;
                        // Arg1 must be non-null in every MessageData branch, since its ToString()
                        // gives the view name. Any object works, because only its text form is
                        // used.
                        UIMgr.Instance.ShowUI(md.Arg1.ToString(), md.Arg2, md.Arg3, md.Arg4);
                    }
                    else if (message.GetType() == typeof(MessageData<object, object, System.Action>))
                    {
                        MessageData<object, object, System.Action> md = message as MessageData<object, object, System.Action>;
                        UIMgr.Instance.ShowUI(md.Arg1.ToString(), md.Arg2, null, md.Arg3);
                    }
                    else if (message.GetType() == typeof(MessageData<object, object>))
                    {
                        // Generic type arguments must match exactly, so an Action placed in an
                        // object slot is passed as data, never as the callback.
                        MessageData<object, object> md = message as MessageData<object, object>;
                        UIMgr.Instance.ShowUI(md.Arg1.ToString(), md.Arg2, null, null);
                    }
                    else if (message.GetType() == typeof(MessageData<object, System.Action>))
                    {
                        // Name and callback only: both data arguments are null.
                        MessageData<object, System.Action> md = message as MessageData<object, System.Action>;
                        UIMgr.Instance.ShowUI(md.Arg1.ToString(), null, null, md.Arg2);
                    }
                    else if (message.GetType() == typeof(MessageData<object>))
                    {
                        MessageData<object> md = message as MessageData<object>;
                        UIMgr.Instance.ShowUI(md.Arg1.ToString(), null, null, null);
                    }
                    else if (message.GetType() == typeof(string))
                    {
                        UIMgr.Instance.ShowUI(message.ToString(), null, null, null);
                    }
                    else
                    {
                        Debug.LogWarning("UI_SHOW发送消息类型不匹配！");
                    }
                    break;
                case "UI_HIDE":
                    // Hide takes the view name and an optional callback; a MessageData<object> and
                    // a string both pass null for the callback.
                    if (message.GetType() == typeof(MessageData<object, System.Action>))
                    {
                        MessageData<object, System.Action> md = message as MessageData<object, System.Action>;
                        UIMgr.Instance.HideUI(md.Arg1.ToString(), md.Arg2);
                    }
                    else if (message.GetType() == typeof(MessageData<object>))
                    {
                        MessageData<object> md = message as MessageData<object>;
                        UIMgr.Instance.HideUI(md.Arg1.ToString(), null);
                    }
                    else if (message.GetType() == typeof(string))
                    {
                        UIMgr.Instance.HideUI(message.ToString(), null);
                    }
                    else
                    {
                        Debug.LogWarning("UI_HIDE发送消息类型不匹配！");
                    }
                    break;
                case "UI_UPDATE":
                    // Only a two-slot MessageData is accepted, giving the view name and the update
                    // data.
                    if (message.GetType() == typeof(MessageData<object, object>))
                    {
                        MessageData<object, object> md = message as MessageData<object, object>;
                        UIMgr.Instance.UpdateUI(md.Arg1.ToString(), md.Arg2);
                    }
                    else
                    {
                        Debug.LogWarning("UI_UPDATE发送消息类型不匹配！");
                    }
                    break;
                case "UI_CLEAR":
                    // The message is not read.
                    UIMgr.Instance.Clear();
                    break;
                case "UI_INITIAL":
                    // Initialize takes one string: either the message itself or Arg1.ToString() of
                    // a MessageData<object>.
                    if (message.GetType() == typeof(string))
                        UIMgr.Instance.Initialize(message.ToString());
                    else if (message.GetType() == typeof(MessageData<object>))
                    { MessageData<object> md = message as MessageData<object>; UIMgr.Instance.Initialize(md.Arg1.ToString()); }
                    else { Debug.LogWarning("UI_INITIAL发送消息类型不匹配！"); }
                    break;
                case "UI_MODE":
                    // There is no type check here. The message is unboxed straight to
                    // UIMgr.UIModeType, so a null or mismatched value throws at the cast instead
                    // of logging a warning.
                    UIMgr.Instance.SetUIMode((UIMgr.UIModeType)message);
                    break;
                case "UI_SHOW_3D":
                    // The 3D cases accept the same message shapes as their 2D counterparts and
                    // call the 3D methods of UIMgr with the same argument order.
                    if (message.GetType() == typeof(MessageData<object, object, object, System.Action>))
                    {
                        MessageData<object, object, object, System.Action> md = message as MessageData<object, object, object, System.Action>;
                        UIMgr.Instance.Show3DUI(md.Arg1.ToString(), md.Arg2, md.Arg3, md.Arg4);
                    }
                    else if (message.GetType() == typeof(MessageData<object, object, System.Action>))
                    {
                        MessageData<object, object, System.Action> md = message as MessageData<object, object, System.Action>;
                        UIMgr.Instance.Show3DUI(md.Arg1.ToString(), md.Arg2, null, md.Arg3);
                    }
                    else if (message.GetType() == typeof(MessageData<object, object>))
                    {
                        MessageData<object, object> md = message as MessageData<object, object>;
                        UIMgr.Instance.Show3DUI(md.Arg1.ToString(), md.Arg2, null, null);
                    }
                    else if (message.GetType() == typeof(MessageData<object, System.Action>))
                    {
                        MessageData<object, System.Action> md = message as MessageData<object, System.Action>;
                        UIMgr.Instance.Show3DUI(md.Arg1.ToString(), null, null, md.Arg2);
                    }
                    else if (message.GetType() == typeof(MessageData<object>))
                    {
                        MessageData<object> md = message as MessageData<object>;
                        UIMgr.Instance.Show3DUI(md.Arg1.ToString(), null, null, null);
                    }
                    else if (message.GetType() == typeof(string))
                    {
                        UIMgr.Instance.Show3DUI(message.ToString(), null, null, null);
                    }
                    else
                    {
                        Debug.LogWarning("UI_SHOW发送消息类型不匹配！");
                    }
                    break;
                case "UI_HIDE_3D":
                    // Same shapes as UI_HIDE; the callback goes to Hide3DUI as its second
                    // argument.
                    if (message.GetType() == typeof(MessageData<object, System.Action>))
                    {
                        MessageData<object, System.Action> md = message as MessageData<object, System.Action>;
                        UIMgr.Instance.Hide3DUI(md.Arg1.ToString(), md.Arg2);
                    }
                    else if (message.GetType() == typeof(MessageData<object>))
                    {
                        MessageData<object> md = message as MessageData<object>;
                        UIMgr.Instance.Hide3DUI(md.Arg1.ToString(), null);
                    }
                    else if (message.GetType() == typeof(string))
                    {
                        UIMgr.Instance.Hide3DUI(message.ToString(), null);
                    }
                    else
                    {
                        Debug.LogWarning("UI_HIDE发送消息类型不匹配！");
                    }
                    break;
                case "UI_UPDATE_3D":
                    // As with UI_UPDATE, only a two-slot MessageData is accepted.
                    if (message.GetType() == typeof(MessageData<object, object>))
                    {
                        MessageData<object, object> md = message as MessageData<object, object>;
                        UIMgr.Instance.Update3DUI(md.Arg1.ToString(), md.Arg2);
                    }
                    else
                    {
                        Debug.LogWarning("UI_UPDATE发送消息类型不匹配！");
                    }
                    break;
                case "UI_INITIAL_3D":
                    // Same two shapes as UI_INITIAL, passed to Initialize3D.
                    if (message.GetType() == typeof(string))
                        UIMgr.Instance.Initialize3D(message.ToString());
                    else if (message.GetType() == typeof(MessageData<object>))
                    { MessageData<object> md = message as MessageData<object>; UIMgr.Instance.Initialize3D(md.Arg1.ToString()); }
                    else { Debug.LogWarning("UI_INITIAL发送消息类型不匹配！"); }
                    break;
            }
        }
    }
}
