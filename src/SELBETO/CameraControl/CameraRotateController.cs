/*
 * Orbit camera: the camera is the child of a generated pivot, the pivot's yaw is x, the child's
 * pitch is y, and it sits distance units back along local -Z. Input arrives as deltas through the
 * Set overrides, which accumulate targets mDealX, mDealY and mDealDistance; Update eases the shown
 * values toward them and rebuilds the child pose and pivot rotation each frame. MoveToTarget and
 * FocusToTarget tween distance, angles and pivot position with DOTween and block the input setters
 * until all four tweens report done. ExcuteMessage codes snap or tween to fixed views or the
 * initial data.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace SELBETO.CameraControl
{

    /// desc:绕物体旋转/拉近/拉远控制脚本
    public class CameraRotateController : CameraControlBase
    {
    
        #region 成员变量

        /// <summary> 相机视点水平 </summary>
        protected float x = 0;

        /// <summary> 相机视点垂直 </summary>
        protected float y = 0;

        /// <summary> 相机视点位置：自动赋值 </summary>
        protected Vector3 moveOffset = Vector3.zero;

        /// <summary> 默认距离 </summary>
        protected float distance = 0;

        /// <summary> 聚焦距离 </summary>
        protected float FocusDistance = 0;

        protected bool isMoveEnable = false;

        /// <summary> 判断是否处于运镜中（是运镜中，则不允许进行下一步操作） </summary>
        private bool isMovingToTarget = false;

        /// <summary> 相机数据（可用于制定相机所挂载父物体位置 </summary>
        private RotateCameraData rcData = null;

        private Transform trans;
        private Transform parentTrans;

        /// <summary>
        /// Shared by GetChildrenMaxBoundSize and GetCentroid and overwritten by each call, so it
        /// holds only the colliders of the latest query.
        /// </summary>
        private Collider[] _meshs;

        #endregion

        #region Debug
        /// <summary>
        /// Completion flags for the four tweens of ToTarget; TweenCompleted acts only once all four
        /// are set.
        /// </summary>
        bool t1Completed = false;
        bool t2Completed = false;
        bool t3Completed = false;
        bool t4Completed = false;

        #endregion

        /// <summary>
        /// Runs from Awake: registers as ROTATE_CAMERA, loads the RotateCamera asset, reparents
        /// this camera under a new pivot, and finally parents that pivot to the manager.
        /// </summary>
        public override void OnInit()
        {

            trans = transform;

            Regist();

            rcData = Resources.Load<RotateCameraData>("RotateCamera");

            var parentObj = new GameObject("[ 旋转相机 ]");
            parentTrans = parentObj.transform;

            trans.parent = parentTrans;

            // The asset's angles are swapped on the way in: InitAngle.y feeds yaw x and
            // InitAngle.x feeds pitch y.
            x = mDealX = rcData.BasicData.InitAngle.y; ;
            y = mDealY = rcData.BasicData.InitAngle.x;
            distance = mDealDistance = rcData.BasicData.InitDis;
            // trans.parent is parentTrans here; SetParent below keeps world position by default,
            // so the pivot stays at the world origin.
            trans.parent.position = Vector3.zero;

            parentTrans.SetParent(GetInstance().transform);

        }

        /// <summary>
        /// _data must be a RotateCameraData; its values reset targets and shown values together, so
        /// no smoothing happens, and the pivot jumps to its Position.
        /// </summary>
        public override void InitCameraData(object _data)
        {
            Debug.Log("初始化相机数据" + _data);
            rcData = _data as RotateCameraData;
            x = mDealX = rcData.BasicData.InitAngle.y; ;
            y = mDealY = rcData.BasicData.InitAngle.x;
            distance = mDealDistance = rcData.BasicData.InitDis;

            parentTrans.position = rcData.BasicData.Position;
        }

        protected override void Regist()
        {
            GetInstance().RegistCamera("ROTATE_CAMERA", this);
        }

        /// <summary> 是否可更新 </summary>
        public override void SetEnable(bool _enable)
        {
            base.SetEnable(_enable);
            // The pivot is toggled too, since the camera lives under it.
            transform.parent.gameObject.SetActive(_enable);
        }

        /// <summary> 相机运镜（相机动画过渡到目标物体） </summary>
        public override void MoveToTarget(GameObject _target, System.Action _action = null)
        {
            // The bound size is raised to rcData.MinDis when smaller, e.g. 0.4 with MinDis 1
            // becomes 1.
            FocusDistance = GetChildrenMaxBoundSize(_target.transform);
            FocusDistance = (FocusDistance > rcData.MinDis) ? FocusDistance : rcData.MinDis;
            ToTarget(_target.transform, _action);
        }

        /// <summary>
        /// Same steps as MoveToTarget, but not an override, so it is reachable only through this
        /// type.
        /// </summary>
        public void FocusToTarget(GameObject _target, System.Action _action = null)
        {
            FocusDistance = GetChildrenMaxBoundSize(_target.transform);
            FocusDistance = FocusDistance > rcData.MinDis ? FocusDistance : rcData.MinDis;
            ToTarget(_target.transform, _action);
        }

        ///<summary> 相机聚焦在目标物体（立刻生效） </summary>
        public override void SetToTarget(GameObject _target)
        {
            // Assigns targets and shown values at once, so the next Update shows the view with no
            // smoothing. GetCameraData packs yaw in InitAngle.x and pitch in InitAngle.y, the
            // opposite of rcData.BasicData.
            var _data = GetCameraData(_target.transform);

            distance = mDealDistance = _data.InitDis;

            Debug.Log(_data.InitAngle);
            x = mDealX = _data.InitAngle.x;
            y = mDealY = _data.InitAngle.y;
            trans.parent.position = _data.Position;
        }

        /// <summary> 切换相机光源开关 </summary>
        public override void SwitchCameraLight(bool _switch)
        {
            var lights = GetComponentsInChildren<Light>();
            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].enabled = _switch;
            }
        }

        /// <summary> 响应消息 </summary>
        /// <param name="_code">消息内容</param>
        /// <param name="_data">消息相关数据</param>
        public override void ExcuteMessage(string _code, object _data = null)
        {
            // Direction codes tween only the targets, over 0.7 s or 0.57 s; with smoothing on,
            // Update then eases the shown angles after them, so the visible motion ends later.
            // These tweens write mDealX and mDealY directly, bypassing the isMovingToTarget guard
            // and the pitch limit in SetDealY.
            switch (_code)
            {
                case "TO_TOP":

                    // The lambda parameter x shadows the field x; the tweened value goes only to
                    // mDealX.
                    DOTween.To(() => mDealX, x => mDealX = x, 0, 0.7f);
                    DOTween.To(() => mDealY, x => mDealY = x, -90, 0.7f);
                    
                    break;

                case "TO_BOTTOM":

                    DOTween.To(() => mDealX, x => mDealX = x, 0, 0.7f);
                    DOTween.To(() => mDealY, x => mDealY = x, 90, 0.7f);
                    
                    break;

                case "TO_LEFT":

                    DOTween.To(() => mDealX, x => mDealX = x, -90, 0.7f);
                    DOTween.To(() => mDealY, x => mDealY = x, 0, 0.57f);
                    
                    break;

                case "TO_RIGHT":

                    DOTween.To(() => mDealX, x => mDealX = x, 90, 0.7f);
                    DOTween.To(() => mDealY, x => mDealY = x, 0, 0.57f);
                    
                    break;

                case "TO_FRONT":

                    DOTween.To(() => mDealX, x => mDealX = x, 0, 0.7f);
                    DOTween.To(() => mDealY, x => mDealY = x, 0, 0.57f);

                    break;

                case "TO_BACK":

                    DOTween.To(() => mDealX, x => mDealX = x, 180f, 0.7f);
                    DOTween.To(() => mDealY, x => mDealY = x, 0, 0.57f);

                    break;

                // Tweens back to the loaded initial angles and moves the pivot to the origin; with
                // a GameObject, distance goes to that object's bound size instead of InitDis.
                case "RESET":

                    var target = _data as GameObject;
                    float disTarget = rcData.BasicData.InitDis;
                    if (target != null)
                    {
                        disTarget = GetChildrenMaxBoundSize(target.transform);
                    }
                   
                    DOTween.To(() => mDealX, x => mDealX = x, rcData.BasicData.InitAngle.y, 0.7f);
                    DOTween.To(() => mDealY, x => mDealY = x, rcData.BasicData.InitAngle.x, 0.7f);
                    DOTween.To(() => mDealDistance, x => mDealDistance = x, disTarget, 0.7f);
                    parentTrans.DOMove(Vector3.zero, 0.7f);
                    break;

                // Sets only the targets, so with smoothing on the view still eases over the next
                // frames; the pivot jumps to the origin.
                case "RESET_AT_ONCE":
                    mDealX = rcData.BasicData.InitAngle.y;
                    mDealY = rcData.BasicData.InitAngle.x;                   
                    var target_ = _data as GameObject;
                    if (target_ != null)
                    {
                        mDealDistance = GetChildrenMaxBoundSize(target_.transform);
                    }
                    else
                    {
                        mDealDistance = rcData.BasicData.InitDis;
                    }
                    parentTrans.position = Vector3.zero;
                    break;

            }
        }

        #region 帧更新

        /// <summary>
        /// Allowed gates all per-frame work; Apply also needs both IsEnable and IsEnableControl.
        /// </summary>
        private void Update()
        {
            if (mAllowed == false)
            {
                return;
            }

            Apply();
        }
        private void Apply()
        {
            if (mIsEnable == false)
            {
                return;
            }

            if (mIsEnableControl == false)
            {
                return;
            }
            
            // moveOffset is applied every frame until replaced, so a pan keeps drifting until
            // MoveXYZ is set to zero.
            parentTrans.Translate(moveOffset, Space.World);

            if (rcData.AllowRotateSmooth)
            {
                // Frame-rate dependent ease: with RotateSmoothSpeed 10 at 60 fps the factor is
                // about 0.167, covering a sixth of the gap per frame; a factor above 1 is clamped
                // by Lerp and snaps.
                x = Mathf.Lerp(x, mDealX, Time.deltaTime * rcData.RotateSmoothSpeed);
                y = Mathf.Lerp(y, mDealY, Time.deltaTime * rcData.RotateSmoothSpeed);
                
            }
            else
            {
                x = mDealX;
                y = mDealY;
            }

            if (rcData.AllowZoomSmooth)
            {
                distance = Mathf.Lerp(distance, mDealDistance, Time.deltaTime * rcData.ZoomSmoothSpeed);
            }
            else
            {
                distance = mDealDistance;
            }

            ///四元数多重运算（场景旋转、X轴旋转、远点在屏幕后相机距离
            var rotate = Quaternion.Euler(y, 0, 0);
            // e.g. y 30 and distance 10 give local position (0, 5, -8.66): above and behind the
            // pivot, facing it through the same rotation.
            var position = rotate * new Vector3(0, 0, -1 * distance) + Vector3.zero;
            trans.localRotation = rotate;
            trans.localPosition = position;

            // Yaw is on the pivot, so orbiting happens about world Y independent of the child's
            // pitch.
            parentTrans.rotation = Quaternion.Euler(0, x, 0);

        }

        #endregion

        #region METHOD

        #region 计算、辅助方法

        /// <summary> 计算目标物体的大小 </summary>
        private float GetChildrenMaxBoundSize(Transform _target)
        {

            // A target with its own camera skips measuring and uses InitDis, as does one with no
            // colliders. Otherwise the size is three times the largest distance from the collider
            // centroid to any collider's bounds.max; e.g. one collider centred at the origin with
            // max (1,1,1) gives 3 × 1.732 ≈ 5.2.
            if (_target.GetComponentInChildren<Camera>() != null)
            {
                return rcData.BasicData.InitDis;
            }

            float maxDis = float.MinValue;
            Vector3 centroid = GetCentroid(_target);
            _meshs = _target.GetComponentsInChildren<Collider>();
            if (_meshs.Length == 0)
            {
                return rcData.BasicData.InitDis;
            }

            for (int i = 0; i < _meshs.Length; i++)
            {
                float dis = Vector3.Distance(_meshs[i].bounds.max, centroid);
                if (maxDis < dis)
                {
                    maxDis = dis;
                }
            }
            return maxDis * 3;
        }

        /// <summary>
        /// 获取Vector3中最大的元素的值
        /// </summary>
        private float GetMaxVector3Value(Vector3 _v)
        {
            // Returns the largest of x, y and z; the float.MinValue seed never exceeds a finite
            // component.
            return Math.Max(Math.Max(Math.Max(float.MinValue, _v.x), _v.y), _v.z);
        }

        /// <summary>
        /// Reused across calls and cleared before each fill.
        /// </summary>
        private List<Vector3> _vecs = new List<Vector3>();

        /// <summary>
        /// 获取子物体集合的中心
        /// </summary>
        private Vector3 GetCentroid(Transform _trans)
        {
            _meshs = _trans.GetComponentsInChildren<Collider>();
            if (_meshs.Length == 0)
            {
                // With no colliders the centre is the transform's own position.
                return _trans.position;
            }
            _vecs.Clear();
            for (int i = 0; i < _meshs.Length; i++)
            {
                _vecs.Add(_meshs[i].bounds.center);
            }
            return GetCentroid(_vecs.ToArray());
        }

        /// <summary>
        /// 计算多个点的中点
        /// </summary>
        private Vector3 GetCentroid(Vector3[] points)
        {
            // Plain average, e.g. (0,0,0) and (2,4,0) give (1,2,0); the only caller passes a
            // non-empty array, so the divisions never see zero.
            float xDis = 0;
            float yDis = 0;
            float zDis = 0;
            for (int i = 0; i < points.Length; i++)
            {
                xDis += points[i].x;
                yDis += points[i].y;
                zDis += points[i].z;
            }
            return new Vector3(xDis / points.Length, yDis / points.Length, zDis / points.Length);
        }

        /// <summary>
        /// 获取相机运镜数据
        /// </summary>
        private CameraBasicData GetCameraData(Transform _target)
        {
            // With a child camera, the view is copied from the target's first child: its local
            // angles, its distance from the target, and the target's position. Otherwise the
            // current angles are kept and only distance and centre come from the target's
            // colliders.
            CameraBasicData cameraData = new CameraBasicData();

            if (_target.GetComponentInChildren<Camera>() != null)
            {
                var angle = _target.GetChild(0).localEulerAngles;
                float angleX = angle.x;
                // Euler angles come back in 0..360, so values above 180 shift to the signed range,
                // e.g. 350 becomes -10, which keeps tweens from spinning the long way.
                if (angleX < 360 && angleX > 180)
                {
                    angleX -= 360;
                }
             
                float angleY = angle.y;
                if (angleY < 360 && angleY > 180)
                {
                    angleY -= 360;
                }
                // Packed as (yaw, pitch, 0).
                cameraData.InitAngle = new Vector3(angleY, angleX, 0);
                cameraData.InitDis = Vector3.Distance(_target.position, _target.GetChild(0).position);
                cameraData.Position = _target.position;
            }
            else
            {

                var angle = trans.localEulerAngles;
                float angleX = angle.x;
                if (angleX < 360 && angleX > 180)
                {
                    angleX -= 360;
                }

                var angle1 = parentTrans.localEulerAngles;
                float angleY = angle1.y;
                if (angleY < 360 && angleY > 180)
                {
                    angleY -= 360;
                }
                cameraData.InitAngle = new Vector3(angleY, angleX, 0);
                cameraData.InitDis = GetChildrenMaxBoundSize(_target.transform);
                cameraData.Position = GetCentroid(_target);
            }
            return cameraData;
        }

        /// <summary>
        /// 移动到目标
        /// </summary>
        private void ToTarget(Transform _target, System.Action _action = null)
        {
            // The input setters return early while this is set; TweenCompleted clears it.
            isMovingToTarget = true;
            CameraBasicData cameraData = GetCameraData(_target);
            bool hasCam = _target.GetComponentInChildren<Camera>() != null;
            ToTarget(cameraData, hasCam, _action);
        }

        /// <summary>
        /// 移动到目标（DOTween动画）
        /// </summary>
        private void ToTarget(CameraBasicData _data, bool _hasCam, System.Action _action = null)
        {

            t1Completed = false;
            t2Completed = false;
            t3Completed = false;
            t4Completed = false;

            // Each duration is 1% of its change, clamped to 0.25..1 s, and the longest is shared
            // by all tweens; e.g. a distance change of 40 gives 0.4 s, a 150° turn gives 1 s, so
            // max is 1 s.
            float lenDis = Mathf.Abs(_data.InitDis - distance) * 0.01f;
            lenDis = Mathf.Clamp(lenDis, 0.25f, 1f);
            float lenAnglex = Mathf.Abs(_data.InitAngle.x - x) * 0.01f;
            lenAnglex = Mathf.Clamp(lenAnglex, 0.25f, 1f);
            float lenAngley = Mathf.Abs(_data.InitAngle.y - y) * 0.01f;
            lenAngley = Mathf.Clamp(lenAngley, 0.25f, 1f);
            float lenDistance = Vector3.Distance(_data.Position, parentTrans.position) * 0.01f;
            lenDistance = Mathf.Clamp(lenDistance, 0.25f, 1f);
            float max = 0;
            max = Mathf.Max(max, lenDis);
            max = Mathf.Max(max, lenAnglex);
            max = Mathf.Max(max, lenAngley);
            max = Mathf.Max(max, lenDistance);

            // DOVirtual.Float invokes its callback on each update, so t1 to t3 are set on the
            // first step; writing the targets as well keeps Update from pulling the values back.
            DOVirtual.Float(distance, _data.InitDis, max, t =>
            {
                distance = mDealDistance = t;
                t1Completed = true;
                TweenCompleted(_action);
            }).SetEase(Ease.InOutSine);
            if (_hasCam)
            {
                DOVirtual.Float(x, _data.InitAngle.x, max, t =>
                {
                    x = mDealX = t;
                    t2Completed = true;
                    TweenCompleted(_action);
                }).SetEase(Ease.InOutSine);
                DOVirtual.Float(y, _data.InitAngle.y, max, t =>
                {
                    y = mDealY = t;
                    t3Completed = true;
                    TweenCompleted(_action);
                }).SetEase(Ease.InOutSine);

            }
            else
            {
                // Without a child camera the camera transform itself is rotated to (pitch, yaw,
                // 0); x, y and their targets are left unchanged on this branch.
                trans.DORotate(new Vector3(_data.InitAngle.y, _data.InitAngle.x, 0), max, RotateMode.Fast).OnComplete(() =>
                 {
                     t2Completed = true;
                     t3Completed = true;
                     TweenCompleted(_action);
                 }).SetEase(Ease.InOutSine);
            }
            // The final assignment pins the pivot exactly on the target position.
            parentTrans.DOMove(_data.Position, max).OnComplete(() =>
             {
                 parentTrans.position = _data.Position;
                 t4Completed = true;
                 TweenCompleted(_action);
             }).SetEase(Ease.InOutSine);

        }
        /// <summary>
        /// Called from every tween callback; only with all four flags set does it run the callback
        /// and release the input lock.
        /// </summary>
        void TweenCompleted(System.Action _action)
        {
            if (t1Completed && t2Completed && t3Completed && t4Completed)
            {
                if (_action != null)
                {
                    _action();
                }
                isMovingToTarget = false;
            }
        }
        #endregion

        #region 设置数值

        /// <summary>
        /// The step scales with the current camera-to-pivot distance, so zoom slows up close; e.g.
        /// input 1, ZoomSpeed 1 at distance 10 subtracts 1×50×10×0.001 = 0.5. Positive input zooms
        /// in, and the result is clamped to MinDis..MaxDis.
        /// </summary>
        public override void SetDealDistance(float _value)
        {
            if (isMovingToTarget)
            {
                return;
            }

            mDealDistance -= _value * rcData.ZoomSpeed * 50 * Vector3.Distance(Vector3.zero, trans.localPosition) * 0.001f;
            mDealDistance = Mathf.Clamp(mDealDistance, rcData.MinDis, rcData.MaxDis);
        }

        public override void SetDealX(float _value)
        {
            if (isMovingToTarget)
            {
                return;
            }
            // Yaw is not limited and may pass 360; Quaternion.Euler renders any angle.
            mDealX += _value * 10 * rcData.RotateSpeed;
        }

        public override void SetDealY(float _value)
        {
            if (isMovingToTarget)
            {
                return;
            }
            // Input is subtracted, then the target goes through Util.ClampAngle with YMinLimit and
            // YMaxLimit.
            mDealY -= _value * 10 * rcData.RotateSpeed;
            mDealY = Util.ClampAngle(mDealY, rcData.YMinLimit, rcData.YMaxLimit);
        }

        public override void SetMoveXYZ(Vector3 _value)
        {
            if (isMovingToTarget)
            {
                return;
            }
            // Pan scales with distance, so it covers more ground zoomed out; e.g. a unit input at
            // distance 10 gives 0.2 per frame, repeated by Update until reset.
            moveOffset = _value * distance * 0.02f;
        }

        ///<summary> 使用自定义参数设置相机 </summary>
        public override void SetCameraData(CameraBasicData _data)
        {
            // Handled as a camera view, so InitAngle.x tweens yaw and InitAngle.y tweens pitch;
            // this path does not set isMovingToTarget.
            ToTarget(_data, true);
        }

        public override CameraBasicData GetCameraData()
        {           
            // A snapshot of the shown values, not the targets, with yaw passed first to SetAngle.
            CameraBasicData cbd = new CameraBasicData
            {
                Position = parentTrans.position,
            };
            cbd.SetAngle(x, y, 0);
            cbd.InitDis = distance;

            return cbd;
        }
        #endregion

        #endregion
    }
}
