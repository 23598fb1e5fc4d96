// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity engine): base of the UI components, working lifecycle hooks.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        // Lifecycle messages; the host finds them by name. Subclasses override and call base.
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        /// <summary>True while the component is enabled and its object is active in the hierarchy.</summary>
        public virtual bool IsActive()
        {
            return enabled && UIState.ActiveInHierarchy(gameObject);
        }

        // Instance id of the component that created the runtime state (events, lists). A clone made
        // by Instantiate copies fields one by one, so it would share those objects with its source;
        // the id check gives every component its own, as Unity does (runtime listeners are not copied).
        private int runtimeStateOwner;

        protected void OwnRuntimeState()
        {
            int id = GetInstanceID();
            if (runtimeStateOwner == id) return;
            runtimeStateOwner = id;
            CreateRuntimeState();
        }

        /// <summary>Creates the event objects and lists that belong to this component alone.</summary>
        protected virtual void CreateRuntimeState() { }
    }

    /// <summary>Shared checks of the UI stand-in.</summary>
    internal static class UIState
    {
        public static bool ActiveInHierarchy(GameObject go)
        {
            if (go == null) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeSelf) return false;
            }
            return true;
        }

        /// <summary>Unity sends events only to enabled behaviours on active objects (other components always).</summary>
        public static bool ReceivesEvents(Component c)
        {
            if (c == null || !ActiveInHierarchy(c.gameObject)) return false;
            Behaviour b = c as Behaviour;
            return b == null || b.enabled;
        }
    }
}
