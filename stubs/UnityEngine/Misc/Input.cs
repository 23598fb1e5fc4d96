// Stand-in for UnityEngine.Input, Touch and TouchPhase (Unity engine): working input state that the host (player/, tests) sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Input state. The host sets it with SetMousePosition, SetMouseButton, SetKey, SetAxis and SetTouches;
    /// Host.RunFrame calls EndFrame after each frame, which clears that frame's down/up flags, the mouse
    /// movement axes ("Mouse X", "Mouse Y", "Mouse ScrollWheel") and ended touches.
    /// Other axes keep the value set until set again.
    /// </summary>
    public static class Input
    {
        // Unity's default mouse sensitivity: one axis unit per 10 pixels of movement.
        private const float MouseSensitivity = 0.1f;

        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, float> frameAxes = new Dictionary<string, float>();
        private static Vector3 mouse;
        private static Touch[] touchList = new Touch[0];

        // ---- host side ----

        public static void SetMousePosition(Vector3 position)
        {
            AddFrameAxis("Mouse X", (position.x - mouse.x) * MouseSensitivity);
            AddFrameAxis("Mouse Y", (position.y - mouse.y) * MouseSensitivity);
            mouse = position;
        }

        public static void SetMouseButton(int button, bool isDown) { SetKey(KeyCode.Mouse0 + button, isDown); }

        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown && held.Add(key)) down.Add(key);
            else if (!isDown && held.Remove(key)) up.Add(key);
        }

        /// <summary>Sets an axis; the mouse axes count for the current frame only.</summary>
        public static void SetAxis(string axisName, float value)
        {
            if (IsFrameAxis(axisName)) frameAxes[axisName] = value;
            else axes[axisName] = value;
        }

        /// <summary>Sets the touches reported from now on (ended and cancelled ones drop at EndFrame).</summary>
        public static void SetTouches(params Touch[] touches) { touchList = touches ?? new Touch[0]; }

        public static void EndFrame()
        {
            down.Clear();
            up.Clear();
            frameAxes.Clear();
            List<Touch> keep = new List<Touch>();
            foreach (Touch t in touchList)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                Touch s = t;
                s.phase = TouchPhase.Stationary;
                s.deltaPosition = Vector2.zero;
                keep.Add(s);
            }
            touchList = keep.ToArray();
        }

        /// <summary>Clears all input state (used when the host resets).</summary>
        public static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); axes.Clear(); frameAxes.Clear();
            mouse = Vector3.zero;
            touchList = new Touch[0];
        }

        private static bool IsFrameAxis(string name)
        {
            return name == "Mouse X" || name == "Mouse Y" || name == "Mouse ScrollWheel";
        }

        private static void AddFrameAxis(string name, float delta)
        {
            float v;
            frameAxes.TryGetValue(name, out v);
            frameAxes[name] = v + delta;
        }

        // ---- game side ----

        public static Vector3 mousePosition { get { return mouse; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        public static float GetAxis(string axisName)
        {
            float v;
            if (frameAxes.TryGetValue(axisName, out v)) return v;
            if (axes.TryGetValue(axisName, out v)) return v;
            return 0f;
        }

        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
    }
}
