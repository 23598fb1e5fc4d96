using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SELBETO
{
    /// <summary>
    /// 创建 Mono 单例物体（MonoSingleton 与 MonoSingletonProperty 共用）
    /// </summary>
    internal static class MonoSingletonCreator
    {
        /// <summary>
        /// Root objects made here for singleton paths, by name, so that several singletons share
        /// one "[控制器]" root.
        /// </summary>
        private static Dictionary<string, GameObject> dicRoot = new Dictionary<string, GameObject>();

        /// <summary>
        /// Returns the T already in the scene, or makes its object: under the path of its
        /// MonoSingletonPath attribute, else a root object named after the type. The root is kept
        /// across scene loads.
        /// </summary>
        public static T CreateMonoSingleton<T>() where T : MonoBehaviour
        {
            T instance = Object.FindObjectOfType<T>();
            if (instance != null)
            {
                return instance;
            }

            GameObject obj;
            MonoSingletonPath pathAttr = Attribute.GetCustomAttribute(typeof(T), typeof(MonoSingletonPath), true) as MonoSingletonPath;
            if (pathAttr != null && !string.IsNullOrEmpty(pathAttr.PathInHierarchy))
            {
                obj = FindOrCreatePath(pathAttr.PathInHierarchy);
            }
            else
            {
                obj = new GameObject(typeof(T).Name);
                Object.DontDestroyOnLoad(obj);
            }

            instance = obj.GetComponent<T>();
            if (instance == null)
            {
                instance = obj.AddComponent<T>();
            }
            return instance;
        }

        /// <summary>
        /// Finds or creates every object of the path and returns the last one.
        /// </summary>
        private static GameObject FindOrCreatePath(string _path)
        {
            string[] names = _path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            GameObject root;
            if (!dicRoot.TryGetValue(names[0], out root) || root == null)
            {
                root = GameObject.Find(names[0]);
                if (root == null || root.transform.parent != null)
                {
                    root = new GameObject(names[0]);
                }
                Object.DontDestroyOnLoad(root);
                dicRoot[names[0]] = root;
            }

            GameObject current = root;
            for (int i = 1; i < names.Length; i++)
            {
                Transform child = current.transform.Find(names[i]);
                if (child == null)
                {
                    GameObject go = new GameObject(names[i]);
                    go.transform.SetParent(current.transform, false);
                    child = go.transform;
                }
                current = child.gameObject;
            }
            return current;
        }
    }
}
