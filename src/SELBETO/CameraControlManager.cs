/*
 * Routes camera events to the scene camera. OnInit binds ten event codes on CameraModuleManager
 * through ControlBase.Bind. A ManagerCenter dispatch with area code 1 then reaches
 * CameraModuleManager.Excute, which calls Excute here. Excute tests the message's exact runtime
 * type, unpacks MessageData wrappers, resolves string targets through SceneObjctManager and
 * forwards the call to CameraManage.Instance; most unmatched shapes only log a warning. OnDisable
 * unbinds before disposing, so the manager stops holding this controller.
 */
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// Singleton controller. Both OnSingletonInit and OnCreate run OnInit, and RegistEvent skips a
    /// subscriber already listed for a code, so a second run doesn't make an event arrive twice.
    /// </summary>
    [MonoSingletonPath("[控制器]/CameraControlManager")]
	public class CameraControlManager : ControlBase<CameraModuleManager>, ISingleton, System.IDisposable
	{
		public static CameraControlManager Instance => MonoSingletonProperty<CameraControlManager>.Instance;

		public void Dispose()
		{
			MonoSingletonProperty<CameraControlManager>.Dispose();
		}

		public void OnSingletonInit()
		{
			OnInit();
		}

        public void OnCreate()
        {
            OnInit();
        }

        /// <summary>
        /// UnBind runs first so the module manager removes this instance from its code lists before
        /// the singleton is disposed.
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
            Bind("CAM_MOVT_TO_TARGET", "CAM_ACTIVE_CAMERA", "CAM_SET_TO_TARGET", "CAM_RAY_ON_UI", "CAM_LOCK", "CAM_UNLOCK", "CAM_INIT", "CAM_EXCUTE", "CAM_CLEAR", "CAM_LIGHT");
        }

        /// <summary>
        /// 返回模块管理类实现实例的接口
        /// </summary>
        /// <returns></returns>
        protected override CameraModuleManager GetInstance()
        {
            return CameraModuleManager.Instance;
        }

        /// <summary>
        /// 执行事件
        /// </summary>
        /// <param name="eventCode">消息事件代码</param>
        /// <param name="message">可选参数消息</param>
        public override void Excute(string eventCode, object message)
        {
            // Codes that read the message call message.GetType() with no null check, so their
            // message must be non-null; CAM_LOCK, CAM_UNLOCK and CAM_CLEAR never read it. A code
            // with no case here falls through the switch and does nothing.
            switch (eventCode)
            {
                case "CAM_MOVT_TO_TARGET":
                    // Three shapes are accepted: a target with a completion callback, a target
                    // alone, or a bare GameObject. The tests use == on the runtime type, so only
                    // these exact types match and anything else logs a warning.
                    if (message.GetType() == typeof(MessageData<object,System.Action>))
                    {
                        MessageData<object, System.Action> md = message as MessageData<object, System.Action>;
                        GameObject tGObj = null;
                        // Arg1 may be the GameObject itself or a name looked up in
                        // SceneObjctManager. Any other type leaves tGObj null, and MoveToTarget is
                        // still called with it.
                        if (md.Arg1.GetType() == typeof(GameObject))
                        {
                            tGObj = md.Arg1 as GameObject;

                        }
                        else if (md.Arg1.GetType() == typeof(string))
                        {
                            tGObj = SceneObjctManager.Instance.GetObject(md.Arg1.ToString());
                        }
                        // The callback is passed on to MoveToTarget rather than invoked here.
                        CameraManage.Instance.MoveToTarget(tGObj,  md.Arg2);
                    }
                    else if (message.GetType() == typeof(MessageData<object>))
                    {
                        MessageData<object> md = message as MessageData<object>;
                        GameObject tGObj = null;
                        if (md.Arg1.GetType() == typeof(GameObject))
                        {
                            tGObj = md.Arg1 as GameObject;

                        }
                        else if (md.Arg1.GetType() == typeof(string))
                        {
                            tGObj = SceneObjctManager.Instance.GetObject(md.Arg1.ToString());
                        }
                        CameraManage.Instance.MoveToTarget(tGObj, null);
                    }
                    else if (message.GetType() == typeof(GameObject))
                    {
                        GameObject tGObj = message as GameObject;
                        CameraManage.Instance.MoveToTarget(tGObj, null);
                    }
                    else
                    {
                        Debug.LogWarning("发送消息类型不匹配！");
                    }
                    break;
                case "CAM_ACTIVE_CAMERA":
                    // Only a plain string is accepted.
                    if (message.GetType() == typeof(string))
                    {
                        CameraManage.Instance.ActiveCamera(message.ToString());
                    }
                    else
                    {
                        Debug.LogWarning("CAM_ACTIVE_CAMERA发送消息类型不匹配！");
                    }
                    break;
                case "CAM_SET_TO_TARGET":
                    if (message.GetType() == typeof(GameObject))
                    {
                        GameObject tGObj = message as GameObject;
                        CameraManage.Instance.SetToTarget(tGObj);
                    }
                    else if (message.GetType() == typeof(MessageData<object, System.Action>))
                    {
                        MessageData<object, System.Action> md = message as MessageData<object, System.Action>;
                        GameObject tGObj = null;
                        if (md.Arg1.GetType() == typeof(GameObject))
                        {
                            tGObj = md.Arg1 as GameObject;

                        }
                        else if (md.Arg1.GetType() == typeof(string))
                        {
                            tGObj = SceneObjctManager.Instance.GetObject(md.Arg1.ToString());
                        }
                        CameraManage.Instance.SetToTarget(tGObj);
                        // Unlike CAM_MOVT_TO_TARGET, the callback is invoked here right after
                        // SetToTarget returns, and ?. skips it when it is null.
                        md.Arg2?.Invoke();
                    }
                    else if (message.GetType() == typeof(CameraBasicData))
                    {
                        CameraManage.Instance.SetCameraData(message as CameraBasicData);
                    }
                    else
                    {
                        Debug.LogWarning("CAM_SET_TO_TARGET发送消息类型不匹配！");
                    }
                    break;
                case "CAM_RAY_ON_UI":
                    if (message.GetType() == typeof(bool))
                    {
                        bool isRayOnHit = (bool)message;

                        // The flag is negated, so a true message disables camera control and a
                        // false message enables it.
                        CameraManage.Instance.SetCurrentEnableControl(!isRayOnHit);
                    }
                    else
                    {
                        Debug.LogWarning("CAM_RAY_ON_UI发送消息类型不匹配！");
                    }
                    break;
                case "CAM_INIT":
                    // The message is logged before any test. A string goes to the string overload
                    // of InitCameraData, and anything else is passed as object, with no warning
                    // branch.
                    Debug.Log("CameraEventCode.CAM_INIT:" + message);
                    if (message.GetType() == typeof(string))
                    {
                        CameraManage.Instance.InitCameraData(message.ToString());
                        break;
                    } else
                    {
                        CameraManage.Instance.InitCameraData(message);
                        break;
                    }
                case "CAM_EXCUTE":
                    // A string is sent as the message name with null data. A MessageData<object,
                    // object> splits into Arg1.ToString() as the name and Arg2 as the data.
                    if (message.GetType() == typeof(string))
                    {
                        CameraManage.Instance.ExcuteMessage(message.ToString(), null);
                    }
                    else if (message.GetType() == typeof(MessageData<object, object>))
                    {
                        MessageData<object, object> md = message as MessageData<object, object>;
                        CameraManage.Instance.ExcuteMessage(md.Arg1.ToString(), md.Arg2);
                    }
                    else
                    {
                        Debug.LogWarning("CAM_ACTIVE_CAMERA发送消息类型不匹配！");
                    }
                    break;
                case "CAM_LOCK":
                    CameraManage.Instance.Lock();
                    break;
                case "CAM_UNLOCK":
                    CameraManage.Instance.UnLock();
                    break;
                case "CAM_CLEAR":
                    CameraManage.Instance.Clear();
                    break;
                case "CAM_LIGHT":
                    if (message.GetType() == typeof(bool))
                    {
                        bool state = (bool)message;
                        // The unboxed bool is handed directly to SwitchCameraLight.
                        CameraManage.Instance.SwitchCameraLight(state);
                    }
                    else
                    {
                        Debug.LogWarning("CAM_LIGHT发送消息类型不匹配！");
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads CurrentCamera from CameraManage on each call instead of caching it.
        /// </summary>
        public UnityEngine.Camera GetMainCamera()
        {
            return CameraManage.Instance.CurrentCamera;
        }
    }
}
