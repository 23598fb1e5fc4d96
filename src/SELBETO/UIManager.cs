/*
 * Manages UGUI pages on one canvas. It finds or loads the canvas, builds Normal, Fixed and Popup
 * layer roots, loads each page prefab on its first show and caches the page by key in
 * dicAllUIViews. A show goes through CreateUIView and then branches on the page's UIViewMode:
 * Normal and NoNeedBack pages are tracked in dicShowViews, while NeedBack pages sit in
 * StackShowViews, where only the top is visible. Each shown page's Update joins the UIUpdate
 * delegate that Update calls every frame, and a hide removes it. Popup pages are listed in
 * listPopupView to control a shared dimming background. OnCreate and then Initialize must run
 * before any show, since they supply the loader and the collections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELBETO.UI;
using UnityEngine.UI;
using System;
using System.Linq;

namespace SELBETO
{
    /// <summary>
    /// UI页面管理类
    /// </summary>
    public class UIManager : MonoSingleton<UIManager>,UIManagerBase, IUIManager
    {
        /// <summary>
        /// Set in OnCreate. Initialize uses it to load the canvas and CreateUIView uses it to load
        /// page prefabs, so both need OnCreate to have run first.
        /// </summary>
        private IResLoad resLoad;

        //UI资源目录
        private string mUIPath = "";

        /// <summary>
        /// 页面预置体路径
        /// </summary>
        public string UIPath {
            get { return mUIPath; }
            set { mUIPath = value; }
        }

        //Canvas变换
        private Transform canvasTransform;
        //常规页面层级
        private GameObject normalRootTransform;
        //固定页面层级
        private GameObject fixedRootTransform;
        //弹窗页面层级
        private GameObject popupRootTransform;
     
        /// <summary>
        /// 所有页面集合 
        /// </summary>
        private Dictionary<string, UIViewBase> dicAllUIViews;
        /// <summary>
        /// 当前正在显示的所有页面集合
        /// </summary>
        private Dictionary<string, UIViewBase> dicShowViews;
        /// <summary>
        /// 栈形式管理（只保留栈顶）
        /// </summary>
        private Stack<UIViewBase> StackShowViews;
        /// <summary>
        /// 场景中被手动冻结的页面(刷新UI)
        /// </summary>
        private List<UIViewBase> freezUIViews;
        /// <summary>
        /// 弹出页面列表
        /// </summary>
        private List<UIViewBase> listPopupView = new List<UIViewBase>();

        //页面页面弹窗遮罩颜色
        private Color colliderBgColor = new Color(0x0a/255f,0x0a/255f,0x0a/255f,0.5f);

        //页面每帧更新
        public Updatedelegate UIUpdate;

        //-------------------一下属性不能再调用中改变-----------------

        //Canvas对象
        private  GameObject mCanvasObject;
        /// <summary>
        /// Stays null until Initialize finds a tagged canvas or loads one; SetResolution checks
        /// this before touching the scaler.
        /// </summary>
        public GameObject CanvasObject
        {
            get { return mCanvasObject; }
        }

        //当前显示的页面
        public UIViewBase CurrentView;


        /// <summary>
        /// Runs every frame and invokes UIUpdate, the multicast delegate that each page's Update
        /// joins when shown and leaves when hidden. When no page is subscribed it is null and
        /// nothing runs.
        /// </summary>
        private void Update()
        {
            if (UIUpdate != null)
            {
                UIUpdate();
            }
        }

        /// <summary>
        /// 获取资源加载接口
        /// </summary>
        public override void OnCreate()
        {
            // The loader is fetched here, not in Initialize, because Initialize and CreateUIView
            // dereference resLoad and so depend on OnCreate having run.
            resLoad = SimpleContext.Get<IResLoad>();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="_uiPath"></param>
        public void Initialize(string _uiPath)
        {
            // This root is prepended to the canvas fallback path and to every page prefab path.
            mUIPath = _uiPath;

            // Collections are created on the first call and emptied on later calls, so a repeated
            // Initialize starts with empty registries. Clear is the path that also disposes the
            // pages.
            if (freezUIViews == null)
            {
                freezUIViews = new List<UIViewBase>();
            }
            if (dicAllUIViews == null)
            {
                dicAllUIViews = new Dictionary<string, UIViewBase>();
            }
            if (dicShowViews == null)
            {
                dicShowViews = new Dictionary<string, UIViewBase>();
            }
            if (StackShowViews == null)
            {
                StackShowViews = new Stack<UIViewBase>();
            }

            if (dicAllUIViews != null)
            {
                dicAllUIViews.Clear();
            }
            if (dicShowViews != null)
            {
                dicShowViews.Clear();
            }
            if (StackShowViews != null)
            {
                StackShowViews.Clear();
            }
            if (freezUIViews != null)
            {
                freezUIViews.Clear();
            }

            //获取Canvas
            if (string.IsNullOrEmpty(mUIPath))
            {
                // An empty path only logs an error and execution continues, so the canvas lookup
                // by tag can still succeed.
                Debug.LogError("UI 资源路径为空!");
            }
            // A canvas already in the scene with the UICanvas tag is preferred. The UICanvas
            // prefab under the resource root is loaded only when no such canvas is found.
            mCanvasObject = GameObject.FindGameObjectWithTag("UICanvas");
            if (mCanvasObject == null)
            {
                mCanvasObject = resLoad.LoadGameObject(mUIPath + "/UICanvas");
                if (mCanvasObject == null)
                {
                    // Returning here leaves the three layer roots unset.
                    Debug.LogError("没有加载到Canvas，请检查路径是否正确！或没有设置Canvas Tag");
                    return;
                }
            }
            canvasTransform = mCanvasObject.transform;
            // The canvas is parented under this manager's own GameObject.
            mCanvasObject.transform.SetParent(this.transform);


            //构建一级目录
            GameObject normalRoot = new GameObject();
            // Three empty layer roots are created under the canvas; GetUIViewRoot picks one for
            // each page according to its UIViewType.
            normalRootTransform = normalRoot;
            normalRoot.name = "NormalRoot";
            UIUtil.AddChildForCanvas(mCanvasObject, normalRoot);
            GameObject fixedRoot = new GameObject();
            fixedRootTransform = fixedRoot;
            fixedRoot.name = "FixedRoot";
            UIUtil.AddChildForCanvas(mCanvasObject, fixedRoot);
            GameObject popupRoot = new GameObject();
            popupRootTransform = popupRoot;
            popupRoot.name = "PopupRoot";
            UIUtil.AddChildForCanvas(mCanvasObject, popupRoot);

            // Each call moves its root after the ones set before it, so the order ends Normal,
            // Fixed, Popup. Because later UGUI siblings draw on top, popups cover fixed pages and
            // fixed pages cover normal ones.
            normalRoot.transform.SetSiblingIndex(100);
            fixedRoot.transform.SetSiblingIndex(400);
            popupRoot.transform.SetSiblingIndex(600);

            GameObject.DontDestroyOnLoad(this.canvasTransform.gameObject);
        }

        /// <summary>
        /// 设置 Canvas 的分辨率
        /// </summary>
        /// <param name="_w"></param>
        /// <param name="_h"></param>
        public void SetResolution(int _w, int _h)
        {
            // Packs the width and height into a Vector2 for the overload below; for example, 1920
            // and 1080 become (1920, 1080).
            SetResolution(new Vector2(_w, _h));
        }

        /// <summary>
        /// 设置 Canvas 的分辨率
        /// </summary>
        /// <param name="_solu"></param>
        public void SetResolution(Vector2 _solu)
        {
            if (mCanvasObject == null)
            {
                Debug.LogError("CanvasObject is null!");
                return;
            }
           // Needs a CanvasScaler on the canvas. The reference resolution is the design size that
           // the canvas scales its UI from.
           mCanvasObject.GetComponent<CanvasScaler>().referenceResolution = _solu;
        }

        #region 将要经常调用的方法
        /// <summary>
        /// 展示UI : 传入UIView字符串
        /// </summary>
        /// <param name="_viewName"></param>
        /// <param name="_uiData"></param>
        public void ShowUIView(string _viewName, object _uiData, object _posData, Action _onCompleted)
        {
            // A cached page is reused under the name it was registered with. Otherwise the type is
            // resolved from the name among classes marked with CustomClassAttribute, and a fresh
            // instance is created.
            if (this.dicAllUIViews.ContainsKey(_viewName))
            {
                this.ShowUIView(_viewName, dicAllUIViews[_viewName], _uiData, _onCompleted);
            }
            else
            {
                Type type = ReflectUtil.GetCustomClass<CustomClassAttribute>(_viewName);
                if (type == null)
                {
                    Debug.LogErrorFormat("{0}{1}", "类型获取为空！请检查是否添加属性：", _viewName);
                    return;
                }
                // The as-cast gives null when the resolved type is not a UIViewBase, and the
                // private ShowUIView then rejects it with an error log.
                UIViewBase vb = Activator.CreateInstance(type) as UIViewBase;
                ShowUIView(_viewName, vb, _uiData, _onCompleted);
            }
        }
        /// <summary>
        /// 展示UI : 泛型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_uiData"></param>
        /// <param name="_onCompleted"></param>
        public void ShowUIView<T>(object _uiData, Action _onCompleted = null) where T : UIViewBase, new()
        {
            // Generic calls key pages by the type's namespace-qualified name, such as
            // SELBETO.UI.LoginView for a LoginView class in SELBETO.UI. String callers must pass
            // the same text to reach the same cached page.
            string key = typeof(T).ToString();
            if (this.dicAllUIViews.ContainsKey(key))
            {
                this.ShowUIView(key, dicAllUIViews[key], _uiData, _onCompleted);
            }
            else
            {
                // A new instance is created only when no page is cached under the key. The new()
                // constraint guarantees a parameterless constructor.
                T vb = Activator.CreateInstance<T>();
                ShowUIView(key, vb, _uiData, _onCompleted);
            }
        }
        /// <summary>
        /// 展示UI : 泛型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_onCompleted"></param>
        public void ShowUIView<T>(Action _onCompleted = null) where T : UIViewBase, new()
        {
            string key = typeof(T).ToString();
            if (this.dicAllUIViews.ContainsKey(key))
            {
                this.ShowUIView(key, dicAllUIViews[key], null, _onCompleted);
            }
            else
            {
                T vb = Activator.CreateInstance<T>();
                ShowUIView(key, vb, null, _onCompleted);
            }
        }


        /// <summary>
        /// 具体显示的UI
        /// </summary>
        /// <param name="_viewName"></param>
        /// <param name="_uiBase"></param>
        /// <param name="_uiData"></param>
        private void ShowUIView(string _viewName, UIViewBase _uiBase, object _uiData, Action _onCompleted)
        {
            // Both values are required: the name is the cache key, and the instance supplies the
            // prefab path, the display type and the view callbacks.
            if (string.IsNullOrEmpty(_viewName) || _uiBase == null)
            {
                Debug.LogError("[UIManger:130:ShowUIView] 页面展示错误!_viewName为空字符串或_uiBase为空！");
                return;
            }

            //显示UI分为几种情况：
            // 1) 该UI 从来没有创建过 ，此时检测到dicShowViews中没有存储key,value
            // 2) 该UI 已经存在了；但是处于可视状态下，直接更新数据
            // 3) 该UI 存在的，但是不处于可视状态，直接显示.

            SortDicShowView(_viewName);
            // SortDicShowView runs first so that an already visible page is moved to the top of
            // the normal slots. For that case CreateUIView refreshes the page's data and returns
            // null, which ends the call here.
            UIViewBase viewBase = CreateUIView(_viewName, _uiBase, _uiData);
            if (viewBase == null)
            {
                return;
            }

            CurrentView = viewBase;
            // Places the page after the slots used by shown pages. For example, with 2 pages shown
            // its sibling index is 100 + 2 + 1 = 103, the same top slot that SortDicShowView
            // computes.
            viewBase.UIObject.transform.SetSiblingIndex(100 + dicShowViews.Count + 1);

            // The data is applied before the mode-specific show so that the page is filled in when
            // it appears.
            viewBase.UpdateView(_uiData);
            // A mode outside these three cases leaves the page loaded and current but not shown.
            switch (viewBase.UIDisType.mUIViewMode)
            {
                case UIViewMode.Normal: ShowNormalUIView(_viewName, _onCompleted); break;
                case UIViewMode.NeedBack: ShowNeedBackUIView(_viewName, _onCompleted); break;
                case UIViewMode.NoNeedBack: ShowNoNeedBackUIView(_viewName, _onCompleted); break;
            }

            // Showing a frozen page ends its frozen state without calling ReShowView on it.
            if (freezUIViews.Contains(viewBase))
            {
                freezUIViews.Remove(viewBase);
            }
        }

        /// <summary>
        /// 隐藏UI
        /// </summary>
        public void HideUICurrentView()
        {
            if(CurrentView == null)
            {
                return;
            }
            // The key is rebuilt from the page's runtime type, so this finds only pages registered
            // under their type's full name, as the generic ShowUIView overloads do.
            string key = CurrentView.GetType().ToString();
            HideUIView(key,null);
        }

        /// <summary>
        /// 更新视图
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_uiData"></param>
        public void UpdateView<T>(object _uiData = null) where T : UIViewBase, new()
        {
            string key = typeof(T).ToString();
            UpdateView(key, _uiData);
        }
        /// <summary>
        /// 更新视图
        /// </summary>
        /// <param name="_viewName"></param>
        /// <param name="_uiData"></param>
        public void UpdateView(string _viewName, object _uiData = null)
        {
            // Refreshes any loaded page, visible or not; a name that is not cached is silently
            // ignored.
            if (this.dicAllUIViews.ContainsKey(_viewName))
            {
                this.dicAllUIViews[_viewName].UpdateView(_uiData);
            }
        }

        /// <summary>
        /// 隐藏某一个UI View
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_onCompleted"></param>
        public void HideUIView<T>(Action _onCompleted = null) where T : UIViewBase, new()
        {
            string key = typeof(T).ToString();
            HideUIView(key, _onCompleted);
        }

        /// <summary>
        /// 隐藏某一个UI View （字符串）
        /// </summary>
        /// <param name="_viewName"></param>
        /// <param name="_onCompleted"></param>
        public void HideUIView(string _viewName, Action _onCompleted = null)
        {
            UIViewBase viewBase;
            // The lookup uses dicAllUIViews, so a page that is loaded but hidden still reaches the
            // mode-specific hide below.
            this.dicAllUIViews.TryGetValue(_viewName, out viewBase);

            if (viewBase == null)
            {
                return;
            }

            // The Normal and NoNeedBack hides return early when the page is not in dicShowViews.
            // The NeedBack hide ignores the name and closes whichever page is on top of the stack.
            switch (viewBase.UIDisType.mUIViewMode)
            {
                case UIViewMode.Normal: HideNormalUIView(_viewName, _onCompleted); break;
                case UIViewMode.NeedBack: HideNeedBackUIView(_onCompleted); break;
                case UIViewMode.NoNeedBack: HideNoNeedBackUIView(_viewName, _onCompleted); break;
            }

            //如果该UI是弹窗类型，将他移除listPopupView
            if (viewBase.UIDisType.mUIViewType == UIViewType.Popup)
            {
                // This popup bookkeeping runs as soon as the hide call returns, not in its
                // completion callback.
                if (listPopupView.Contains(viewBase))
                {
                    listPopupView.Remove(viewBase);
                }
                // When the closing popup used the dimming background, the background is either
                // removed or moved under another background-using popup that is still listed.
                if (viewBase.UIDisType.mUIPierceType == UIPierceType.WithBg)
                {
                    if (listPopupView.Count <= 0)
                    {
                        CancelColliderBg();
                    }
                    else
                    {
                        // Picks the first WithBg popup in show order and puts the background one
                        // slot below it; for example, a popup at sibling index 5 puts the
                        // background at 4. If no such popup remains, the background is removed.
                        bool r = false;
                        foreach (UIViewBase uiView in listPopupView)
                        {
                            if (uiView.UIDisType.mUIPierceType == UIPierceType.WithBg)
                            {
                                m_background.transform.SetSiblingIndex(uiView.UIObject.transform.GetSiblingIndex() - 1);
                                r = true;
                                break;
                            }
                        }
                        if (!r)
                        {
                            CancelColliderBg();
                        }
                    }
                }
                // Making the closed popup the first sibling draws it beneath every other child of
                // the popup layer.
                viewBase.UIObject.transform.SetAsFirstSibling();
            }

            //移除冻结
            if (freezUIViews.Contains(viewBase))
            {
                freezUIViews.Remove(viewBase);
            }

        }
        #endregion


        #region 冻结页面 / 恢复页面 （刷新UI）


        /// <summary>
        /// 冻结UI：一般用于从一个场景进入另一场景，将另一个场景的部分UI冻结
        /// （传入UI类型）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void FreezeUIView<T>() where T : UIViewBase
        {
            Type type = typeof(T);
            if (type == null)
            {
                Debug.Log("该类型不存在");
                return;
            }
            // Keys by the type's full name, the same way the generic show methods do.
            string _viewName = type.ToString();
            FreezeUIView(_viewName);
        }

        /// <summary>
        /// 冻结UI：一般用于从一个场景进入另一场景，将另一个场景的部分UI冻结
        /// （传入UI名称）
        /// </summary>
        /// <param name="_viewName"></param>
        public void FreezeUIView(string _viewName)
        {
            UIViewBase vb = null;
            // Only pages in dicShowViews can be frozen by name. NeedBack pages on the stack are
            // reached only through FreezeUIView(UIViewBase) or FreezeCurrentShowUIViews.
            if (!dicShowViews.ContainsKey(_viewName))
            {
                Debug.LogWarning("该页面不在页面显示列表中:" + _viewName);
                return;
            }
            vb = dicShowViews[_viewName];
            FreezeUIView(vb);
        }

        /// <summary>
        /// 冻结UI：一般用于从一个场景进入另一场景，将另一个场景的部分UI冻结
        /// （传入UI）
        /// </summary>
        /// <param name="_uiBase"></param>
        public void FreezeUIView(UIViewBase _uiBase)
        {
            if(_uiBase == null)
            {
                return;
            }

            // The membership check makes freezing idempotent: FreezeView runs once per page until
            // the page is reshown, shown or hidden again.
            if (!freezUIViews.Contains(_uiBase))
            { 
                _uiBase.FreezeView(); 
                freezUIViews.Add(_uiBase); 
            }
        }
        
        /// <summary>
        /// 冻结所有正在显示的UI
        /// </summary>
        public void FreezeCurrentShowUIViews()
        {

            // Scans every loaded page and freezes each one whose GameObject is active, which
            // includes the stack page that dicShowViews does not track.
            foreach (var item in dicAllUIViews)
            {
                if (item.Value.UIObject.activeSelf)
                {
                    FreezeUIView(item.Value);
                }
            }
        }


        /// <summary>
        /// 恢复当前页面UI（重置位置信息）
        /// （传入UI类型）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void ReshowUIView<T>() where T : UIViewBase
        {
            Type type = typeof(T);
            if (type == null)
            {
                Debug.Log("该类型不存在");
                return;
            }
            string _viewName = type.ToString();
            ReshowUIView(_viewName);
        }

        /// <summary>
        /// 恢复当前页面UI（重置位置信息）
        /// （传入UI 名称）
        /// </summary>
        /// <param name="_viewName"></param>
        public void ReshowUIView(string _viewName)
        {

            UIViewBase vb = null;
            // As with freezing, only pages in dicShowViews can be reshown by name.
            if (!dicShowViews.ContainsKey(_viewName))
            {
                Debug.LogWarning("该页面不在页面显示列表中:" + _viewName);
                return;
            }
            vb = dicShowViews[_viewName];
            ReShowUIView(vb);
        }

        /// <summary>
        /// 重置页面
        /// </summary>
        /// <param name="_uiBase"></param>
        public void ReShowUIView(UIViewBase _uiBase)
        {
            //不能为空
            if (_uiBase == null)
            {
                return;
            }

            //之前冻结过该UI
            if (!freezUIViews.Contains(_uiBase))
            {
                return;
            }


            // Restores the page and drops it from the frozen list, so a later freeze runs
            // FreezeView again.
            _uiBase.ReShowView();
            freezUIViews.Remove(_uiBase);

        }

        /// <summary>
        /// 重置场景页面
        /// </summary>
        public void ReShowFreezeUIViews()
        {
            // Restores every frozen page in freeze order, then empties the list in one step rather
            // than removing entries inside the loop.
            for (int i = 0; i < freezUIViews.Count; i++)
            {
                UIViewBase _uiBase = freezUIViews[i];
                _uiBase.ReShowView();
            }
            freezUIViews.Clear();
        }

        #endregion

        //--------------------以下为不常用方法 ------------


        /// <summary>
        /// 判断指针是否在UGUI上
        /// </summary>
        /// <returns></returns>
        public bool IsPointerOnGUI()
        {
            // Needs EventSystem.current to be set, which requires an EventSystem in the scene. The
            // parameterless call checks the default pointer only.
            return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
        }

        /// <summary>
        /// 清空所有页面（一般用于切换账号）
        /// </summary>
        public void Clear()
        {
            // Resets page state: the popup list, the per-frame subscriptions and the dimming
            // background go first, then every loaded page is disposed and every registry emptied.
            // The canvas and its layer roots remain.
            listPopupView.Clear();
            UIUpdate = null;
            CancelColliderBg();
            //销毁所有UIView
            foreach (var item in dicAllUIViews)
            {
                item.Value.Dispose();
            }
            dicAllUIViews.Clear();
            dicShowViews.Clear();
            StackShowViews.Clear();
            freezUIViews.Clear();

            CurrentView = null;
        }

        //创建UIView的具体实现
        private UIViewBase CreateUIView(string _viewName, UIViewBase _uiBase, object _uiData)
        {
            //1)
            if (this.dicShowViews.ContainsKey(_viewName))
            {
                // The page is already visible, so only its data is refreshed, and returning null
                // stops the caller from showing it again.
                this.dicShowViews[_viewName].UpdateView(_uiData);
                return null;
            }
            else
            {
                // 另外一中情况，已经创建了该页面
                UIViewBase viewBase = GetUIViewBase(_viewName);
                // The page was loaded before but is hidden, so the cached instance is returned as
                // it is and InitView does not run again.
                if (viewBase != null)
                {
                    return viewBase;
                }
                else
                {
                    // 预置体路径由页面的UIPath和UIPrefabName组成
                    string _uiViewPath = mUIPath + "/" + _uiBase.UIPath + "/" + _uiBase.UIPrefabName;
                    // Collapses doubled separators left by empty or slash-ended parts. For
                    // example, "UI" + "/" + "" + "/" + "LoginView" gives UI//LoginView, which
                    // becomes UI/LoginView.
                    _uiViewPath = _uiViewPath.Replace("///", "/").Replace("//", "/");
                    

                    GameObject obj = null;
                    // If the loader returns an instantiated copy, Unity names it with a (Clone)
                    // suffix, which is stripped below so that the object name matches the prefab.
                    obj = resLoad.LoadGameObject(_uiViewPath.Trim());
                    
                    if(obj == null)
                    { 
                        Debug.LogError("加载对象失败，资源路径为：" + _uiViewPath);
                        return null;
                    }
                    
                    obj.name = obj.name.Replace("(Clone)", "");

                    if (obj != null)
                    {
                        //加入所有UI队列
                        UIUtil.AnchorUIChild(GetUIViewRoot(_uiBase), obj);
                        // The page is registered only after its prefab has loaded, so a failed
                        // load leaves no cache entry and the next show tries again.
                        this.dicAllUIViews.Add(_viewName, _uiBase);
                        viewBase = _uiBase;
                        viewBase.UIObject = obj;
                        // InitView runs once per cached page, with UIObject already assigned.
                        viewBase.InitView();
                        return viewBase;
                    }
                    else
                    {
                        Debug.LogError("[UIManger:ReadyShowUIView] ui预置体加载错误！请检查路径" + _uiViewPath);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取页面
        /// </summary>
        /// <param name="_viewName"></param>
        /// <returns></returns>
        private UIViewBase GetUIViewBase(string _viewName)
        {
            if (dicAllUIViews.ContainsKey(_viewName))
                return dicAllUIViews[_viewName];
            else
                return null;
        }

        /// <summary>
        /// 获取界面父类
        /// </summary>
        /// <param name="_ui"></param>
        /// <returns></returns>
        private GameObject GetUIViewRoot(UIViewBase _ui)
        {
            // Normal and Fixed types get their own layers, and every other type goes to the popup
            // layer.
            if (_ui.UIDisType.mUIViewType == UIViewType.Normal)
                return normalRootTransform;
            else if(_ui.UIDisType.mUIViewType == UIViewType.Fixed)
            {
                return fixedRootTransform;
            }
            else
                return popupRootTransform;
        }

        //展示常规页面 UIViewMode.Normal
        private void ShowNormalUIView(string _viewName, Action _onCompleted = null)
        {           
            //1.筛除HideIfOtherShow页面 :HideIfOtherShow 类型的要隐藏
            foreach (var item in dicShowViews)
            {
                // Hides at most one page whose hide type is HideIfOtherShow: it is unsubscribed
                // and removed from dicShowViews. Breaking right after the removal ends the
                // enumeration before the changed dictionary is read again.
                if (item.Value.UIDisType.mUIHideType == UIHideType.HideIfOtherShow)
                {
                    item.Value.HideView();
                    UIUpdate -= item.Value.Update;
                    dicShowViews.Remove(item.Key);
                    break;
                }
            }
            UIViewBase viewBase;
            dicShowViews.TryGetValue(_viewName, out viewBase);
            //2.时候重复展示:对象不为空表示已经存在，不需要继续
            if (viewBase != null)
            {
                return;
            }

            //3.激活
            UIViewBase viewBase1;
            // The page comes from the cache that CreateUIView has just filled.
            dicAllUIViews.TryGetValue(_viewName, out viewBase1);
            if (viewBase1 != null)
            {
                //如果该UI是弹窗类型，将他移到最上层
                if (viewBase1.UIDisType.mUIViewType == UIViewType.Popup)
                {
                    // SetColliderBg runs before the popup is moved last, so the popup ends up
                    // above the background that was just placed last.
                    if (viewBase1.UIDisType.mUIPierceType == UIPierceType.WithBg)
                    {
                        SetColliderBg();
                    }
                    viewBase1.UIObject.transform.SetAsLastSibling();
                    if (!listPopupView.Contains(viewBase1))
                    {
                        listPopupView.Add(viewBase1);
                    }
                }
                viewBase1.ShowView(_onCompleted);
                // Subscribing after ShowView makes the page tick every frame until a hide removes
                // it.
                UIUpdate += viewBase1.Update;
                dicShowViews.Add(_viewName, viewBase1);
            }
        }

        //展示非返回类页面
        private void ShowNoNeedBackUIView(string _viewName, Action _onCompleted = null)
        {
            UIViewBase viewBase;
            dicShowViews.TryGetValue(_viewName, out viewBase);
            //1.是否重复展示:对象不为空表示已经存在，不需要继续
            if (viewBase != null)
            {
                return;
            }
            //2.关闭页面
            foreach (var item in dicShowViews.Values)
            {
                // Each page in dicShowViews is hidden, unsubscribed and dropped from the popup
                // list. Of the stack, only the top needs hiding, because pushing a NeedBack page
                // already hid the pages beneath it.
                item.HideView();
                UIUpdate -= item.Update;
                listPopupView.Remove(item);
            }
            if (StackShowViews.Count > 0)
            {
                UIViewBase stackTop = StackShowViews.Peek();
                stackTop.HideView();
                UIUpdate -= stackTop.Update;
            }
            // Every stack page leaves the popup list, not only the top one.
            foreach (var item in StackShowViews)
            {
                listPopupView.Remove(item);
            }
            // The background stays only if some WithBg popup is still in listPopupView after these
            // removals.
            if (!listPopupView.Exists(v => v.UIDisType.mUIPierceType == UIPierceType.WithBg))
            {
                CancelColliderBg();
            }
            // Both registries are emptied, so a NoNeedBack page replaces the whole visible set,
            // back stack included.
            StackShowViews.Clear();
            dicShowViews.Clear();

            //3.激活
            UIViewBase viewBase1;
            dicAllUIViews.TryGetValue(_viewName, out viewBase1);
            if (viewBase1 != null)
            {
                //如果该UI是弹窗类型，将他移到最上层
                if (viewBase1.UIDisType.mUIViewType == UIViewType.Popup)
                {
                    if (viewBase1.UIDisType.mUIPierceType == UIPierceType.WithBg)
                    {
                        SetColliderBg();
                    }
                    viewBase1.UIObject.transform.SetAsLastSibling();                    
                    if (!listPopupView.Contains(viewBase1))
                    {
                        listPopupView.Add(viewBase1);
                    }
                }
                viewBase1.ShowView(_onCompleted);
                UIUpdate += viewBase1.Update;
                dicShowViews.Add(_viewName, viewBase1);
            }
        }

        //展示返回类页面
        private void ShowNeedBackUIView(string _viewName, Action _onCompleted = null)
        {
            // NeedBack pages are taken from the cache and tracked only in StackShowViews, never in
            // dicShowViews.
            UIViewBase uibase;
            dicAllUIViews.TryGetValue(_viewName, out uibase);
            if (uibase == null)
            {
                Debug.LogError("[ShowNeedBackUIView]_baseUI为空！！！");
                return;
            }
            //1.是否重复展示:对象不为空表示已经存在，不需要继续
            if (StackShowViews.Contains(uibase))
            {
                return;
            }

            //2.隐藏之前页面
            if (StackShowViews.Count > 0)
            {
                // The previous top is hidden but kept on the stack, so closing this page can bring
                // it back.
                UIViewBase baseUI_Hide = StackShowViews.Peek();
                UIUpdate -= baseUI_Hide.Update;
                baseUI_Hide.HideView();
            }

            //3.显示栈里边的内容
            if (uibase != null)
            {
                //如果该UI是弹窗类型，将他移到最上层
                if (uibase.UIDisType.mUIViewType == UIViewType.Popup)
                {
                    // Same ordering as for Normal pages: the background is placed first and the
                    // popup is then moved above it.
                    if (uibase.UIDisType.mUIPierceType == UIPierceType.WithBg)
                    {
                        SetColliderBg();
                    }
                    uibase.UIObject.transform.SetAsLastSibling();
                    if (!listPopupView.Contains(uibase))
                    {
                        listPopupView.Add(uibase);
                    }
                }
                uibase.ShowView(_onCompleted);
                UIUpdate += uibase.Update;
                // Pushed after ShowView, so the new page becomes the top that HideNeedBackUIView
                // will pop.
                StackShowViews.Push(uibase);
            }
        }

        /// <summary>
        /// 隐藏常规页面
        /// </summary>
        /// <param name="_viewName"></param>
        /// <param name="_onCompleted"></param>
        private void HideNormalUIView(string _viewName, Action _onCompleted)
        {
            UIViewBase viewBase;
            dicShowViews.TryGetValue(_viewName, out viewBase);
            if (viewBase == null)
            {
                return;
            }
            // Removal from dicShowViews is chained onto the caller's callback, so the page stays
            // registered until HideView invokes it. Until then, a ShowUIView for the page only
            // refreshes its data.
            _onCompleted += delegate ()
            {
                dicShowViews.Remove(_viewName);
            };
            viewBase.HideView(_onCompleted);
            UIUpdate -= viewBase.Update;
        }

        /// <summary>
        /// 隐藏返回类页面
        /// </summary>
        /// <param name="_onCompleted"></param>
        private void HideNeedBackUIView(Action _onCompleted)
        {
            //1.栈是否有东西
            if (StackShowViews.Count <= 0)
            {
                return;
            }

            //2.弹出一个关闭的UI
            UIViewBase uibase_ = StackShowViews.Pop();

            //3.关闭UI
            _onCompleted += delegate ()
            {
                // Runs when the closing page's hide completes: the next page down, if there is
                // one, is shown again and resubscribed to per-frame updates.
                if (StackShowViews.Count >= 1)
                {
                    UIViewBase v = StackShowViews.Peek();
                    v.ShowView();
                    UIUpdate += v.Update;
                }
            };
            // The pop has already happened, so StackShowViews no longer holds the closing page
            // while it hides.
            uibase_.HideView(_onCompleted);
            UIUpdate -= uibase_.Update;
        }

        /// <summary>
        /// 隐藏非返回类页面
        /// </summary>
        /// <param name="_viewName"></param>
        /// <param name="_onCompleted"></param>
        private void HideNoNeedBackUIView(string _viewName, Action _onCompleted)
        {
            UIViewBase viewBase;
            dicShowViews.TryGetValue(_viewName, out viewBase);
            if (viewBase == null)
            {
                return;
            }
            // Same deferred removal as for Normal pages.
            _onCompleted += delegate ()
            {
                dicShowViews.Remove(_viewName);
            };
            viewBase.HideView(_onCompleted);
            UIUpdate -= viewBase.Update;
        }

        /// <summary>
        /// 排序字典集合
        /// </summary>
        /// <param name="_viewName"></param>
        private void SortDicShowView(string _viewName)
        {
            // Reorders only when the page is both loaded and currently in dicShowViews; otherwise
            // the sibling order is left unchanged.
            if (!dicAllUIViews.ContainsKey(_viewName))
            {
                return;
            }
            UIViewBase showView;
            dicShowViews.TryGetValue(_viewName, out showView);
            if (showView == null)
            {
                return;
            }
            int i = 0;
            // The other shown pages get consecutive indices from 101 in dictionary order, and the
            // page being shown goes last. For example, with A, B and C shown and B shown again, A
            // gets 101, C gets 102 and B gets 100 + 3 + 1 = 104.
            foreach (var item in dicShowViews)
            {
                if (item.Value != showView)
                {
                    item.Value.UIObject.transform.SetSiblingIndex(100 + (i + 1));
                    i++;
                }
            }
            showView.UIObject.transform.SetSiblingIndex(100 + dicShowViews.Count + 1);

        }
        /// <summary>
        /// 获取弹窗背景对象
        /// </summary>
        public GameObject PopBackground {
            // Null whenever no dimming background exists.
            get {
                return m_background;
            }
        }
        //弹窗UI背景
        private GameObject m_background;
        /// <summary>
        /// 设置背景屏蔽弹窗
        /// </summary>
        private void SetColliderBg()
        {
            //背景存在，激活
            if (m_background != null)
            {
                // An existing but inactive background is re-enabled and moved last; an active one
                // is left where it is.
                if (!m_background.activeSelf)
                {
                    m_background.SetActive(true);
                    m_background.transform.SetAsLastSibling();
                }
                return;
            }

            //创建背景板
            m_background = new GameObject("ColliderBackground");
            //将该物体放置在弹窗对象下
            Image image = m_background.AddComponent<Image>();
            // Only the second colour assignment takes effect. colliderBgColor is 10/255, about
            // 0.039, per channel at 0.5 alpha.
            image.color = new Color(0, 0, 0, 0.1f);
            image.color = colliderBgColor;
            m_background.transform.localScale = new Vector3(1, 1, 1);
            RectTransform rect = m_background.GetComponent<RectTransform>();
            if (rect == null)
            {
                rect = m_background.AddComponent<RectTransform>();
            }
            rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
            rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
            // Anchors stretched to the parent's corners with a zero size delta make the image fill
            // the whole popup layer.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            m_background.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            // The background is parented to the popup layer and placed last, so the popup that is
            // moved last next sits just above it.
            UIUtil.AnchorUIChild(popupRootTransform, m_background);
            m_background.transform.SetAsLastSibling();
        }

        /// <summary>
        /// 取消背景屏蔽弹窗
        /// </summary>
        private void CancelColliderBg()
        {
            if (m_background == null)
            {
                return;
            }
            // Only an active background is destroyed. Clearing the field makes the next
            // SetColliderBg build a new one.
            if (m_background.activeSelf)
            {
                m_background.transform.SetAsFirstSibling();
                m_background.SetActive(false);
                GameObject.Destroy(m_background);
                m_background = null;
            }
        }


        #region 摆脱UIManager的束缚

        /// <summary>
        /// 展示UI : 传入UIView字符串
        /// </summary>
        /// <param name="_viewName"></param>
        /// <param name="_uiData"></param>
        /// <param name="_posData"></param>
        /// <param name="_onCompleted"></param>
        public void ShowUI(string _viewName, object _uiData, object _posData, Action _onCompleted)
        {
            // UIMgr calls these wrappers through its UIManagerBase field.
            ShowUIView(_viewName, _uiData, _posData, _onCompleted);
        }

        /// <summary>
        /// 隐藏UI
        /// </summary>
        /// <param name="_viewName"></param>
        /// <param name="_onCompleted"></param>
        public void HideUI(string _viewName, Action _onCompleted=null)
        {
            // Forwards to HideUIView, including its NeedBack behaviour of closing the stack top.
            HideUIView(_viewName, _onCompleted);
        }

        /// <summary>
        /// 更新视图
        /// </summary>
        /// <param name="_viewName"></param>
        /// <param name="_uiData"></param>
        public void UpdateUI(string _viewName, object _uiData = null)
        {
           UpdateView(_viewName, _uiData);
        }

        #endregion
    }
}
