/*
 * Bridges touch input to the sibling camera controller. Start hooks the ITouchEvent scale, rotate
 * and move callbacks to handlers that forward deltas to the controller's DealDistance, DealX/DealY
 * and MoveXYZ. Each handler first checks IsEnable, which rejects input while the controller is
 * disallowed, locked, disabled or the pointer is over UI. Awake resolves the touch source and
 * controller and registers the controller with SimpleContext for lookup elsewhere.
 */
using UnityEngine;
using SELBETO.UI;

namespace SELBETO.CameraControl
{
    /// <summary>执行的轨迹控制器必须挂载至该脚本所挂载的物体上 </summary>
    [RequireComponent(typeof(CameraRotateController))]
    public class CameraRotateView : MonoBehaviour
    {
        private ITouchEvent touchEvent;

        private Transform trans;

        private ICameraController Controller;

        #region INIT

        private void Awake()
        {
            trans = transform;
            touchEvent = SimpleContext.Get<ITouchEvent>();
            Controller = GetComponent<ICameraController>();
            SimpleContext.Regist(Controller);
        }

        private void Start()
        {


            // Assignment replaces any handler set earlier rather than adding to it.
            touchEvent.OnScaleAction = SetDistance;
            touchEvent.OnRotateAction = SetRotation;
            touchEvent.OnMoveAction = SetMoveOffset;

        }

        #endregion

        #region METHOD

        private void SetDistance(float _dis)
        {
            if (IsEnable == false)
            {
                return;
            }
            Controller.DealDistance = _dis;

        }

        private void SetRotation(float _axisX, float _axisY)
        {

            if (IsEnable == false)
            {
                Controller.DealX = 0;
                Controller.DealY = 0;
                return;
            }

            Controller.DealX = _axisX;
            Controller.DealY = _axisY;

        }

        private void SetMoveOffset(float _axisX, float _axisY)
        {


            if (IsEnable == false)
            {
                Controller.MoveXYZ = Vector3.zero;
                return;
            }
            ///向左为正,相机向右移
            Controller.MoveXYZ = -1 * (_axisX * trans.right + _axisY * trans.up);
        }



        /// <summary>当前消息监听是否生效（不是禁用）</summary>
        private bool IsEnable
        {
            // Checked on every input. Allowed off, a locked camera or a UI raycast hit also
            // sends zero rotation and clears the pan offset, so nothing keeps drifting.
            get
            {
                if (Controller.Allowed == false)
                {
                    Controller.SetDealX(0);
                    Controller.SetDealY(0);
                    Controller.SetMoveXYZ(Vector3.zero);
                    return false;
                }
                if (Controller.LockCamera == true)
                {
                    Controller.SetDealX(0);
                    Controller.SetDealY(0);
                    Controller.SetMoveXYZ(Vector3.zero);
                    return false;
                }
                if (UIUtil.CheckUIRayCast() == true)
                {
                    Controller.SetDealX(0);
                    Controller.SetDealY(0);
                    Controller.SetMoveXYZ(Vector3.zero);
                    return false;
                }

                // These two checks return false without zeroing the controller's input.
                if (Controller.IsEnable == false)
                {
                    return false;
                }

                if (Controller.IsEnableControl == false)
                {
                    return false;
                }

                return true;
            }
        }
        #endregion
    }

}
