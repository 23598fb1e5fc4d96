// Stand-in for UnityEngine.EventSystems.EventTrigger and EventTriggerType (Unity engine): working; each callback runs the entries of its type.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        /// <summary>
        /// Unity also defines Drop = 6, Deselect = 10, Move = 11, InitializePotentialDrag = 12,
        /// Submit = 15 and Cancel = 16; the stub lacks them but keeps Unity's numbers for the rest.
        /// </summary>
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        BeginDrag = 13,
        EndDrag = 14
    }

    /// <summary>
    /// Unlike Unity's class, this one implements no drop, deselect, move, submit or cancel handler,
    /// so those events never reach its entries.
    /// </summary>
    public class EventTrigger : MonoBehaviour,
        IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler, ISelectHandler, IUpdateSelectedHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        private List<Entry> m_Delegates;
        // See UIBehaviour: a clone made by Instantiate gets its own list instead of sharing its source's.
        private int m_DelegatesOwner;

        public List<Entry> triggers
        {
            get
            {
                int id = GetInstanceID();
                if (m_Delegates == null || m_DelegatesOwner != id)
                {
                    m_Delegates = new List<Entry>();
                    m_DelegatesOwner = id;
                }
                return m_Delegates;
            }
            set
            {
                m_Delegates = value;
                m_DelegatesOwner = GetInstanceID();
            }
        }

        // Runs every entry of that type, in list order.
        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
            {
                if (e != null && e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
        public virtual void OnScroll(PointerEventData eventData) { Execute(EventTriggerType.Scroll, eventData); }
        public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
        public virtual void OnUpdateSelected(BaseEventData eventData) { Execute(EventTriggerType.UpdateSelected, eventData); }
    }
}
