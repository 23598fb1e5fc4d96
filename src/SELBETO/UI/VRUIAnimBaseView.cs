/*
 * A VR view that plays show and hide animations through an InterfaceAnimManager on its UI object
 * when one is present, and otherwise behaves like the plain base view. Data strings of the form
 * path#anchor choose a file under streaming assets and move the window onto the named anchor under
 * the scene object WindowsPosition.
 */
using System;
using UnityEngine;





namespace SELBETO.UI
{
    /// <summary>
    /// VR UI显示 规范
    /// 1、均有对应配对的UI预制，且命名均为当前页面的类型名称去掉后缀Ctrl 
    /// 2、通场景对象窗口名达成一致
    /// 
    /// 3、UI的提款都应实现对应的 
    ///  ActiveWindow   （如果已有内容就刷新 ，如果没有就创建） 
    ///  DestoryWindow （销毁）
    ///  ShowWindow   （显示/隐藏）
    /// 
    /// 4、UI的窗口需要跟随场景走，那么根据 _Data + 窗口 来更新，如果_data为引用类型，表示仅传的Station挂点名称，如果为字段类型，需拆分数据找对应的场景对象位置，如果没有，显示在中间，
    /// </summary>
    public class VRUIAnimBaseView : VRUIBaseView
    {
        protected const string PositionSplitChar = "#";



        #region Data
        private InterfaceAnimManager interfaceAnimMgr;
        /// <summary> 是否是拖拽按钮的 </summary>
        public static bool IsDragButton = false;
        #endregion

        #region View
        public override void InitView()
        {
            base.InitView();

            // The animator is looked up once and kept; views without one fall back to plain
            // activation.
            if (UIObject != null && interfaceAnimMgr == null)
            {
                interfaceAnimMgr = UIObject.GetComponent<InterfaceAnimManager>();
            }
        }

        /// <summary>
        /// 设置预制窗口的显示位置
        /// </summary>
        /// <param name="_hrefName"></param>
        protected virtual void SetWindowPosition(string _hrefName)
        {
            // Without the WindowsPosition scene object the window keeps its current pose; a
            // missing anchor only logs a warning.
            GameObject windowsPosition = SceneObjctManager.Instance.GetObject("WindowsPosition");
            if (windowsPosition == null)
            {
                return;
            }
            Transform target = Util.FindChildTrans(windowsPosition, _hrefName);
            if (target != null)
            {
                UIObject.transform.position = target.position;
                UIObject.transform.rotation = target.rotation;
            }
            else
            {
                Debug.LogWarningFormat("未找到{0}的位置对象", _hrefName);
            }
        }
        public override void ShowView(Action _action = null)
        {
            // With an animator, the callback is withheld from the base call and handed to
            // startAppear instead.
            base.ShowView(interfaceAnimMgr != null ? null : _action);

            if (UIObject != null && UIObject.activeSelf == false)
            {
                UIObject.SetActive(true);
            }


            if (interfaceAnimMgr != null)
            {
                interfaceAnimMgr.UpdateAnimClips();
                interfaceAnimMgr.startAppear(false, _action);

            }
        }

        public override void HideView(Action _action = null)
        {

            // The CAM_RAY_ON_UI event is dispatched with false before any hiding starts.
            ManagerCenter.Dispatch(ManagerCenterEvent.CAM_RAY_ON_UI, "CAM_RAY_ON_UI", false);

            // Deactivation is appended after the caller's callback. The combined delegate goes to
            // startDisappear when an animator exists; otherwise it runs at once.
            _action += new Action(() =>
            {
                if (UIObject.activeSelf)
                {
                    UIObject.SetActive(false);
                }
            });

            if (interfaceAnimMgr != null)
            {
                interfaceAnimMgr.startDisappear(false, _action);
            }
            else
            {
                _action.Invoke();
            }
        }

        #endregion

        #region 数据方法

        protected virtual T GetDataAndSetPosition<T>(object _data) where T : class
        {
            string str = _data.ToString();
            string dataPath = "";
            // Example: Data/menu.json#Left reads Data/menu.json and moves the window to the anchor
            // Left. A string without # is used whole as the path with no repositioning, and
            // segments after the second are ignored.
            if (str.Contains(PositionSplitChar))
            {
                string[] janSource = str.Split(PositionSplitChar.ToCharArray());
                dataPath = janSource[0];
                string dataPosition = janSource[1];
                SetWindowPosition(dataPosition);
            }
            else
            {
                dataPath = str;
            }


            // The file is read from the streaming assets path and parsed with JsonUtility into T.
            return JsonUtility.FromJson<T>(FileUtilExtensions.ReadFile(PathUtil.GetStreamingAssetsPath(), dataPath));
        }

        protected virtual string GetDataAndSetPosition(object _data)
        {
            string str = _data.ToString();
            string dataPath = "";
            if (str.Contains(PositionSplitChar))
            {
                string[] janSource = str.Split(PositionSplitChar.ToCharArray());
                dataPath = janSource[0];
                string dataPosition = janSource[1];
                SetWindowPosition(dataPosition);
            }
            else
            {
                dataPath = str;
            }

            return dataPath;
        }

        #endregion

    }

}
