/*
 * Abstract base for cameras driven through CameraManage: it holds input targets for rotation, zoom
 * and pan, plus lock and enable flags, and exposes them through ICameraController properties.
 * Setting DealX, DealY, DealDistance or MoveXYZ does not store the value; it forwards to virtual
 * Set methods that are empty here, so a subclass decides how raw input becomes the stored target.
 * Awake calls OnInit, so subclasses do their setup there. SetEnable switches the Camera, both
 * update flags and the component together.
 */
using UnityEngine;

namespace SELBETO.CameraControl
{

    /// desc:相机控制基类
    public abstract class CameraControlBase : ControlBase<CameraManage>, ICameraController
    {
        #region 成员变量

        /// <summary> 是否允许控制 </summary>
        protected bool mAllowed = true;

        /// <summary> 锁定相机 </summary>
        protected bool mLockCamera = false;

        /// <summary> 当前相机位子调整 </summary>
        protected float mDealX = 0;

        /// <summary> 当前相机位子调整 </summary>
        protected float mDealY = 0;

        /// <summary> 当前相机距离调整 </summary>
        protected float mDealDistance = 0;

        /// <summary> 目标相机位子调整 </summary>
        protected Vector3 mMoveXYZ = Vector3.zero;

        /// <summary> 设置相机是否可用 </summary>
        protected bool mIsEnable = false;

        /// <summary> 相机按钮是否可拖动旋转 </summary>
        protected bool mIsEnableControl = false;

        #endregion

        #region 接口
        /// <summary>
        /// Looks the Camera component up on every access rather than caching it.
        /// </summary>
        public Camera CurrentCamera { get { return GetComponent<Camera>(); } }

        public bool Allowed
        {
            get { return mAllowed; }
            set { mAllowed = value; }
        }

        public bool LockCamera
        {
            get { return mLockCamera; }
            set { mLockCamera = value; }
        }

        /// <summary>
        /// The getter returns the stored target while the setter passes the input to SetDealX, so
        /// reading back right after a set gives the subclass's result, not the value set.
        /// </summary>
        public float DealX
        {
            get { return mDealX; }
            set { SetDealX(value); }
        }

        public float DealY
        {
            get { return mDealY; }
            set { SetDealY(value); }
        }

        public float DealDistance
        {
            get { return mDealDistance; }
            set { SetDealDistance(value); }
        }

        public Vector3 MoveXYZ
        {
            get { return mMoveXYZ; }
            set { SetMoveXYZ(value); }
        }

        /// <summary> 相机是否可更新 </summary>
        public bool IsEnable
        {
            get { return mIsEnable; }
            set { mIsEnable = value; }
        }

        /// <summary> 设置相机按钮是否可拖动旋转 </summary>
        public bool IsEnableControl
        {
            get { return mIsEnableControl; }
            set { mIsEnableControl = value; }
        }

        /// <summary> 相机数据初始化 </summary>
        public virtual void InitCameraData(object _data) { }

        /// <summary> 响应相机X轴拖动的输入数值 </summary>
        public virtual void SetDealX(float _value) { }

        /// <summary> 响应相机Y轴拖动的输入数值 </summary>
        public virtual void SetDealY(float _value) { }

        /// <summary> 响应相机移动的输入数值 </summary>
        public virtual void SetMoveXYZ(Vector3 _value) { }

        /// <summary> 响应相机缩放的输入数值 </summary>
        public virtual void SetDealDistance(float _value) { }
        #endregion

        #region INSTANCE

        /// <summary>
        /// Every controller resolves its manager through the CameraManage singleton.
        /// </summary>
        protected override CameraManage GetInstance()
        {
            return CameraManage.Instance;
        }

        #endregion

        #region 生命周期
        /// <summary>
        /// OnInit runs here, before this object's Start, so subclass setup such as registration is
        /// in place early.
        /// </summary>
        private void Awake()
        {
            OnInit();
        }

        #endregion

        #region 方法

        protected virtual void Regist()
        {

        }

        public override void Excute(string areaCode, object Message)
        {

        }

        /// <summary>运镜到目标物体 </summary>
        /// <remarks>目标相机所挂载的位置</remarks>
        public virtual void MoveToTarget(GameObject _target, System.Action _action) { }

        /// <summary>设置相机初始位置（会立马显示）</summary>
        public virtual void SetCameraData(CameraBasicData _data) { }

        public virtual CameraBasicData GetCameraData() { return null; }

        /// <summary>锁定相机（无法旋转及拉出）</summary>
        public virtual void Lock()
        {
            // Only sets the flag; views read LockCamera to drop input while it is set.
            mLockCamera = true;
        }

        /// <summary>解锁相机（可旋转及拉出）</summary>
        public virtual void Unlock()
        {
            mLockCamera = false;
        }

        public virtual void Reset() { }

        /// <summary> 相机聚焦到目标物体（立即生效） </summary>
        public virtual void SetToTarget(GameObject _target) { }

        /// <summary>
        /// Turning off the behaviour's enabled state as well stops a subclass's Update from running
        /// while the camera is off.
        /// </summary>
        public virtual void SetEnable(bool _enable)
        {
            CurrentCamera.enabled = _enable;
            mIsEnable = _enable;
            mIsEnableControl = _enable;
            enabled = _enable;
        }

        public virtual void ExcuteMessage(string _code, object _data = null)
        {

        }

        /// <summary> 切换相机里的光源开关 </summary>
        public virtual void SwitchCameraLight(bool _switch) { }

        #endregion

    }

}
