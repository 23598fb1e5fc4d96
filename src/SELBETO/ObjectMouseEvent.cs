using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 物体鼠标事件：把 Unity 的鼠标消息转给可重写的点击、进入、离开方法
    /// </summary>
    public class ObjectMouseEvent : MonoBehaviour
    {
        /// <summary>
        /// True while the pointer is over the object (between enter and exit).
        /// </summary>
        protected bool isMouseOver;

        /// <summary>
        /// 点击物体
        /// </summary>
        protected virtual void OnClickObject()
        {
            // Nothing to do here: subclasses act on the click.
        }

        /// <summary>
        /// 鼠标进入物体
        /// </summary>
        protected virtual void OnEnterObject()
        {
            isMouseOver = true;
        }

        /// <summary>
        /// 鼠标离开物体
        /// </summary>
        protected virtual void OnExitObject()
        {
            isMouseOver = false;
        }

        // Unity sends these messages to an object with a collider under the mouse.
        private void OnMouseDown()
        {
            OnClickObject();
        }

        private void OnMouseEnter()
        {
            OnEnterObject();
        }

        private void OnMouseExit()
        {
            OnExitObject();
        }
    }
}
