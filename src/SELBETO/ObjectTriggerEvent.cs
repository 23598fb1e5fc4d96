/*
 * MonoBehaviour that forwards Unity EventSystem callbacks on its GameObject to optional
 * Action<object> callbacks, one settable property per event. Each interface method null-checks its
 * field and passes the raw event data straight through. Assigning a property replaces any earlier
 * handler instead of adding to it. OnDestroy clears all nine fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;


namespace SELBETO
{
    public class ObjectTriggerEvent : MonoBehaviour, ITriggerEvent ,IPointerDownHandler,IPointerEnterHandler,IPointerExitHandler,
        IPointerUpHandler,IMoveHandler,IBeginDragHandler,IEndDragHandler,IDragHandler,IPointerClickHandler
    {
         
        private Action<object> mOnDragHandle = null;
        public Action<object> OnDragHandle
        {
            get { return mOnDragHandle; }
            set { mOnDragHandle = value;}
        }

        private Action<object> mOnEndDragHandle = null;
        public Action<object> OnEndDragHandle
        {
            get { return mOnEndDragHandle; }
            set { mOnEndDragHandle = value; }
        }

     
        private Action<object> mOnBeginDragHandle = null;
        public Action<object> OnBeginDragHandle
        {
            get { return mOnBeginDragHandle; }
            set { mOnBeginDragHandle = value; }
        }
        private Action<object> mOnClickDown = null;
        public Action<object> OnClickDown
        {
            get { return mOnClickDown; }
            set { mOnClickDown = value; }
        }
        private Action<object> mOnClickUp = null;
        public Action<object> OnClickUp
        {
            get { return mOnClickUp; }
            set { mOnClickUp = value; }
        }

        private Action<object> mOnClick = null;
        public Action<object> OnClick
        {
            get { return mOnClick; }
            set { mOnClick = value; }
        }
        private Action<object> mOnEnter = null;
        public Action<object> OnEnter
        {
            get { return mOnEnter; }
            set { mOnEnter = value; }
        }
        private Action<object> mOnExit = null;
        public Action<object> OnExit
        {
            get { return mOnExit; }
            set { mOnExit = value; }
        }
        /// <summary>
        /// Fed by OnMove, which Unity raises for axis navigation input on the selected object, so
        /// the argument is AxisEventData rather than PointerEventData.
        /// </summary>
        private Action<object> mOnOver = null;
        public Action<object> OnOver
        {
            get { return mOnOver; }
            set { mOnOver = value; }
        }


        /// <summary>
        /// Unity raises this after a press and release on the same object, once per click;
        /// clickCount is not checked, so a double click reaches OnClick as two calls.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if(null != mOnClick)
                mOnClick(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (null != mOnClickDown)
                mOnClickDown(eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (null != mOnEnter)
                mOnEnter(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (null != mOnExit)
                mOnExit(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (null != mOnClickUp)
                mOnClickUp(eventData);
        }

        /// <summary>
        /// Only the object currently selected in the EventSystem receives move events, so this
        /// handler stays silent unless the GameObject is selected.
        /// </summary>
        public void OnMove(AxisEventData eventData)
        {
            if (null != mOnOver)
                mOnOver(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (null != mOnDragHandle)
                mOnDragHandle(eventData);
        }

        /// <summary>
        /// Because the component implements IDragHandler, the EventSystem treats its GameObject as
        /// a drag target and delivers begin, drag and end events here instead of to a parent.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (null != mOnBeginDragHandle)
                mOnBeginDragHandle(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (null != mOnEndDragHandle)
                mOnEndDragHandle(eventData);
        }
  
        /// <summary>
        /// Unity calls this when the component or its GameObject is destroyed; dropping the
        /// delegates releases this component's references to the handlers and the objects they
        /// capture.
        /// </summary>
        void OnDestroy()
        {
            mOnClickDown = null;
            mOnClickUp = null;
            mOnClick = null;
            mOnEnter = null;
            mOnExit = null;
            mOnOver = null;
            mOnBeginDragHandle = null;
            mOnEndDragHandle = null;
            mOnDragHandle = null;
        }




    }

}
