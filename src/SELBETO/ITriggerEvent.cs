/*
 * Assignable callback slots for an object's pointer events (click, press, release, enter, exit,
 * over and three drag stages), each taking one object argument.
 */
using System;

namespace SELBETO
{
    /// <summary>
    /// 物体触发事件接口（ObjectTriggerEvent 实现）
    /// </summary>
    public interface ITriggerEvent
    {
        Action<object> OnClick { get; set; }

        Action<object> OnClickDown { get; set; }

        Action<object> OnClickUp { get; set; }

        Action<object> OnEnter { get; set; }

        Action<object> OnExit { get; set; }

        Action<object> OnOver { get; set; }

        Action<object> OnDragHandle { get; set; }

        Action<object> OnBeginDragHandle { get; set; }

        Action<object> OnEndDragHandle { get; set; }
    }
}
