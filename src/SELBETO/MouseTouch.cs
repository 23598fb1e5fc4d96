/*
 * Mouse input source. OnUpdate must be called once per frame; it polls Unity's Input and fills the
 * state and callbacks declared in TouchEventBase. The right button drives the move callback, the
 * left button the rotate callback and the scroll wheel the scale callback, each from axis values.
 * Press, hold and release callbacks then receive the mouse position.
 */
using UnityEngine;

namespace SELBETO
{
    public class MouseTouch : TouchEventBase
    {
        public override void OnUpdate()
        {
            // Move and rotate listeners receive (0, 0) on every frame their button is up, not only
            // once on release.
            if (Input.GetMouseButton(1))
            {
                OnDrag();
            } else
            {
                OnDragEnd();
            }
            if (Input.GetMouseButton(0))
            {
                OnTwist();
            } else
            {
                OnTwistEnd();
            }
            // The scale callback fires every frame, with 0 when the wheel is still.
            OnPinch();
            // The flags are refreshed after the move and rotate callbacks have run, so a listener
            // reading TouchDown during those callbacks sees the previous frame's values.
            mTouchPosition = Input.mousePosition;
            mTouchDown = Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1);
            mTouchUp = Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1);
            mTouchUpdate = Input.GetMouseButton(0) || Input.GetMouseButton(1);
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                // The position is cast to Vector2 and boxed as object for the Action<object>
                // callbacks.
                mTouchPressAction?.Invoke((Vector2)Input.mousePosition);
            }
            if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                mTouchUpdateAction?.Invoke((Vector2)Input.mousePosition);
            }
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
            {
                mTouchReleaseAction?.Invoke((Vector2)Input.mousePosition);
            }
        }
        private void OnPinch()
        {
            mOnScaleAction?.Invoke(Input.GetAxis("Mouse ScrollWheel"));
        }
        private void OnDrag()
        {
            mTouchDeltaPosition = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
            if (mOnMoveAction!=null)
            {
                float x = mTouchDeltaPosition.x;
                float y = mTouchDeltaPosition.y;
                mOnMoveAction(x, y);
            }
        }
        private void OnDragEnd()
        {
            mOnMoveAction?.Invoke(0, 0);
            mTouchDeltaPosition = Vector2.zero;
        }
        private void OnTwist()
        {
            mTouchDeltaPosition = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
            if (mOnRotateAction != null)
            {
                float x = mTouchDeltaPosition.x;
                float y = mTouchDeltaPosition.y;
                mOnRotateAction(x, y);
            }
        }
        private void OnTwistEnd()
        {
            mTouchDeltaPosition = Vector2.zero;
            mOnRotateAction?.Invoke(0, 0);
        }
    }

}
