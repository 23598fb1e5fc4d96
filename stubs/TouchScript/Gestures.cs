// Stand-in for TouchScript gestures and layers (touch input plugin): working replacement; the screen transform gesture reads the mouse of UnityEngine.Input.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    /// <summary>Base of gestures: the range of pointer counts the gesture takes (MaxPointers 0 = no limit).</summary>
    public class Gesture : MonoBehaviour
    {
        public int MinPointers { get; set; }
        public int MaxPointers { get; set; }

        /// <summary>True when a gesture with this many pointers is accepted.</summary>
        internal bool Accepts(int pointers)
        {
            return pointers >= MinPointers && (MaxPointers <= 0 || pointers <= MaxPointers);
        }
    }
}

namespace TouchScript.Gestures.TransformGestures
{
    /// <summary>Transform gesture in a 3D plane; here it only carries the TransformType flags.</summary>
    public class TransformGesture : Gesture
    {
        /// <summary>Which kinds of change a transform gesture reports.</summary>
        [Flags]
        public enum TransformType
        {
            Translation = 1,
            Rotation = 2,
            Scaling = 4
        }
    }

    /// <summary>
    /// Screen-space pan and zoom from the mouse. A drag with button 0 counts as one pointer, a drag
    /// with button 1 stands for two pointers moving together: when the gesture accepts one pointer
    /// (else two) and Translation, each frame the mouse moved while that button is held raises
    /// Transformed with DeltaPosition = the mouse delta. The scroll wheel stands for a
    /// two-pointer pinch: when the gesture accepts two pointers and Scaling, a frame with a non-zero
    /// Input.GetAxis("Mouse ScrollWheel") raises Transformed with DeltaScale = 1 + axis.
    /// TransformCompleted is raised once when the input that transformed it ends (button
    /// released, wheel still).
    /// </summary>
    public class ScreenTransformGesture : Gesture
    {
        private Vector3 lastMouse;
        private bool transforming;

        /// <summary>Kinds of change reported (all by default).</summary>
        public TransformGesture.TransformType Type { get; set; } =
            TransformGesture.TransformType.Translation | TransformGesture.TransformType.Rotation | TransformGesture.TransformType.Scaling;

        /// <summary>Screen movement of this frame (pixels).</summary>
        public Vector3 DeltaPosition { get; private set; }

        /// <summary>Scale ratio of this frame (1 = no change).</summary>
        public float DeltaScale { get; private set; } = 1f;

        public event EventHandler<EventArgs> Transformed;
        public event EventHandler<EventArgs> TransformCompleted;

        private void Update()
        {
            Vector3 mouse = Input.mousePosition;
            int button = Accepts(1) ? 0 : 1;
            bool held = Input.GetMouseButton(button);
            float wheel = Input.GetAxis("Mouse ScrollWheel");
            bool drag = (Accepts(1) || Accepts(2)) && (Type & TransformGesture.TransformType.Translation) != 0;
            bool pinch = Accepts(2) && (Type & TransformGesture.TransformType.Scaling) != 0;

            DeltaPosition = new Vector3(0f, 0f, 0f);
            DeltaScale = 1f;
            bool changed = false;
            if (drag && held && !Input.GetMouseButtonDown(button) && (mouse.x != lastMouse.x || mouse.y != lastMouse.y))
            {
                DeltaPosition = new Vector3(mouse.x - lastMouse.x, mouse.y - lastMouse.y, 0f);
                changed = true;
            }
            if (pinch && wheel != 0f)
            {
                DeltaScale = 1f + wheel;
                changed = true;
            }
            lastMouse = mouse;

            if (changed)
            {
                transforming = true;
                if (Transformed != null) Transformed(this, EventArgs.Empty);
            }
            else if (transforming && !(drag && held))
            {
                transforming = false;
                if (TransformCompleted != null) TransformCompleted(this, EventArgs.Empty);
            }
        }
    }
}

namespace TouchScript.Layers
{
    /// <summary>Layer that takes pointers anywhere on screen; kept as state only.</summary>
    public class FullscreenLayer : MonoBehaviour
    {
        /// <summary>Which camera the layer belongs to.</summary>
        public enum LayerType
        {
            MainCamera
        }

        public LayerType Type { get; set; }
    }
}

namespace TouchScript.Hit
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace TouchScript.InputSources
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace TouchScript.Utils
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace TouchScript.Behaviors.UI
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}
