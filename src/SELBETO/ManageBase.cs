/*
 * Base for module managers: holds a table from event code to subscribers and fans each event out
 * to them. Controllers add and remove themselves through RegistEvent and RemoveEvent, usually via
 * ControlBase.Bind and UnBind. ManagerCenter picks the manager by area code before calling Excute.
 * The table belongs to one manager instance and is built in the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELBETO;

namespace SELBETO
{

    /// <summary>
    /// 管理其子模块器基类
    /// </summary>
    public abstract class ManageBase : MonoBehaviour, IModuleBase
    {

        #region 属性
        /// <summary>
        /// Each list holds a subscriber at most once, and RemoveEvent drops a code together with
        /// its last subscriber, so a listed code never keeps an empty list.
        /// </summary>
        private Dictionary<string, List<IModuleBase>> dict;
        #endregion

        #region 构造方法
        /// <summary>
        /// 默认构造方法
        /// </summary>
        protected ManageBase()
        {
            this.dict = new Dictionary<string, List<IModuleBase>>();
        }
        #endregion

        #region 方法

        /// <summary>
        /// 执行子模块事件
        /// </summary>
        /// <param name="eventCode">事件代码</param>
        /// <param name="Message">传递的消息</param>
        public virtual void Excute(string eventCode, object Message = null)
        {
            // An unregistered code, including one whose last subscriber was removed, logs a
            // warning naming this GameObject and returns.
            if (!this.dict.ContainsKey(eventCode))
            {
                Debug.LogWarning("没有事件代码:"+base.name + "," + eventCode);

                return;
            }
            List<IModuleBase> moduleList = this.dict[eventCode];
            // Subscribers run in registration order. For example, CAM_LOCK bound only by
            // CameraControlManager calls that controller's Excute once.
            for (int i = 0; i < moduleList.Count; i++)
            {
                moduleList[i].Excute(eventCode, Message);
            }
        }
        /// <summary>
        /// 注册子模块事件
        /// </summary>
        /// <param name="eventCode">事件代码</param>
        /// <param name="moduleBase">子模块</param>
        public virtual void RegistEvent(string eventCode, IModuleBase moduleBase)
        {
            List<IModuleBase> list = null;
            // The first registration for a code creates its list. Later ones append only if this
            // subscriber is absent, so binding the same codes twice adds nothing.
            if (!this.dict.ContainsKey(eventCode))
            {
                list = new List<IModuleBase>();
                list.Add(moduleBase);
                this.dict.Add(eventCode, list);
                return;
            }
            list = this.dict[eventCode];
            if (!list.Contains(moduleBase))
            {
                list.Add(moduleBase);
            }
        }
        /// <summary>
        /// 注册子模块事件(一次可以注册多个事件代码)
        /// </summary>
        /// <param name="eventCodes">事件代码数组</param>
        /// <param name="moduleBase">子模块</param>
        public virtual void RegistEvent(string[] eventCodes, IModuleBase moduleBase)
        {
            for (int i = 0; i < eventCodes.Length; i++)
            {
                this.RegistEvent(eventCodes[i], moduleBase);
            }
        }
        /// <summary>
        /// 移除子模块事件
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="moduleBase"></param>
        public virtual void RemoveEvent(string eventCode, IModuleBase moduleBase)
        {
            // Removing from an unknown code only warns.
            if (!this.dict.ContainsKey(eventCode))
            {
                Debug.LogWarning("没有事件代码:" + base.name + "," + eventCode);
                return;
            }
            List<IModuleBase> moduleList = this.dict[eventCode];
            // With exactly one subscriber left, the whole code is dropped when that subscriber is
            // moduleBase.
            if (moduleList.Count == 1 && moduleList.Contains(moduleBase))
            {
                this.dict.Remove(eventCode);
                return;
            }
            // List.Remove does nothing when moduleBase isn't subscribed, so the other subscribers
            // stay.
            moduleList.Remove(moduleBase);
        }
        /// <summary>
        /// 移除子模块事件(一次可以移除多个事件代码)
        /// </summary>
        /// <param name="eventCodes"></param>
        /// <param name="moduleBase"></param>
        public virtual void RemoveEvent(string[] eventCodes, IModuleBase moduleBase)
        {
            for (int i = 0; i < eventCodes.Length; i++)
            {
                this.RemoveEvent(eventCodes[i], moduleBase);
            }
        }

        /// <summary>
        /// 清空管理器内容
        /// </summary>
        public virtual void Clear()
        {
            // Each list is emptied before the table itself. Afterwards every code is unknown until
            // controllers bind again.
            foreach(KeyValuePair<string, List<IModuleBase>> dictEntry in dict)
            {
                (dictEntry.Value as List<IModuleBase>).Clear();
            }

            dict.Clear();
        }
        #endregion
    }
}
