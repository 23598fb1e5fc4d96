/*
 * Static entry point for sending an event to a module manager. The overloads turn an AreaCode or a
 * numeric string into an int, and the int overload picks the manager singleton and calls its
 * Excute. For example, Dispatch("1", "CAM_LOCK") parses to 1 and reaches CameraModuleManager,
 * which passes the event to its bound subscribers.
 */
using SELBETO;

namespace SELBETO
{
    /// <summary>
    /// 消息管理
    /// </summary>
    public class ManagerCenter
    {
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="areaCode">模块区域代码</param>
        /// <param name="eventCode">消息事件代码</param>
        /// <param name="message">消息体</param>
        public static void Dispatch(AreaCode areaCode, string eventCode, object message = null)
        {
            // The enum's underlying value is used as the area number.
            Dispatch((int)areaCode, eventCode, message);
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="areaCode">模块区域代码</param>
        /// <param name="eventCode">消息事件代码</param>
        /// <param name="message">消息体</param>
        public static void Dispatch(string areaCode, string eventCode, object message = null)
        {
            // int.Parse throws FormatException for text that isn't a whole number.
            ManagerCenter.Dispatch(int.Parse(areaCode), eventCode, message);
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="areaCode">模块区域代码</param>
        /// <param name="eventCode">消息事件代码</param>
        /// <param name="message">消息体</param>
        public static void Dispatch(int areaCode, string eventCode, object message = null)
        {
            // Areas 0 to 5 map, in that order, to UIModuleManager, CameraModuleManager,
            // NodeModuleManager, SceneModuleManager, SceneObjctManager and StateModuleManager. Any
            // other number is dropped without a warning.
            switch (areaCode)
            {
                default:
                    break;
                case 0:
                    UIModuleManager.Instace.Excute(eventCode, message);
                    break;
                case 1:
                    CameraModuleManager.Instance.Excute(eventCode, message);
                    break;
                case 2:
                    NodeModuleManager.Instance.Excute(eventCode, message);
                    break;
                case 3:
                    SceneModuleManager.Instance.Excute(eventCode, message);
                    break;
                case 4:
                    SceneObjctManager.Instance.Excute(eventCode, message);
                    break;
                case 5:
                    StateModuleManager.Instance.Excute(eventCode, message);
                    break;
            }
        }
    }
}
