// Stand-in for UnityEngine.Object (Unity engine): working replacement (identity, destroyed objects equal null, Destroy, Instantiate, find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceId;

        int instanceId;
        string objectName;
        internal bool isDestroyed;

        public Object()
        {
            instanceId = ++lastInstanceId;
        }

        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName() { return objectName; }
        internal virtual void SetObjectName(string value) { objectName = value; }

        public int GetInstanceID() { return instanceId; }

        public override int GetHashCode() { return instanceId; }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return Same(this, (Object)other);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // A destroyed object counts as null, as in Unity.
        static bool IsNullOrDestroyed(Object o)
        {
            return ReferenceEquals(o, null) || o.isDestroyed;
        }

        static bool Same(Object a, Object b)
        {
            bool aNull = IsNullOrDestroyed(a);
            bool bNull = IsNullOrDestroyed(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) { return Same(x, y); }
        public static bool operator !=(Object x, Object y) { return !Same(x, y); }
        public static implicit operator bool(Object exists) { return !IsNullOrDestroyed(exists); }

        // ---- destroy ----

        public static void Destroy(Object obj) { Host.ScheduleDestroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component c) go = c.gameObject;
            if (IsNullOrDestroyed(go)) return;
            if (go.transformRef.parentRef != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keepOnLoad = true;
        }

        // ---- find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in FindLive<T>()) return found;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(FindLive<T>()).ToArray();
        }

        // Active live objects (and their components) in hierarchy order.
        static IEnumerable<T> FindLive<T>() where T : Object
        {
            // Results come in hierarchy order here, while Unity promises no order for
            // FindObjectsOfType.
            foreach (GameObject go in Host.AllLiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T asT) { yield return asT; continue; }
                foreach (Component c in go.components.ToArray())
                    if (c is T ct && !c.isDestroyed) yield return ct;
            }
        }

        // ---- instantiate ----

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, false, default, default); }

        // Used by the cloner for objects that are not GameObjects or Components (Material, ScriptableObject...).
        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++lastInstanceId;
            copy.isDestroyed = false;
            return copy;
        }
    }

    // Copies objects for Instantiate: a GameObject tree with its components, or a single asset object.
    // Component fields are copied the way Unity serializes them (public and [SerializeField] fields of the
    // project's classes; every field of the stand-ins' own classes), references to objects inside the copied
    // tree are pointed at their copies, lists and arrays are copied, UnityEvents start empty.
    internal static class Cloner
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly StubAssembly = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject sourceGo = original as GameObject;
            if (ReferenceEquals(sourceGo, null) && original is Component comp) sourceGo = comp.gameObject;
            if (ReferenceEquals(sourceGo, null))
                return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = BuildTree(sourceGo, map);
            root.name = sourceGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            }

            Transform src = sourceGo.transformRef;
            Transform rt = root.transformRef;
            if (parent == null)
            {
                // A root copy keeps the original's place in the world.
                if (src.parentRef != null && !(rt is RectTransform))
                {
                    rt.SetLocalPosition(src.position);
                    rt.localRotationValue = src.rotation;
                }
                Host.AddRoot(root);
            }
            else
            {
                Vector3 wp = src.position;
                Quaternion wr = src.rotation;
                Vector3 ws = src.LossyScale();
                rt.parentRef = parent;
                parent.children.Add(rt);
                if (worldStays) rt.SetWorldPose(wp, wr, ws);
            }
            if (hasPose)
            {
                rt.rotation = rotation;
                rt.position = position;
            }

            Host.RegisterBehaviours(root);
            if (root.activeInHierarchy) Lifecycle.BecameActive(root);

            if (original is GameObject) return root;
            return map.TryGetValue(original, out Object cloneComp) ? cloneComp : null;
        }

        static GameObject BuildTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false, false);
            go.activeSelfValue = src.activeSelfValue;
            go.layer = src.layer;
            go.tag = src.tag;
            go.IsPlaceholder = src.IsPlaceholder;
            map[src] = go;

            if (src.transformRef is RectTransform) go.ReplaceTransform(new RectTransform());
            go.transformRef.CopyLocalFrom(src.transformRef);
            map[src.transformRef] = go.transformRef;

            foreach (Component c in src.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                Component copy = Component.Create(c.GetType(), go);
                if (copy == null) continue;
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                go.components.Add(copy);
                map[c] = copy;
            }

            foreach (Transform child in src.transformRef.children)
            {
                GameObject childCopy = BuildTree(child.gameObject, map);
                childCopy.transformRef.parentRef = go.transformRef;
                go.transformRef.children.Add(childCopy.transformRef);
            }
            return go;
        }

        static Object CloneAsset(Object original)
        {
            // Unity's Instantiate of an asset copies only its serialized fields and leaves the
            // rest at their constructor values. This memberwise copy carries every field over,
            // including private non-serialized ones.
            Object copy = original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { { original, copy } };
            for (Type t = copy.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (f.IsLiteral) continue;
                    object v = f.GetValue(copy);
                    if (v == null || v is Object || v is string || v.GetType().IsValueType) continue;
                    if (TryCopyValue(v, true, map, 0, out object c)) f.SetValue(copy, c);
                }
            }
            return copy;
        }

        static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && !IsCoreType(t) && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == StubAssembly;
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!stub && !IsSerializedField(f)) continue;
                    if (TryCopyValue(f.GetValue(src), stub, map, 0, out object copy)) f.SetValue(dst, copy);
                }
            }
        }

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsInitOnly) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
            return false;
        }

        // Returns false when the field should keep the value the new object's constructor gave it.
        static bool TryCopyValue(object v, bool stub, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = v;
            // Unity's serializer keeps no null for list, array or [Serializable] class fields, so
            // its copies get empty or default instances there. This stub leaves such a field null.
            if (v == null) return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out Object mapped)) copy = mapped;
                return true;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return true;
            if (IsUnityEvent(t))
            {
                // Unity copies a UnityEvent's persistent listeners set up in the Inspector, but
                // here the copy starts with none.
                try { copy = Activator.CreateInstance(t, true); return true; }
                catch (Exception) { return false; }
            }
            if (depth > 8) return stub;

            if (v is Array array)
            {
                Array newArray = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item = array.GetValue(i);
                    newArray.SetValue(TryCopyValue(item, stub, map, depth + 1, out object itemCopy) ? itemCopy : item, i);
                }
                copy = newArray;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                    list.Add(TryCopyValue(item, stub, map, depth + 1, out object itemCopy) ? itemCopy : item);
                copy = list;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                if (!stub) return false;
                IDictionary dict = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v)
                    dict[e.Key] = TryCopyValue(e.Value, stub, map, depth + 1, out object valueCopy) ? valueCopy : e.Value;
                copy = dict;
                return true;
            }
            if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate)
                && (t.Namespace == null || !t.Namespace.StartsWith("System")))
            {
                object obj;
                try { obj = Activator.CreateInstance(t, true); }
                catch (Exception) { obj = RuntimeHelpers.GetUninitializedObject(t); }
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    bool btStub = bt.Assembly == StubAssembly;
                    foreach (FieldInfo f in bt.GetFields(FieldFlags))
                    {
                        if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!btStub && !IsSerializedField(f)) continue;
                        if (TryCopyValue(f.GetValue(v), btStub, map, depth + 1, out object fieldCopy)) f.SetValue(obj, fieldCopy);
                    }
                }
                copy = obj;
                return true;
            }
            // Anything else (dictionaries, delegates, runtime helpers) is not serialized by Unity: the project's
            // copy keeps its constructor value; the stand-ins' own state is shared.
            return stub;
        }
    }
}
