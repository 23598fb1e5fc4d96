// Stand-in for UnityEngine.GameObject (Unity engine): working replacement (components, activation, find, tags, messages, placeholders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform transformRef;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isTemplate;      // a loaded prefab: kept out of the scene, never runs messages
        internal bool keepOnLoad;      // DontDestroyOnLoad
        internal bool beingDestroyed;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, true) { }

        internal GameObject(string name, bool template, bool register)
        {
            SetObjectName(name);
            isTemplate = template;
            var t = new Transform();
            t.gameObjectRef = this;
            transformRef = t;
            this.components.Add(t);
            if (register && !template) Host.AddRoot(this);
        }

        // Set on objects made for missing art (Resources/AssetBundle prefabs): they grow what code looks up.
        public bool IsPlaceholder { get; set; }

        public Transform transform { get { return transformRef; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any int is stored; Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return tagValue; }
            // Any string is stored, even a tag not defined in the project. Unity rejects a tag
            // that is not in its tag list.
            set { tagValue = value; }
        }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformRef; t != null; t = t.parentRef)
                    if (!t.gameObjectRef.activeSelfValue) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (isTemplate || isDestroyed) return;
            if (!was && now) Lifecycle.BecameActive(this);
            else if (was && !now) Lifecycle.BecameInactive(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType)
                || componentType.IsAbstract || componentType.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type '" + componentType + "' on " + name);
                return null;
            }
            if (typeof(RectTransform).IsAssignableFrom(componentType)) return EnsureRectTransform();
            if (typeof(Transform).IsAssignableFrom(componentType)) return transformRef;

            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && FindComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }

            Component c = Component.Create(componentType, this);
            if (c == null) return null;
            components.Add(c);
            if (!isTemplate && c is MonoBehaviour mb)
            {
                Host.behaviours.Add(mb);
                if (activeInHierarchy) Lifecycle.Activate(mb);
            }
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.isDestroyed) return c;
            return null;
        }

        // Placeholders add a missing stand-in component when code asks for it (GetComponentsInChildren too: on the
        // object itself); never a Camera, which the code looks for to learn whether a prefab holds a viewpoint.
        internal bool CanGrow(Type type)
        {
            return IsPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
                && !typeof(Camera).IsAssignableFrom(type)
                && !type.ContainsGenericParameters && type.Assembly == typeof(GameObject).Assembly;
        }

        internal RectTransform EnsureRectTransform()
        {
            if (transformRef is RectTransform existing) return existing;
            var rt = new RectTransform();
            ReplaceTransform(rt);
            return rt;
        }

        // Swaps the Transform for another one (a RectTransform), keeping parent, children and local values.
        internal void ReplaceTransform(Transform replacement)
        {
            Transform old = transformRef;
            replacement.gameObjectRef = this;
            replacement.parentRef = old.parentRef;
            if (old.parentRef != null)
            {
                int index = old.parentRef.children.IndexOf(old);
                old.parentRef.children[index] = replacement;
            }
            foreach (Transform child in old.children)
            {
                child.parentRef = replacement;
                replacement.children.Add(child);
            }
            old.children.Clear();
            replacement.localRotationValue = old.localRotationValue;
            replacement.localScaleValue = old.localScaleValue;
            transformRef = replacement;
            components[0] = replacement;
            replacement.SetLocalPosition(old.localPositionValue);
            old.isDestroyed = true;
        }

        public T GetComponent<T>()
        {
            Component c = FindComponent(typeof(T));
            if (c == null && CanGrow(typeof(T))) c = AddComponent(typeof(T));
            return c is T found ? found : default(T);
        }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && CanGrow(type)) c = AddComponent(type);
            return c;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in components)
                if (c is T found && !c.isDestroyed) result.Add(found);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in Walk(includeInactive))
            {
                Component c = go.FindComponent(typeof(T));
                if (c is T found) return found;
            }
            if (CanGrow(typeof(T)) && AddComponent(typeof(T)) is T grown) return grown;
            // A project view on a child of the prefab: a placeholder child named after its class carries it.
            if (IsPlaceholder && typeof(MonoBehaviour).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && !typeof(T).ContainsGenericParameters)
                return (T)(object)transformRef.Find(typeof(T).Name).gameObjectRef.AddComponent(typeof(T));
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            foreach (GameObject go in Walk(includeInactive))
                foreach (Component c in go.components)
                    if (c is T found && !c.isDestroyed) result.Add(found);
            if (result.Count == 0 && CanGrow(typeof(T)) && AddComponent(typeof(T)) is T grown) result.Add(grown);
            return result.ToArray();
        }

        // This object and its descendants, depth first; inactive ones (and what is below them) only when asked.
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            var stack = new Stack<Transform>();
            stack.Push(transformRef);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (!includeInactive && !t.gameObjectRef.activeSelfValue) continue;
                yield return t.gameObjectRef;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        // ---- messages ----

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = Messages.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                foreach (GameObject root in Host.roots)
                {
                    if (!root.activeSelfValue) continue;
                    int slash = path.IndexOf('/');
                    if (root.name != path.Substring(0, slash)) continue;
                    Transform t = root.transformRef.FindPath(path.Substring(slash + 1), false);
                    if (t != null && t.gameObjectRef.activeInHierarchy) return t.gameObjectRef;
                }
                return null;
            }
            foreach (GameObject go in Host.AllLiveObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag just finds nothing here, giving null, or an empty array below.
            // Unity throws for a tag that is not defined.
            foreach (GameObject go in Host.AllLiveObjects())
                if (go.tagValue == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var result = new List<GameObject>();
            foreach (GameObject go in Host.AllLiveObjects())
                if (go.tagValue == tag && go.activeInHierarchy) result.Add(go);
            return result.ToArray();
        }
    }
}
