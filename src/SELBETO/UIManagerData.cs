/*
 * Bundle of a view name, optional data and an optional completion callback. The three constructors
 * set whichever parts are given and null the rest.
 */
using System;
using UnityEngine;

namespace SELBETO
{

    /// <summary>
    /// 模块消息体
    /// </summary>
    public class UIManagerData: IDisposable
    {
        public UIManagerData(string _uiViewName)
        {
            UIViewName = _uiViewName;
            UIData = null;
            OnCompletedAction = null;
        }
        public UIManagerData(string _uiViewName, object _data)
        {
            UIViewName = _uiViewName;
            UIData = _data;
            OnCompletedAction = null;
        }
        public UIManagerData(string _uiViewName, object _data, Action _action)
        {
            UIViewName = _uiViewName;
            UIData = _data;
            OnCompletedAction = _action;
        }

        public string UIViewName;
        public object UIData;
        public Action OnCompletedAction;

        /// <summary>
        /// Dispose only nulls the three fields, dropping the references to the data and callback.
        /// The instance can still be read afterwards and shows nulls.
        /// </summary>
        public void Dispose()
        {
            UIViewName = null;
            UIData = null;
            OnCompletedAction = null;
        }
    }
}
