/*
 * Base class for a view that owns a spawned GameObject plus the data passed to it. InitView hides
 * the object, ShowView activates it before running the caller's callback, HideView runs the
 * callback before deactivating it, and Dispose clears the data and destroys the object. Pointer
 * events are attached by finding a child by name and passing it to UIEventListener. HideSelf asks
 * UIMgr to hide the view under its short class name.
 */
using System;
using UnityEngine;

namespace SELBETO.UI
{
    public abstract class UIViewBase : IDisposable
    {
        /// <summary>
        /// 生成出来的游戏窗体对象
        /// </summary>
        public GameObject UIObject;

        /// <summary>
        /// 传递到UI中的数据对象
        /// </summary>
        public object UIData;
        /// <summary>
        /// UI预制体的路径
        /// </summary>
        public string UIPath;
        /// <summary>
        /// UI预制体的名称
        /// </summary>
        public string UIPrefabName;

        public UIDisplayType UIDisType = new UIDisplayType();

        public UIViewBase()
        {
            // The prefab name defaults to the concrete subclass name, e.g. a subclass LoginCtrl
            // gets UIPrefabName LoginCtrl. The object-taking constructor leaves it null.
            UIPrefabName = GetType().Name;
        }

        public UIViewBase(object _object)
        {

        }

        /// <summary>
        /// 初始化界面显示
        /// </summary>
        public virtual void InitView()
        {
            // UIObject must be assigned before this runs; the view starts hidden until ShowView.
            UIObject.SetActive(false);

        }

        /// <summary>
        /// 刷新View
        /// </summary>
        public virtual void Refresh()
        {

        }

        #region 核心方法

        /// <summary>
        /// 显示UI及视图
        /// </summary>
        public virtual void ShowView(Action _action = null)
        {
            // With no UIObject nothing happens, and the callback is not run either.
            if (UIObject != null)
            {
                UIObject.SetActive(true);
                if (_action != null)
                {
                    _action();
                }
            }
        }

        /// <summary>
        /// 隐藏UI及视图
        /// </summary>
        public virtual void HideView(Action _action = null)
        {
            if (UIObject != null)
            {
                // The deactivation is appended to the caller's delegate, and combined delegates
                // run in order. The caller's callback therefore sees the object still active, and
                // the hide happens last.
                _action += new Action(() =>
                {
                    UIObject.SetActive(false);
                });
                if (_action != null)
                {
                    _action();
                }
            }
        }

        /// <summary>
        /// 冻结视图（UI不做任何处理）
        /// </summary>
        public virtual void FreezeView()
        {
            if (UIObject != null)
            {
                UIObject.SetActive(false);
            }
        }

        /// <summary>
        /// 重新显示视图
        /// </summary>
        public virtual void ReShowView()
        {
            if (UIObject != null)
            {
                UIObject.SetActive(true);

            }
        }

        /// <summary>
        /// 视图与对应的数据进行更新
        /// </summary>
        /// <param name="_uiData"></param>
        public virtual void UpdateView(object _uiData = null)
        {
            // A null argument keeps the current UIData rather than clearing it.
            if (_uiData != null)
            {
                UIData = _uiData;
            }
        }

        public virtual void Update()
        {

        }

        public virtual void Dispose()
        {
            UIData = null;
            // Object.Destroy takes effect at the end of the frame, so UIObject still exists for
            // the rest of the current frame.
            UnityEngine.Object.Destroy(UIObject);
        }

        #endregion

        #region 事件方法
        /// <summary>  
        /// 注册点击事件  
        /// </summary>  
        /// <param name="buttonName">按钮的名字</param>  
        /// <param name="delHandle">带有object参数的委托</param>  
        protected void RegistButtonClickEvent(string buttonName, Action<object> delHandle)
        {
            // The button is found by name under UIObject via Util.FindChildTrans, then registered
            // for OnClick.
            GameObject goButton = Util.FindChildTrans(UIObject, buttonName).gameObject;
            RegistButtonEvent(goButton, EventTriggerType.OnClick, delHandle);
        }

        /// <summary>  
        /// 注册点击事件  
        /// </summary>  
        /// <param name="goButton">按钮物体</param>  
        /// <param name="delHandle">带有object参数的委托</param>  
        protected void RegistButtonClickEvent(GameObject goButton, Action<object> delHandle)
        {
            RegistButtonEvent(goButton, EventTriggerType.OnClick, delHandle);
        }



        /// <summary>  
        /// 注册物体点击事件  
        /// </summary>  
        /// <param name="buttonName">按钮的名字</param>  
        /// <param name="delHandle">带有object参数的委托</param>  
        protected void RegistButtonEvent(string buttonName, EventTriggerType ettype, Action<object> delHandle)
        {
            GameObject goButton = Util.FindChildTrans(UIObject, buttonName).gameObject;
            RegistButtonEvent(goButton, ettype, delHandle);
        }

        /// <summary>  
        /// 注册物体点击事件  
        /// </summary>  
        /// <param name="goButton">按钮物体</param>  
        /// <param name="delHandle">带有object参数的委托</param>  
        protected void RegistButtonEvent(GameObject goButton, EventTriggerType ettype, Action<object> delHandle)
        {
            // All registration overloads end here; how events are delivered is left to
            // UIEventListener.
            UIEventListener.AddListener(goButton, ettype, delHandle);
        }

        /// <summary>
        /// 关闭UI状态（删除再加载）
        /// </summary>
        /// <param name="_action"></param>
        protected void HideSelf(Action _action = null)
        {
            // The default ToString is the full type name. "SELBETO.UI.XxxCtrl" becomes "XxxCtrl",
            // the key UIMgr uses.
            string clsName = ToString();
            if (clsName.Contains("."))
            {
                int index = clsName.LastIndexOf(".");
                clsName = clsName.Substring(index + 1);
            }


            UIMgr.Instance.HideUI(clsName, _action);
        }

        #endregion
    }
}
