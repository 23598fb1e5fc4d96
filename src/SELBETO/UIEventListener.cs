/*
 * Routes EventSystem callbacks on a GameObject to multicast events, wrapping each call's Unity
 * event data together with that GameObject in an EventData. AddListener takes an object and an
 * EventTriggerType, obtains the component through GetListener, and subscribes the handler to the
 * matching event. A null object or an unmatched type is ignored. Each override builds the
 * EventData only when its event has subscribers, and OnPointerClick sends clicks to onClick or
 * onDbClick according to the click count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace SELBETO
{
    /// <summary>
    /// Payload passed to every UIEventListener event; handlers receive it typed as object, so they
    /// must cast it to EventData to reach SendObject and Eventdata.
    /// </summary>
    public class EventData
    {
        /// <summary>
        /// Always the GameObject carrying the UIEventListener that raised the event.
        /// </summary>
        public GameObject SendObject;
        public BaseEventData Eventdata;
        public EventData(GameObject _sendObject, BaseEventData _eventdata)
        {
            SendObject = _sendObject;
            Eventdata = _eventdata;
        }
    }

    /// <summary>
    /// Inherits EventTrigger, which implements the pointer, drag, select and scroll handler
    /// interfaces, so the EventSystem delivers those events to this object and they stop here
    /// rather than reaching a parent such as a ScrollRect.
    /// </summary>
    public class UIEventListener : EventTrigger
    {
        public delegate void VoidDelegate(object _data);
        /// <summary>
        /// These are multicast events, so repeated AddListener calls accumulate; adding the same
        /// handler twice makes it run twice, and removal takes -= on the component returned by
        /// GetListener.
        /// </summary>
        public event Action<object> onClick;
        public event Action<object> onDown;
        public event Action<object> onEnter;
        public event Action<object> onExit;
        public event Action<object> onUp;
        public event Action<object> onSelect;
        public event Action<object> onUpdateSelect;
        public event Action<object> onDrag;
        public event Action<object> onBeginDrag;
        public event Action<object> onEndDrag;
        public event Action<object> onDbClick;
        public event Action<object> onScroll;
        public static void AddListener(GameObject _obj, EventTriggerType _ETType, Action<object> delHandle)
        {
            if (_obj != null)
            {
                // GetListener runs only inside a matching case, so a type that falls through to
                // default adds no component.
                switch (_ETType)
                {
                    case EventTriggerType.OnClick:
                        UIEventListener.GetListener(_obj).onClick += delHandle;
                        break;
                    case EventTriggerType.OnDown:
                        UIEventListener.GetListener(_obj).onDown += delHandle;
                        break;
                    case EventTriggerType.OnDrag:
                        UIEventListener.GetListener(_obj).onDrag += delHandle;
                        break;
                    case EventTriggerType.OnEnter:
                        UIEventListener.GetListener(_obj).onEnter += delHandle;
                        break;
                    case EventTriggerType.OnExit:
                        UIEventListener.GetListener(_obj).onExit += delHandle;
                        break;
                    case EventTriggerType.OnSelect:
                        UIEventListener.GetListener(_obj).onSelect += delHandle;
                        break;
                    case EventTriggerType.OnUp:
                        UIEventListener.GetListener(_obj).onUp += delHandle;
                        break;
                    case EventTriggerType.OnUpdateSelect:
                        UIEventListener.GetListener(_obj).onUpdateSelect += delHandle;
                        break;
                    case EventTriggerType.OnBeginDrag:
                        UIEventListener.GetListener(_obj).onBeginDrag += delHandle;
                        break;
                    case EventTriggerType.OnEndDrag:
                        UIEventListener.GetListener(_obj).onEndDrag += delHandle;
                        break;
                    case EventTriggerType.OnDbClick:
                        UIEventListener.GetListener(_obj).onDbClick += delHandle;
                        break;
                    case EventTriggerType.OnScroll:
                        UIEventListener.GetListener(_obj).onScroll += delHandle;
                        break;
                    default: break;
                }
            }
        }
        /// <summary>
        /// Reuses the UIEventListener already on go, so every caller shares one component and its
        /// subscriptions; a null go throws when GetComponent is called on it.
        /// </summary>
        public static UIEventListener GetListener(GameObject go)
        {
            UIEventListener listener = go.GetComponent<UIEventListener>();
            if (listener == null) listener = go.AddComponent<UIEventListener>();
            return listener;
        }
        public override void OnPointerClick(PointerEventData eventData)
        {
            // clickCount counts rapid successive clicks: a double click arrives as two calls,
            // first with 1 and then with 2, so onClick fires for the first click before onDbClick;
            // counts of 3 or more reach neither event.
            if (eventData.clickCount == 2)
            {
                EventData _eventData = new EventData(gameObject, eventData);
                if (onDbClick != null) onDbClick(_eventData);
            }
            else if (eventData.clickCount == 1)
            {
                if (onClick != null)
                {
                    EventData _eventData = new EventData(gameObject, eventData);
                    onClick(_eventData);
                }
            }
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null)
            {
                EventData _eventData = new EventData(gameObject, eventData);
                onDown(_eventData);
            }
        }
        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (onEnter != null)
            {
                EventData _eventData = new EventData(gameObject, eventData);
                onEnter(_eventData);
            }
        }
        public override void OnPointerExit(PointerEventData eventData)
        {
            if (onExit != null)
            {
                 EventData _eventData = new EventData(gameObject, eventData);
                onExit(_eventData);
            }
        }
        public override void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null)
            {
                EventData _eventData = new EventData(gameObject, eventData);
                onUp(_eventData);
            }
        }
        /// <summary>
        /// Select events carry BaseEventData, not PointerEventData, so handlers must not assume
        /// Eventdata holds pointer data.
        /// </summary>
        public override void OnSelect(BaseEventData eventBaseData)
        {
            if (onSelect != null)
            {
                EventData _eventData = new EventData(gameObject, eventBaseData);
                onSelect(_eventData);
            }
        }
        /// <summary>
        /// Unity raises this on every update while the object stays selected, so an onUpdateSelect
        /// handler runs repeatedly rather than once.
        /// </summary>
        public override void OnUpdateSelected(BaseEventData eventBaseData)
        {
            if (onUpdateSelect != null)
            {
                EventData _eventData = new EventData(gameObject, eventBaseData);
                onUpdateSelect(_eventData);
            }
        }
        public override void OnDrag(PointerEventData eventData)
        {
            if (onDrag != null)
            {
                EventData _eventData = new EventData(gameObject, eventData);
                onDrag(_eventData);
            }
        }
        public override void OnBeginDrag(PointerEventData eventData)
        {
            if (onBeginDrag != null)
            {
                EventData _eventData = new EventData(gameObject, eventData);
                onBeginDrag(_eventData);
            }
        }
        public override void OnEndDrag(PointerEventData eventData)
        {
            if (onEndDrag != null)
            {
                EventData _eventData = new EventData(gameObject, eventData);
                onEndDrag(_eventData);
            }
        }
        /// <summary>
        /// The wheel movement lives in scrollDelta on the PointerEventData held in the wrapped
        /// Eventdata.
        /// </summary>
        public override void OnScroll(PointerEventData eventData)
        {
            if (onScroll != null)
            {
                EventData _eventData = new EventData(gameObject, eventData);
                onScroll(_eventData);
            }
        }
    }
}
