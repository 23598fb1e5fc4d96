using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 模块控制基类，装配模块管理
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class ControlBase<T> :MonoBehaviour, IModuleBase where T : ManageBase
    {
        /// <summary>
        /// Records every code passed to Bind, so UnBind removes the same set.
        /// </summary>
        private List<string> eventList = new List<string>();

        protected ApplicationContext appContext;
        /// <summary>
        /// 初始化
        /// </summary>
        public abstract void OnInit();
        /// <summary>
        /// 获得模块管理实例
        /// </summary>
        /// <returns></returns>
        protected abstract T GetInstance();
        /// <summary>
        /// 需要执行的方法
        /// </summary>
        /// <param name="areaCode"></param>
        /// <param name="Message"></param>
        public abstract void Excute(string areaCode, object Message = null);

        /// <summary>
        /// 绑定模块需要监听的事件及执行方法
        /// </summary>
        /// <param name="_eventCodes"></param>
        protected void Bind(params string[] _eventCodes)
        {

            // The whole accumulated list is registered again on each call. RegistEvent skips
            // entries already present, so repeated Bind calls add no duplicate subscribers.
            eventList.AddRange(_eventCodes);
            //添加事件
            this.GetInstance().RegistEvent(eventList.ToArray(), this);
        }

        /// <summary>
        /// The codes are removed from the manager first, then the local list is cleared.
        /// </summary>
        protected void UnBind()
        {
            this.GetInstance().RemoveEvent(eventList.ToArray(), this);
            eventList.Clear();
        }


        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="areaCode">模块区域代码</param>
        /// <param name="eventCode">消息事件代码</param>
        /// <param name="message">消息体</param>
        public void DispatchManagerCenter(int areaCode, string eventCode, object message)
        {
            // Area codes follow ManagerCenter.Dispatch: 0 UI, 1 camera, 2 node, 3 scene, 4 scene
            // objects, 5 state.
            ManagerCenter.Dispatch(areaCode, eventCode, message);
        }
    }
}
