// Stand-in for the Unity input module's pointer dispatch (Unity engine): working UIInput.Click/Drag/Slide that the host calls on a named object.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Pointer gestures on one object, sent as Unity's input module sends them. The pointer is at
    /// Input.mousePosition, left button. Down, up, click and the drag events go to the first object
    /// from go up through its parents that handles them (a click on a button's label reaches the
    /// button); enter and exit go to go and each of its parents. Only enabled components on active
    /// objects receive events; an inactive go gets nothing.
    /// </summary>
    public static class UIInput
    {
        /// <summary>Pointer enter, down, up, click, exit.</summary>
        public static void Click(GameObject go)
        {
            if (go == null || !UIState.ActiveInHierarchy(go)) return;
            PointerEventData data = NewPointer(go);

            UIDispatch.ExecuteUpward<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));

            GameObject pressed = UIDispatch.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            GameObject clickHandler = UIDispatch.GetHandler<IPointerClickHandler>(go);
            if (pressed == null) pressed = clickHandler;
            data.pointerPress = pressed;

            if (pressed != null) UIDispatch.Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            if (pressed != null && pressed == clickHandler) UIDispatch.Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));

            UIDispatch.ExecuteUpward<IPointerExitHandler>(go, h => h.OnPointerExit(data));
        }

        /// <summary>
        /// Press on go, drag by delta, release: pointer down, begin drag (at the start point), drag
        /// (moved by delta), pointer up, end drag. A drag gives no click. The mouse moves with the
        /// pointer: Input.mousePosition is at the end point from the drag event on.
        /// </summary>
        public static void Drag(GameObject go, Vector2 delta)
        {
            if (go == null || !UIState.ActiveInHierarchy(go)) return;
            PointerEventData data = NewPointer(go);
            Vector2 start = data.position;
            Vector3 mouse = Input.mousePosition;

            GameObject pressed = UIDispatch.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            if (pressed == null) pressed = UIDispatch.GetHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed;

            GameObject dragged = UIDispatch.GetHandler<IDragHandler>(go);
            data.pointerDrag = dragged;
            if (dragged != null)
            {
                data.delta = Vector2.zero;
                UIDispatch.Execute<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
                data.position = start + delta;
                data.delta = delta;
                Input.SetMousePosition(new Vector3(data.position.x, data.position.y, mouse.z));
                UIDispatch.Execute<IDragHandler>(dragged, h => h.OnDrag(data));
            }
            else
            {
                data.position = start + delta;
                data.delta = delta;
                Input.SetMousePosition(new Vector3(data.position.x, data.position.y, mouse.z));
            }

            if (pressed != null) UIDispatch.Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            if (dragged != null) UIDispatch.Execute<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
        }

        /// <summary>
        /// Press on the slider go, move its handle to value, release: pointer down, the Slider's value
        /// set as its drag sets it (onValueChanged), pointer up.
        /// </summary>
        public static void Slide(GameObject go, float value)
        {
            if (go == null || !UIState.ActiveInHierarchy(go)) return;
            PointerEventData data = NewPointer(go);
            GameObject pressed = UIDispatch.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            data.pointerPress = pressed;
            go.GetComponent<UnityEngine.UI.Slider>().value = value;
            if (pressed != null) UIDispatch.Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
        }

        private static PointerEventData NewPointer(GameObject go)
        {
            Vector3 mouse = Input.mousePosition;
            Vector2 at = new Vector2(mouse.x, mouse.y);
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.button = PointerEventData.InputButton.Left;
            data.position = at;
            data.pressPosition = at;
            data.clickCount = 1;
            RaycastResult hit = new RaycastResult();
            hit.gameObject = go;
            hit.module = UIDispatch.FindRaycaster(go);
            data.pointerPressRaycast = hit;
            return data;
        }
    }

    /// <summary>Sends one callback to the handler components of an object (Unity's ExecuteEvents).</summary>
    internal static class UIDispatch
    {
        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> found = new List<T>();
            if (go == null) return found;
            foreach (Component c in go.GetComponents<Component>())
            {
                T h = c as T;
                if (h != null && UIState.ReceivesEvents(c)) found.Add(h);
            }
            return found;
        }

        /// <summary>Calls every receiving handler on go; an exception is logged and the others still run.</summary>
        public static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            List<T> handlers = Handlers<T>(go);
            foreach (T h in handlers)
            {
                try { call(h); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
            return handlers.Count > 0;
        }

        /// <summary>First object from go up through its parents with a receiving handler, or null.</summary>
        public static GameObject GetHandler<T>(GameObject go) where T : class
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            }
            return null;
        }

        /// <summary>Sends to the first handling object upward; returns it (null when none handles it).</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
        {
            GameObject target = GetHandler<T>(go);
            if (target != null) Execute(target, call);
            return target;
        }

        /// <summary>Sends to go and then to each of its parents.</summary>
        public static void ExecuteUpward<T>(GameObject go, Action<T> call) where T : class
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = go.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            foreach (GameObject g in chain) Execute(g, call);
        }

        /// <summary>The nearest enabled raycaster on go or above it (the canvas that would see the pointer).</summary>
        public static BaseRaycaster FindRaycaster(GameObject go)
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    BaseRaycaster r = c as BaseRaycaster;
                    if (r != null && r.IsActive()) return r;
                }
            }
            return null;
        }
    }
}
