/*
 * Routes UI calls to one of two page managers. SetUIMode stores either the 2D UIManager or
 * VRUIManager in UIMgrObj, and Initialize, ShowUI, HideUI, UpdateUI, UIPath and Clear forward to
 * that choice. The 3D methods always go to VRUIManager, and SetResolution always goes to the 2D
 * manager. SetUIMode must run before the forwarding members, because UIMgrObj has no value until
 * then.
 */
using SELBETO.UI;
using UnityEngine;
using System;

namespace SELBETO
{
    /// <summary>
    /// UI管理器
    /// </summary>
    public class UIMgr : ControlBase<UIModuleManager>, ISingleton
    {

        /// <summary>
        /// Set only by SetUIMode; holds the manager that receives the mode-dependent calls.
        /// </summary>
        private UIManagerBase UIMgrObj;

        public enum UIModeType
        {
            UI2D,
            UI3D,
        }
        public UIModeType UIMode;
        #region 属性
        public static UIMgr Instance
        {
            get
            {
                // The instance is obtained through MonoSingletonProperty and released again in
                // Dispose.
                return MonoSingletonProperty<UIMgr>.Instance;
            }
        }

        /// <summary>
        ///  释放单例
        /// </summary>
        public void Dispose()
        {
            MonoSingletonProperty<UIMgr>.Dispose();
        }

        public void OnSingletonInit()
        {
        }

        /// <summary>
        /// Disabling the component calls UnBind and then releases the singleton.
        /// </summary>
        private void OnDisable()
        {
            UnBind();
            Dispose();
        }

        public override void Excute(string areaCode, object Message)
        {
            
        }

        public override void OnInit()
        {
            
        }

        protected override UIModuleManager GetInstance()
        {
            return UIModuleManager.Instace;
        }
        /// <summary>
        /// UI资源目录
        /// </summary>
        public string UIPath
        {
            get
            {
                return UIMgrObj.UIPath;
            }
        }
        #endregion
        /// <summary>
        /// 页面模式切换
        /// </summary>
        /// <param name="_type"></param>
        public void SetUIMode(UIModeType _type)
        {
            UIMode = _type;
            // UI2D selects the canvas manager; the only other value, UI3D, selects VRUIManager.
            if (_type == UIModeType.UI2D)
            {
                UIMgrObj = UIManager.Instance;
            }
            else
            {
                UIMgrObj = VRUIManager.Instance;
            }
        }
        /// <summary>
        /// 设置页面分辨率(Canvas分辨率)
        /// </summary>
        /// <param name="_w"></param>
        /// <param name="_h"></param>
        public void SetResolution(int _w,int _h)
        {
            // Always targets the 2D manager's canvas, whatever UIMode is set.
            UIManager.Instance.SetResolution(_w,_h);
        }

        /// <summary>
        /// 创建
        /// </summary>
        public void OnCreate()
        {
            
        }

        #region 基础方法

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="_uiPath"></param>
        public void Initialize(string _uiPath)
        {
            // Initializes only the manager chosen by SetUIMode; Initialize3D sets up VRUIManager
            // separately.
            UIMgrObj.Initialize(_uiPath);
        }

        /// <summary>
        /// 3D初始化
        /// </summary>
        /// <param name="_uiPath"></param>
        public void Initialize3D(string _uiPath)
        {
            VRUIManager.Instance.Initialize(_uiPath);
        }

        /// <summary>
        /// 展示UI (参数已经指定好类型) 表示直接显示
        /// </summary>
        /// <param name="_viewName"></param>
        /// <param name="_uiData"></param>
        public void ShowUI(string _viewName, object _uiData = null, object _posData = null, Action _onCompleted =null)
        {
            UIMgrObj.ShowUI(_viewName, _uiData, _posData, _onCompleted);
        }
        /// <summary>
        /// 隐藏UI
        /// </summary>
        /// <param name="_viewName"></param>
        /// <param name="_onCompleted"></param>
        public void HideUI(string _viewName, Action _onCompleted = null)
        {
            UIMgrObj.HideUI(_viewName, _onCompleted);
        }

        /// <summary>
        /// 更新视图
        /// </summary>
        /// <param name="_viewName"></param>
        /// <param name="_uiData"></param>
        public void UpdateUI(string _viewName, object _uiData = null)
        {
            UIMgrObj.UpdateUI(_viewName, _uiData);
        }

        #endregion
        #region VRUIManager

        public void Show3DUI(string _viewName, object _uiData = null,object _posData =null, Action _onCompleted = null)
        {
            // Goes straight to VRUIManager regardless of UIMode.
            VRUIManager.Instance.ShowUI(_viewName, _uiData, _posData, _onCompleted);
        }
        public void Hide3DUI(string _viewName, Action _onCompleted = null)
        {
            VRUIManager.Instance.HideUI(_viewName, _onCompleted);
        }
        public void Update3DUI(string _viewName, object _uiData = null)
        {
            VRUIManager.Instance.UpdateUI(_viewName, _uiData);
        }

        public void Clear()
        {
            // Clears the mode-selected manager and then VRUIManager, so in UI3D mode both calls
            // reach VRUIManager.
            UIMgrObj.Clear();
            VRUIManager.Instance.Clear();
        }

        #endregion
    }
}
