/*
 * Depth-first search for a descendant Transform by name, plus a generic form that returns a
 * component of that descendant.
 */
using System;
using UnityEngine;
using Object = System.Object;

namespace SELBETO
{
    public static class TransformExtension
    {
        public static Transform FindChildByName(this Transform target, string childName)
        {
            // Transform.Find checks direct children first; only when that fails is each child
            // searched recursively in order, the first match returned, and null when none matches.
            Transform res = target.Find(childName);

            if (res == null)
            {
                foreach (Transform temp in target)
                {
                    res = FindChildByName(temp, childName);
                    if (res != null)
                    {
                        return res;
                    }
                }
            }

            return res;
        }

        public static T FindChildByName<T>(this Transform target, string _name) where T : Component
        {
            Transform tf = target.FindChildByName(_name);
            if (tf != null)
            {
                // GetComponent gives null when the found Transform lacks a T.
                return tf.GetComponent<T>();
            }

            return null;
        }
    }
}
