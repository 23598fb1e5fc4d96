/*
 * Shared state and callback slots for input sources. A subclass such as MouseTouch writes the
 * protected fields in OnUpdate, while consumers read the positions and flags and assign the
 * callbacks through the properties. The virtual OnInit, OnUpdate and OnClear do nothing here, so a
 * plain TouchEventBase never fires a callback.
 */
using System;
using UnityEngine;

namespace SELBETO
{
    public class TouchEventBase : ITouchEvent
    {
        protected Vector2 mTouchDeltaPosition;
        protected Vector2 mTouchPosition;
        protected Action<float> mOnScaleAction;
        /// <summary>
        /// This field is public as well as wrapped by OnRotateAction; both reach the same delegate.
        /// </summary>
        public Action<float, float> mOnRotateAction;
        protected Action<float, float> mOnMoveAction;
        protected bool mTouchDown;
        protected bool mTouchUp;
        protected bool mTouchUpdate;
        protected Action<object> mTouchPressAction;
        protected Action<object> mTouchUpdateAction;
        protected Action<object> mTouchReleaseAction;

        /// <summary>
        /// MouseTouch rewrites this from the mouse axes while a button is held and sets it to zero
        /// when neither button is held.
        /// </summary>
        public Vector2 TouchDeltaPosition => mTouchDeltaPosition;

        /// <summary>
        /// The setter exists, but MouseTouch overwrites the value on each update.
        /// </summary>
        public Vector2 TouchPosition
        {
            get => mTouchPosition;
            set => mTouchPosition = value;
        }
        public Action<float> OnScaleAction
        {
            get => mOnScaleAction;
            set => mOnScaleAction = value;
        }
        public Action<float, float> OnRotateAction
        {
            get => mOnRotateAction;
            set => mOnRotateAction = value;
        }
        public Action<float, float> OnMoveAction
        {
            get => mOnMoveAction;
            set => mOnMoveAction = value;
        }
        public bool TouchDown => mTouchDown;
        public bool TouchUp => mTouchUp;
        public bool TouchUpdate => mTouchUpdate;
        public Action<object> TouchPressAction
        {
            get => mTouchPressAction;
            set => mTouchPressAction = value;
        }

        public Action<object> TouchUpdateAction
        {
            get => mTouchUpdateAction;
            set => mTouchUpdateAction = value;
        }

        public Action<object> TouchReleaseAction
        {
            get => mTouchReleaseAction;
            set => mTouchReleaseAction = value;
        }

        public virtual void OnClear()
        {
            
        }

        public virtual void OnInit()
        {
            
        }

        public virtual void OnUpdate()
        {
            
        }
    }

}
