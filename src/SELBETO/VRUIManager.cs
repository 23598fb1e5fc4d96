/*
 * Creates, caches, shows, hides and refreshes UI views by name, and drives the per-frame update of
 * the visible ones. Each view is built once on first show: its type is found by a class attribute,
 * its prefab is loaded under UIPath, and then it is kept in dicAllUIViews. Normal views are
 * tracked in dicShowViews, where each name can be shown once. NeedBack views go on a stack whose
 * top is the only one visible. Showing a view subscribes its Update to UIUpdate, and hiding it
 * unsubscribes it, so Update reaches only the views that are on screen.
 */
using DG.Tweening;
using Loxodon.Framework.Localizations;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace SELBETO
{
    public class VRUIManager : MonoSingleton<VRUIManager>, UIManagerBase
    {
        #region 字段和属性

        /// <summary>
        /// Root folder for view prefabs, combined with each view's own UIPath and its name in
        /// CreateUIView.
        /// </summary>
        string mUIPath;

        /// <summary>   
        /// 界面路径  
        /// </summary> 
        public string UIPath
        {
            get
            {
                return mUIPath;
            }
            set
            {
                mUIPath = value;
            }
        }

        //所有UI界面
        Dictionary<string, SELBETO.UI.UIViewBase> dicAllUIViews = new Dictionary<string, SELBETO.UI.UIViewBase>();

        //正在显示的 常规界面
        Dictionary<string, SELBETO.UI.UIViewBase> dicShowViews = new Dictionary<string, SELBETO.UI.UIViewBase>();

        //正在显示的 可以穿越至之前状态界面
        Stack<SELBETO.UI.UIViewBase> StackShowViews = new Stack<SELBETO.UI.UIViewBase>();

        /// <summary>
        /// Multicast delegate of the Update methods of the views now shown; views add themselves
        /// when shown and are removed when hidden.
        /// </summary>
        public Updatedelegate UIUpdate;

        #endregion

        #region 对外方法

        /// <summary>
        /// Must run before the first ShowUI, otherwise the prefab path starts with an unset root.
        /// </summary>
        public void Initialize(string _uiPath)
        {
            mUIPath = _uiPath;
        }

        public void Clear()
        {
            // Disposes every view that was ever created, visible or not, then empties all three
            // registries and drops every UIUpdate subscriber.
            foreach (var _view in dicAllUIViews)
            {
                _view.Value.Dispose();
            }

            dicAllUIViews.Clear();

            dicShowViews.Clear();

            StackShowViews.Clear();

            UIUpdate = null;
        }

        /// <summary>
        /// 展示UI界面
        /// </summary>
        /// <param name="_viewName">界面名称</param>
        /// <param name="_uiData">界面数据</param>
        /// <param name="_posData">界面的位置或者父物体</param>
        /// <param name="_onCompleted">完成回调</param>
        public void ShowUI(string _viewName, object _uiData, object _posData, Action _onCompleted)
        {
            ShowUIView(_viewName, _uiData, _posData, _onCompleted);
        }
        /// <summary>
        /// 隐藏UI界面
        /// </summary>
        /// <param name="_viewName"></param>
        public void HideUI(string _viewName, Action _onCompleted = null)
        {
            HideUIView(_viewName, _onCompleted);
        }
       
        public void UpdateUI(string _viewName,object _uiData = null)
        {
            UpdateView(_viewName, _uiData);
        }

        #endregion
        /// <summary>
        /// 显示(UIViewBase)UI
        /// </summary>
        /// <param name="_uiViewName"></param>
        /// <param name="_data"></param>
        /// <param name="_posData">位置信息</param>
        public void ShowUIView(string _uiViewName, object _data, object _posData, Action _action = null)
        {           
            // A null or empty name is logged and ignored; no view is created.
            if (string.IsNullOrEmpty(_uiViewName))
            {
                UnityEngine.Debug.LogError("[UIManger:50:ShowUI] 页面展示错误!_uiViewName为空字符串为空！");
                return;
            }

            // Returns the cached view when one exists, so the position and data steps below also
            // run on a view that is already shown.
            SELBETO.UI.UIViewBase _baseUI = CreateUIView(_uiViewName);

            if (_baseUI == null)
            {
                UnityEngine.Debug.LogError("[UIManger:66:ShowUI] 页面展示错误!_baseUI is null！");
                return;
            }

            if (_posData != null)
            {
                // Types are compared exactly: a GameObject or Transform copies both position and
                // rotation, a boxed Vector3 sets only position, and any other type, including a
                // derived one such as RectTransform, leaves the view where it is.
                if (_posData.GetType() == typeof(GameObject))
                {
                    GameObject go = _posData as GameObject;
                    _baseUI.UIObject.transform.position = go.transform.position;
                    _baseUI.UIObject.transform.rotation = go.transform.rotation;
                }
                else if (_posData.GetType() == typeof(Transform))
                {
                    Transform trans = _posData as Transform;
                    _baseUI.UIObject.transform.position = trans.position;
                    _baseUI.UIObject.transform.rotation = trans.rotation;
                }
                else if (_posData.GetType() == typeof(Vector3))
                {
                    Vector3 pos = (Vector3)_posData;
                    _baseUI.UIObject.transform.position = pos;
                }
            }

            // Data is applied before showing, so calling ShowUI again on a visible Normal view
            // still refreshes its content even though it is not shown twice.
            _baseUI.UpdateView(_data);

            // A mode other than Normal or NeedBack leaves the view created and updated but never
            // shown.
            switch (_baseUI.UIDisType.mUIViewMode)
            {
                case SELBETO.UI.UIViewMode.Normal:
                    ShowNormalUIView(_uiViewName, _action);
                    break;
                case SELBETO.UI.UIViewMode.NeedBack:
                    ShowNeedBackView(_uiViewName, _action);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// 更新(UIViewBase)UI
        /// </summary>
        /// <param name="_uiData">数据</param>
        /// <typeparam name="T">类型</typeparam>
        public void UpdateView<T>(object _uiData = null) where T : SELBETO.UI.UIViewBase, new()
        {
            // The key is the class's simple name, so this finds the view only when it was shown
            // under that same name.
            string _uiViewName = typeof(T).Name;
            UpdateView(_uiViewName, _uiData);
        }
        /// <summary>
        /// 更新(UIViewBase)UI
        /// </summary>
        /// <param name="_viewName">界面名称</param>
        /// <param name="_uiData">界面数据</param>
        public void UpdateView(string _viewName, object _uiData = null)
        {
            // Unknown names are ignored silently; only views already created can be updated.
            if (dicAllUIViews.ContainsKey(_viewName))
            {
                dicAllUIViews[_viewName].UpdateView(_uiData);
            }
        }

        /// <summary>
        /// 隐藏(UIViewBase)UI
        /// </summary>
        /// <param name="_action"></param>
        /// <typeparam name="T"></typeparam>
        public void HideUIView<T>(Action _action = null) where T : SELBETO.UI.UIViewBase, new()
        {
            string _uiViewName = typeof(T).Name;

            HideUIView(_uiViewName, _action);
        }

        public void HideUIView(string _uiViewName, Action _action = null)
        {
            SELBETO.UI.UIViewBase _baseUI;

            // TryGetValue leaves _baseUI null when the name was never created, and that case is
            // logged below.
            dicAllUIViews.TryGetValue(_uiViewName, out _baseUI);

            if (_baseUI == null)
            {
                UnityEngine.Debug.LogWarning("[HideUIView]_baseUI为空!!");
                return;
            }

            switch (_baseUI.UIDisType.mUIViewMode)
            {
                case SELBETO.UI.UIViewMode.Normal:
                    HideNormalUIView(_uiViewName, _action);
                    break;
                case SELBETO.UI.UIViewMode.NeedBack:
                    HideNeedBackUIView(_uiViewName, _action);
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// 创建界面
        /// </summary>
        /// <param name="_viewName"></param>
        /// <returns></returns>
        SELBETO.UI.UIViewBase CreateUIView(string _viewName)
        {
            // Views are cached by name, so the reflection and prefab load below happen once per
            // name until Clear.
            if (dicAllUIViews.ContainsKey(_viewName))
            {
                return dicAllUIViews[_viewName];
            }

            GameObject _uIObject = null;
            Type _uiType = null;
            _uiType = ReflectUtil.GetCustomClass<CustomUIClassAttribute>(_viewName);

            if (_uiType == null)
            {
                UnityEngine.Debug.LogErrorFormat("{0}{1}", "类型获取为空！请检查是否添加属性：", _viewName);
                return null;
            }

            SELBETO.UI.UIViewBase _uiView = Activator.CreateInstance(_uiType) as SELBETO.UI.UIViewBase;

            if (_uIObject == null)
            {
                // Example: root "UI/", view path "/Panels" and name "Menu" give
                // "UI///Panels/Menu", and the replace turns that into "UI/Panels/Menu".
                string _filePath = mUIPath + "/" + _uiView.UIPath + "/" + _viewName;
                _filePath = _filePath.Replace("///", "/")
                    .Replace("//", "/")
                    .Trim();
                // The loader comes from SimpleContext, and a null result aborts before anything is
                // registered, so a later call retries the load.
                _uIObject = SimpleContext.Get<IResLoad>().LoadGameObject(_filePath);

                if (_uIObject == null)
                {
                    UnityEngine.Debug.LogError("未加载" + _viewName + "对象，请检查路径是否存在" + _filePath + "或资源包是否未加载！！");
                    return null;
                }

                // Removes the "(Clone)" suffix that Unity adds to instantiated copies, so the
                // object name matches the view name.
                _uIObject.name = _uIObject.name.Replace("(Clone)", "");

                _uIObject.transform.SetParent(VRUIManager.Instance.transform);
            }

            _uiView.UIObject = _uIObject;
            // Registered before InitView, so the view is already cached while it initialises.
            dicAllUIViews.Add(_viewName, _uiView);

            _uiView.InitView();

            return _uiView;

        }

        void ShowNormalUIView(string _uiViewName, Action _action)
        {
            SELBETO.UI.UIViewBase _baseUI;
            dicShowViews.TryGetValue(_uiViewName, out _baseUI);

            // A view already in dicShowViews returns here without calling ShowView or _action,
            // which prevents a second Update subscription.
            if (_baseUI != null)
            {
                return;
            }
            dicAllUIViews.TryGetValue(_uiViewName, out _baseUI);

            if (_baseUI != null)
            {
                _baseUI.ShowView(_action);

                UIUpdate += _baseUI.Update;

                dicShowViews.Add(_uiViewName, _baseUI);
            }
        }

        void ShowNeedBackView(string _uiViewName, Action _action)
        {
            SELBETO.UI.UIViewBase _baseUI;
            dicAllUIViews.TryGetValue(_uiViewName, out _baseUI);

            if (_baseUI == null)
            {
                UnityEngine.Debug.LogWarning("[ShowNeedBackUIView]_baseUI为空！！！");
                return;
            }

            // Each view can sit on the stack only once; a repeat show logs a warning and skips
            // _action.
            if (StackShowViews.Contains(_baseUI))
            {
                UnityEngine.Debug.LogWarning("面板已在栈中！！！");
                return;
            }

            // The new view is shown, subscribed and pushed only after the caller's callback, which
            // itself runs once the previous top has finished hiding.
            _action += () =>
            {
                if (_baseUI != null)
                {
                    _baseUI.ShowView();
                    UIUpdate += _baseUI.Update;
                    StackShowViews.Push(_baseUI);
                }
                else
                {
                    UnityEngine.Debug.LogWarning("[ShowNeedBackUIView]_baseUI为空");
                }
            };

            //判断栈中是否保存UI界面
            if (StackShowViews.Count > 0)
            {
                // The previous top stays on the stack under the new view, hidden and unsubscribed,
                // so a later hide can bring it back.
                SELBETO.UI.UIViewBase _lastBaseUI = StackShowViews.Peek();
                UIUpdate -= _lastBaseUI.Update;
                _lastBaseUI.HideView(_action);
            }
            else
            {
                _action?.Invoke();
            }

        }

        void HideNormalUIView(string _uiViewName, Action _action)
        {
            SELBETO.UI.UIViewBase _baseUI;
            dicShowViews.TryGetValue(_uiViewName, out _baseUI);

            if (_baseUI == null)
            {
                UnityEngine.Debug.LogWarning("HideNormalUIView   _baseUI为空！！");
                return;
            }

            UIUpdate -= _baseUI.Update;

            // The name leaves dicShowViews only when the hide finishes, so a ShowUI issued during
            // the hide returns early and the view is not shown.
            _action += () =>
            {
                UnityEngine.Debug.Log("HideView" + _uiViewName);
                dicShowViews.Remove(_uiViewName);
            };

            _baseUI.HideView(_action);
        }

        void HideNeedBackUIView(string _uiViewName, Action _action)
        {
            if (StackShowViews.Count <= 0)
            {
                UnityEngine.Debug.LogWarning("[HideNeedBackUIView]栈为空" + StackShowViews.Count);
                return;
            }

            // The name only selected this branch; the view hidden here is always the current top
            // of the stack. Example: with A under B, hiding pops B and shows A again.
            SELBETO.UI.UIViewBase _baseUI = StackShowViews.Peek();

            _action += () =>
            {
                // Once the hide has finished, the top is popped and the view now on top is shown
                // again and resubscribed to UIUpdate.
                if (StackShowViews.Count >= 1)
                {
                    _baseUI = StackShowViews.Pop();
                    if (StackShowViews.Count > 0)
                    {
                        SELBETO.UI.UIViewBase _showBaseUI = StackShowViews.Peek();
                        _showBaseUI.ShowView();
                        UIUpdate += _showBaseUI.Update;
                    }
                }
            };

            _baseUI.HideView(_action);
            UIUpdate -= _baseUI.Update;
        }

        void Update()
        {
            // Calls the Update of every subscribed visible view in the order they were subscribed;
            // does nothing when none are shown.
            UIUpdate?.Invoke();
        }
    }
}
