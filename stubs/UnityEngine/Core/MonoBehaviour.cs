// Stand-in for UnityEngine.MonoBehaviour and UnityEngine.ScriptableObject (Unity engine): working lifecycle messages found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;     // Awake has been called
        internal bool running;    // OnEnable has been called and OnDisable not since
        internal bool started;    // Start has been called

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            GameObject go = gameObjectRef;
            if (go != null && (go.isTemplate || !go.activeInHierarchy))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(routine); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
    }

    // Finds message methods (Awake, Update, ...) by name, private ones included, in the class and its bases.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            cache[key] = found;
            return found;
        }

        // Calls a parameterless message; exceptions are logged as Unity does. Returns what the method returned.
        internal static object Call(object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogCaught(e);
                return null;
            }
        }

        // SendMessage: calls the method on every MonoBehaviour of the object. True when one had it.
        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.isDestroyed) continue;
                MethodInfo m = Find(c.GetType(), name, 1);
                object[] args = new object[] { value };
                if (m != null && !ParameterAccepts(m.GetParameters()[0].ParameterType, value)) m = null;
                if (m == null)
                {
                    m = Find(c.GetType(), name, 0);
                    args = null;
                }
                if (m == null) continue;
                received = true;
                try
                {
                    m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
                }
                catch (Exception e)
                {
                    Debug.LogCaught(e);
                }
            }
            return received;
        }

        static bool ParameterAccepts(Type parameterType, object value)
        {
            if (value == null) return !parameterType.IsValueType;
            return parameterType.IsInstanceOfType(value);
        }
    }

    // Awake / OnEnable / OnDisable bookkeeping as objects and behaviours are activated and deactivated.
    internal static class Lifecycle
    {
        // The behaviour's object is active in the hierarchy: Awake once, then OnEnable when enabled.
        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.isDestroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.enabledValue && !mb.running && !mb.isDestroyed && mb.gameObjectRef.activeInHierarchy)
            {
                mb.running = true;
                Messages.Call(mb, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
        {
            if (stopCoroutines) Coroutines.StopAll(mb);
            if (mb.running)
            {
                mb.running = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            GameObject go = mb.gameObjectRef;
            if (go == null || go.isTemplate || mb.isDestroyed || !mb.awoken || !go.activeInHierarchy) return;
            if (mb.enabledValue && !mb.running)
            {
                mb.running = true;
                Messages.Call(mb, "OnEnable");
            }
            else if (!mb.enabledValue && mb.running)
            {
                mb.running = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        internal static void BecameActive(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && go.activeInHierarchy) Activate(mb);
            foreach (Transform child in go.transformRef.children.ToArray())
                if (child.gameObjectRef.activeSelfValue && child.gameObjectRef.activeInHierarchy) BecameActive(child.gameObjectRef);
        }

        internal static void BecameInactive(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Deactivate(mb, true);
            foreach (Transform child in go.transformRef.children.ToArray())
                if (child.gameObjectRef.activeSelfValue) BecameInactive(child.gameObjectRef);
        }
    }
}
