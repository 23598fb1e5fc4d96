// Stand-in for the Unity player loop (Unity engine): working frame runner (mouse messages included) and registry of live objects, used by player/ and tests.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        const float DefaultDeltaTime = 1f / 30f;

        // Live root objects in scene order (templates made for loaded prefabs are not here).
        internal static readonly List<GameObject> roots = new List<GameObject>();
        // Live MonoBehaviours in the order they were added.
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();

        internal static int frameIndex;
        internal static bool inFrame;
        internal static bool inEndOfFramePhase;
        static bool quitMessagesSent;

        // Other parts of the stand-in clear their own static state here.
        internal static event Action Resetting;

        // Fixed time step of one frame, in seconds.
        public static float DeltaTime { get; set; } = DefaultDeltaTime;

        // Set by Application.Quit.
        public static bool QuitRequested { get; set; }

        public static IEnumerable<GameObject> RootObjects
        {
            get { return roots.FindAll(go => !go.isDestroyed).ToArray(); }
        }

        // "Root/Child/Grandchild": the first root with that name, inactive objects included; null if none.
        // A name ending in [N] is the N-th object of that name among its siblings (from 1), e.g. "Button(Clone)[3]".
        public static GameObject FindByPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            IEnumerable<Transform> candidates = roots.FindAll(go => !go.isDestroyed).ConvertAll(go => go.transformRef);
            Transform found = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                string name = part;
                int nth = 1;
                int open = part.LastIndexOf('[');
                if (part.EndsWith("]") && open > 0 && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out nth))
                {
                    name = part.Substring(0, open);
                }
                found = null;
                foreach (Transform t in candidates)
                {
                    if (t.gameObjectRef.name == name && --nth == 0) { found = t; break; }
                }
                if (found == null) return null;
                candidates = found.children;
            }
            return found.gameObjectRef;
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++) RunFrame();
        }

        // One frame: scene loads, Start, Update, coroutines, animations, LateUpdate, OnGUI, end-of-frame coroutines, destroys.
        public static void RunFrame()
        {
            inFrame = true;
            try
            {
                SceneManager.ProcessOperations();
                CallStarts();
                SendMouseEvents();
                CallEach("Update");
                Coroutines.RunPhase(false);
                Animation.Advance(DeltaTime);
                CallEach("LateUpdate");
                CallEach("OnGUI");
                inEndOfFramePhase = true;
                Coroutines.RunPhase(true);
                inEndOfFramePhase = false;
                ProcessDestroys();
                if (QuitRequested && !quitMessagesSent)
                {
                    quitMessagesSent = true;
                    foreach (MonoBehaviour mb in behaviours.ToArray())
                        if (!mb.isDestroyed && mb.awoken && mb.gameObjectRef.activeInHierarchy) Messages.Call(mb, "OnApplicationQuit");
                }
            }
            finally
            {
                inEndOfFramePhase = false;
                inFrame = false;
                frameIndex++;
                // Both clocks move by the same fixed step however long the frame took. In Unity,
                // realtimeSinceStartup follows the wall clock.
                Time.timeValue += DeltaTime;
                Time.realtimeValue += DeltaTime;
            }
            Input.EndFrame();
        }

        static GameObject mouseOver, mousePressed;

        // Unity's mouse messages to the object whose collider is under the pointer: OnMouseEnter/OnMouseExit when
        // it changes, OnMouseDown when the left button goes down on it, OnMouseUp to that object when it goes up.
        static void SendMouseEvents()
        {
            // OnMouseOver, OnMouseDrag and OnMouseUpAsButton are never sent here, though Unity
            // sends them too. Only the left button is followed, and only the collider that
            // Physics.PointerCollider reports counts.
            Collider hit = Physics.PointerCollider;
            GameObject now = hit == null ? null : hit.gameObject;
            if (now != mouseOver)
            {
                if (mouseOver != null) mouseOver.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
                if (now != null) now.SendMessage("OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
                mouseOver = now;
            }
            if (now != null && Input.GetMouseButtonDown(0))
            {
                mousePressed = now;
                now.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            }
            if (mousePressed != null && Input.GetMouseButtonUp(0))
            {
                mousePressed.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                mousePressed = null;
            }
        }

        // Destroys every object and clears the state the stand-in keeps; time starts again at 0.
        public static void Reset()
        {
            mouseOver = mousePressed = null;
            inFrame = false;
            inEndOfFramePhase = false;
            // OnDestroy code may make new objects (singletons): those go too.
            for (int pass = 0; pass < 5 && roots.Count > 0; pass++)
                foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            Coroutines.Clear();
            SceneManager.ResetState();
            frameIndex = 0;
            Time.timeValue = 0;
            Time.realtimeValue = 0;
            DeltaTime = DefaultDeltaTime;
            QuitRequested = false;
            quitMessagesSent = false;
            Debug.ResetLogger();
            Resetting?.Invoke();
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.isDestroyed && mb.running && mb.enabledValue && mb.gameObjectRef.activeInHierarchy;
        }

        static void CallStarts()
        {
            // Behaviours made by a Start also get theirs before the first Update.
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !Runs(mb)) continue;
                    mb.started = true;
                    any = true;
                    if (Messages.Call(mb, "Start") is System.Collections.IEnumerator routine && !mb.isDestroyed && mb.gameObjectRef.activeInHierarchy)
                        Coroutines.Start(mb, routine);
                }
                if (!any) break;
            }
        }

        static void CallEach(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) Messages.Call(mb, message);
        }

        // ---- registry ----

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go)) roots.Add(go);
        }

        internal static void RegisterBehaviours(GameObject root)
        {
            foreach (GameObject go in root.Walk(true))
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        // Every live object, roots in scene order, each followed by its descendants.
        internal static List<GameObject> AllLiveObjects()
        {
            var result = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
                if (!root.isDestroyed) result.AddRange(root.Walk(true));
            return result;
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeValue + delay));
        }

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 100 && pendingDestroys.Count > 0; pass++)
            {
                var due = new List<Object>();
                var later = new List<KeyValuePair<Object, double>>();
                foreach (KeyValuePair<Object, double> p in pendingDestroys)
                {
                    if (p.Value <= Time.timeValue + 1e-9) due.Add(p.Key);
                    else later.Add(p);
                }
                if (due.Count == 0) break;
                pendingDestroys.Clear();
                pendingDestroys.AddRange(later);
                foreach (Object obj in due) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else
            {
                if (obj is ScriptableObject)
                {
                    Messages.Call(obj, "OnDisable");
                    Messages.Call(obj, "OnDestroy");
                }
                obj.isDestroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.beingDestroyed) return;
            if (go.isTemplate)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            var tree = new List<GameObject>(go.Walk(true));
            foreach (GameObject g in tree) g.beingDestroyed = true;

            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb) Lifecycle.Deactivate(mb, true);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.isDestroyed) Messages.Call(mb, "OnDestroy");

            Transform t = go.transformRef;
            if (t.parentRef != null) t.parentRef.children.Remove(t);
            else roots.Remove(go);

            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components) c.isDestroyed = true;
                g.isDestroyed = true;
            }
            behaviours.RemoveAll(b => b.isDestroyed);
        }

        static void DestroyComponent(Component c)
        {
            GameObject go = c.gameObjectRef;
            if (c is MonoBehaviour mb)
            {
                Lifecycle.Deactivate(mb, true);
                if (mb.awoken) Messages.Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            if (go != null) go.components.Remove(c);
            c.isDestroyed = true;
        }
    }
}
