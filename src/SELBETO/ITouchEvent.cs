/*
 * Touch or mouse input read through OnUpdate, exposing position, delta and press state, and
 * reporting scale, rotate and move gestures and press or release through assignable callbacks.
 */
using System;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 触摸/鼠标输入事件接口（TouchEventBase 实现）
    /// </summary>
    public interface ITouchEvent
    {
        Vector2 TouchDeltaPosition { get; }

        Vector2 TouchPosition { get; }

        bool TouchDown { get; }

        Action<float> OnScaleAction { get; set; }

        Action<float, float> OnRotateAction { get; set; }

        Action<float, float> OnMoveAction { get; set; }

        Action<object> TouchPressAction { get; set; }

        Action<object> TouchReleaseAction { get; set; }

        void OnUpdate();
    }
}
