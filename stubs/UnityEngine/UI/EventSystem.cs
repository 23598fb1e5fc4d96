// Stand-in for UnityEngine.EventSystems.EventSystem and BaseRaycaster (Unity engine): plain state; the host says when the pointer is over UI.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        /// <summary>The first enabled EventSystem (Unity keeps one per scene).</summary>
        public static EventSystem current { get; set; }

        /// <summary>Set by the host while the pointer is over UI; nothing is drawn, so nothing else can tell.</summary>
        public static bool PointerOverUI { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (current == null) current = this;
        }

        protected override void OnDisable()
        {
            if (current == this) current = null;
            base.OnDisable();
        }

        public bool IsPointerOverGameObject()
        {
            return PointerOverUI;
        }

        /// <summary>Selects the object and sends it OnSelect (ISelectHandler).</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (currentSelectedGameObject == selected) return;
            currentSelectedGameObject = selected;
            if (selected == null) return;
            BaseEventData data = new BaseEventData(this);
            UIDispatch.Execute<ISelectHandler>(selected, h => h.OnSelect(data));
        }

        /// <summary>Clears the list, then asks every enabled raycaster in turn.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster r in BaseRaycaster.Enabled.ToArray())
            {
                if (r != null && r.IsActive()) r.Raycast(eventData, raycastResults);
            }
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        // Enabled raycasters, in the order they were enabled (used by EventSystem.RaycastAll).
        internal static readonly List<BaseRaycaster> Enabled = new List<BaseRaycaster>();

        public abstract Camera eventCamera { get; }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!Enabled.Contains(this)) Enabled.Add(this);
        }

        protected override void OnDisable()
        {
            Enabled.Remove(this);
            base.OnDisable();
        }
    }
}
