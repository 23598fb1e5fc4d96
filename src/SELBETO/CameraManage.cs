/*
 * Keeps camera controllers registered under string IDs and makes one of them current, disabling
 * the previously activated controller whenever another is activated. Most public methods forward
 * straight to the current controller and throw NullReferenceException until ActiveCamera has
 * succeeded once. In that case CurrentCamera returns null and SetCurrentEnableControl does
 * nothing. The instance is reached through MonoSingletonProperty, and disabling the component
 * calls Dispose on it.
 */
using SELBETO.CameraControl;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    public class CameraManage : ManageBase, ISingleton, System.IDisposable
    {
        /// <summary>
        /// Set only by ActiveCamera with a registered ID, and null until then.
        /// </summary>
        private CameraControlBase mCurrentCameraController;
        /// <summary>
        /// Set together with the current controller, so both refer to the same object; this is the
        /// one the next ActiveCamera call disables.
        /// </summary>
        private CameraControlBase mLastCameraController;

        /// <summary>
        /// 当前相机
        /// </summary>
        public Camera CurrentCamera
        {
            get
            {
                if (mCurrentCameraController == null)
                {
                    return null;
                }
                return mCurrentCameraController.CurrentCamera;
            }
        }

        /// <summary>
        /// Keys are compared case-sensitively, and the first controller registered under an ID is
        /// the one kept.
        /// </summary>
        private Dictionary<string, CameraControlBase> dicCameraControl = new Dictionary<string, CameraControlBase>();

        /// <summary>
        /// 当前相机控制
        /// </summary>
        public CameraControlBase CurrentCameraController
        {
            get { return mCurrentCameraController; }
        }

        public static CameraManage Instance
        {
            get { return MonoSingletonProperty<CameraManage>.Instance; }
        }

        public void Dispose()
        {
            MonoSingletonProperty<CameraManage>.Dispose();
        }

        public void OnSingletonInit()
        {
        }

        /// <summary>
        /// Unity calls this whenever the component is disabled, not only when it is destroyed, so
        /// any disable runs Dispose.
        /// </summary>
        private void OnDisable()
        {
            Dispose();
        }

        public void OnCreate()
        {
        }

        public void Initialized()
        { }

        public override void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// 注册相机控制器
        /// </summary>
        /// <param name="_camCtrl">Cam ctrl.</param>
        public void RegistCamera(string _camID, CameraControlBase _camCtrl)
        {
            // A second registration with the same ID is ignored rather than replacing the first.
            if (dicCameraControl.ContainsKey(_camID) == false)
            {
                dicCameraControl.Add(_camID, _camCtrl);
            }
        }

        /// <summary>
        /// 移除相机控制器
        /// </summary>
        /// <param name="_camID">Cam I.</param>
        public void RemoveCamera(string _camID)
        {
            // Removing the active controller's ID does not clear it as current; it stays current
            // until another one is activated.
            if (dicCameraControl.ContainsKey(_camID))
            {
                dicCameraControl.Remove(_camID);
            }
        }

        /// <summary>
        /// 激活相机
        /// </summary>
        /// <param name="_camID">Cam I.</param>
        public void ActiveCamera(string _camID)
        {
            // Activating the ID that is already current disables the same controller and then
            // enables it again.
            if (mLastCameraController != null)
            {
                mLastCameraController.SetEnable(false);
            }
            CameraControlBase _currControl = null;
            if (dicCameraControl.ContainsKey(_camID) == false)
            {
                // Logs and returns for an unregistered ID.
                Debug.LogError(_camID + "相机没有注册!");
                return;
            }
            _currControl = dicCameraControl[_camID];
            this.mCurrentCameraController = _currControl;
            _currControl.SetEnable(true);

            mLastCameraController = mCurrentCameraController;
        }

        /// <summary>
        /// 设置当前相机是否响应控制
        /// </summary>
        /// <param name="_enable"></param>
        public void SetCurrentEnableControl(bool _enable)
        {
            // Unlike the forwarding methods below, this one checks for a current controller first.
            if (this.mCurrentCameraController != null)
            {
                this.mCurrentCameraController.IsEnableControl = _enable;
            }
        }

        /// <summary>
        /// 移动相机至目标
        /// </summary>
        /// <param name="_target">Target.</param>
        public void MoveToTarget(GameObject _target, System.Action _action = null)
        {
            // _action is handed to the controller unchanged; when it runs is up to that
            // controller.
            mCurrentCameraController.MoveToTarget(_target, _action);
        }

        /// <summary>
        /// 设置相机到目标
        /// </summary>
        /// <param name="_target">Target.</param>
        public void SetToTarget(GameObject _target)
        {
            mCurrentCameraController.SetToTarget(_target);
        }

        /// <summary>
        /// 设置相机数据
        /// </summary>
        /// <param name="_data">Data.</param>
        public void SetCameraData(CameraBasicData _data)
        {
            mCurrentCameraController.SetCameraData(_data);
        }

        /// <summary>
        /// 锁定相机
        /// </summary>
        public void Lock()
        {
            mCurrentCameraController.Lock();
        }

        /// <summary>
        /// 解锁相机
        /// </summary>
        public void UnLock()
        {
            mCurrentCameraController.Unlock();
        }

        public void SwitchCameraLight(bool _switch)
        {
            mCurrentCameraController.SwitchCameraLight(_switch);
        }

        public void InitCameraData(object _data)
        {
            mCurrentCameraController.InitCameraData(_data);
        }

        public void ExcuteMessage(string _code, object _data = null)
        {
            mCurrentCameraController.ExcuteMessage(_code, _data);
        }

        /// <summary>
        /// 3D坐标转屏幕坐标
        /// </summary>
        /// <returns>The to screen point.</returns>
        /// <param name="_vec">Vec.</param>
        public Vector3 WorldToScreenPoint(Vector3 _vec)
        {
            // Goes through CurrentCamera, which is null with no current controller, so this throws
            // in that case.
            return CurrentCamera.WorldToScreenPoint(_vec);
        }

        /// <summary>
        /// 屏幕坐标转3D坐标
        /// </summary>
        /// <returns>The to world point.</returns>
        /// <param name="_vec">Vec.</param>
        public Vector3 ScreenToWorldPoint(Vector3 _vec)
        {
            return CurrentCamera.ScreenToWorldPoint(_vec);
        }

        /// <summary>
        /// 获取当前相机的数据
        /// </summary>
        /// <returns></returns>
        public CameraBasicData GetCameraData()
        {
            return mCurrentCameraController.GetCameraData();
        }
    }
}
