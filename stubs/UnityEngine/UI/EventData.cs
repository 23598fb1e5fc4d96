// Stand-in for UnityEngine.EventSystems event data (BaseEventData, PointerEventData, AxisEventData, RaycastResult) of the Unity engine: plain data holders.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 scrollDelta { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }

        /// <summary>Object that got the press (down, or click when nothing handles down).</summary>
        public GameObject pointerPress { get; set; }
        /// <summary>Object that gets the drag events.</summary>
        public GameObject pointerDrag { get; set; }
        /// <summary>What the press hit; its raycaster gives the camera.</summary>
        public RaycastResult pointerPressRaycast { get; set; }

        /// <summary>Camera of the raycaster that saw the press (null for an overlay canvas).</summary>
        public Camera pressEventCamera
        {
            get
            {
                BaseRaycaster module = pointerPressRaycast.module;
                return module != null ? module.eventCamera : null;
            }
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
    }
}
