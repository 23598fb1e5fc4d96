// Stand-in for TouchScript's TouchManager and pointer events (touch input plugin): working replacement fed by the mouse of UnityEngine.Input.
using System;
using System.Collections.Generic;
using TouchScript.Pointers;
using UnityEngine;

namespace TouchScript
{
    /// <summary>Pointer events of the input system.</summary>
    public interface ITouchManager
    {
        event EventHandler<PointerEventArgs> PointersPressed;
        event EventHandler<PointerEventArgs> PointersUpdated;
        event EventHandler<PointerEventArgs> PointersReleased;
        event EventHandler<PointerEventArgs> PointersRemoved;
        event EventHandler<PointerEventArgs> PointersCancelled;
    }

    /// <summary>The pointers an event is about.</summary>
    public class PointerEventArgs : EventArgs
    {
        public IList<Pointer> Pointers { get; private set; }

        internal PointerEventArgs(IList<Pointer> pointers)
        {
            Pointers = pointers;
        }
    }

    /// <summary>
    /// The input system. Instance makes a hidden "TouchManager" object (kept across scene loads)
    /// whose runner reads mouse button 0 each frame: Pressed on press, Updated while held and
    /// moved, Released on release, each with one pointer at Input.mousePosition. The mouse
    /// pointer is never removed or cancelled, so those two events are not raised.
    /// </summary>
    public sealed class TouchManager : ITouchManager
    {
        private static TouchManager instance;
        private TouchInputRunner runner;

        public event EventHandler<PointerEventArgs> PointersPressed;
        public event EventHandler<PointerEventArgs> PointersUpdated;
        public event EventHandler<PointerEventArgs> PointersReleased;
        public event EventHandler<PointerEventArgs> PointersRemoved;
        public event EventHandler<PointerEventArgs> PointersCancelled;

        private TouchManager() { }

        /// <summary>The input system; made on first use, and again if its object was destroyed.</summary>
        public static ITouchManager Instance
        {
            get
            {
                if (instance == null || instance.runner == null)
                {
                    instance = new TouchManager();
                    GameObject go = new GameObject("TouchManager");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    instance.runner = go.AddComponent<TouchInputRunner>();
                    instance.runner.manager = instance;
                }
                return instance;
            }
        }

        internal void Raise(int kind, Pointer pointer)
        {
            EventHandler<PointerEventArgs> handler = kind == 0 ? PointersPressed : kind == 1 ? PointersUpdated : PointersReleased;
            if (handler != null) handler(this, new PointerEventArgs(new List<Pointer> { pointer }));
        }
    }

    /// <summary>Reads the mouse each frame for the TouchManager.</summary>
    internal class TouchInputRunner : MonoBehaviour
    {
        internal TouchManager manager;
        private readonly Pointer pointer = new Pointer();
        private Vector2 last;

        private void Update()
        {
            if (manager == null) return;
            Vector3 m = Input.mousePosition;
            Vector2 pos = new Vector2(m.x, m.y);
            pointer.Position = pos;
            if (Input.GetMouseButtonDown(0))
            {
                manager.Raise(0, pointer);
            }
            else if (Input.GetMouseButton(0) && (pos.x != last.x || pos.y != last.y))
            {
                manager.Raise(1, pointer);
            }
            if (Input.GetMouseButtonUp(0))
            {
                manager.Raise(2, pointer);
            }
            last = pos;
        }
    }
}

namespace TouchScript.Pointers
{
    /// <summary>One pointer (here: the mouse).</summary>
    public class Pointer
    {
        /// <summary>Screen position in pixels.</summary>
        public Vector2 Position { get; set; }
    }
}
