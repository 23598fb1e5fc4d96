// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): working replacement (owner object, lookups, enabled).
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }
        /// <summary>
        /// transform gives null here for a component that has no GameObject, while a Unity
        /// component always has a GameObject and a Transform.
        /// </summary>
        public Transform transform { get { return gameObjectRef == null ? null : gameObjectRef.transformRef; } }

        internal override string GetObjectName() { return gameObjectRef == null ? base.GetObjectName() : gameObjectRef.name; }
        internal override void SetObjectName(string value)
        {
            if (gameObjectRef == null) base.SetObjectName(value);
            else gameObjectRef.name = value;
        }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(false); }

        // Makes a component of the given type that already knows its GameObject while its constructor runs.
        internal static Component Create(Type type, GameObject owner)
        {
            try
            {
                var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
                c.gameObjectRef = owner;
                ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor == null)
                {
                    Debug.LogError("Component " + type.Name + " has no parameterless constructor");
                    return null;
                }
                ctor.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
                c.gameObjectRef = owner;
                return c;
            }
            catch (Exception e)
            {
                Debug.LogCaught(e);
                return null;
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb) Lifecycle.EnabledChanged(mb);
            }
        }
    }
}
