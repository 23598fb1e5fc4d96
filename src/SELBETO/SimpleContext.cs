/*
 * Obsolete static registry shared by the whole program and keyed by string. The generic overloads
 * use typeof(T).ToString(), the full type name such as "SELBETO.SimpleContext". Registering an ID
 * that already exists keeps the first object. Get returns null both for a missing ID and for an
 * object that is not a T.
 */
using System;
using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 全局对象管理仓库
    /// </summary>
    [Obsolete]
    public class SimpleContext
    {
        private static Dictionary<string, object> dicObject = new Dictionary<string, object>();

        public static void Clear()
        {
            // Iterates over a copy of the keys, since assigning entries while enumerating Keys can
            // throw InvalidOperationException.
            foreach (string _key in new List<string>(dicObject.Keys))
            {
                dicObject[_key] = null;
            }
            dicObject.Clear();
        }

        public static void Regist(string _id, object _object)
        {
            if (dicObject.ContainsKey(_id) == false)
            {
                dicObject.Add(_id, _object);
            }
        }

        public static void Regist<T>(T _object)
        {
            // Keyed by the static type argument, so an object registered as an interface is found
            // only through Get of that same interface.
            Regist(typeof(T).ToString(), _object);
        }

        public static T Get<T>(string _id) where T : class
        {
            if (dicObject.ContainsKey(_id))
            {
                return (dicObject[_id]) as T;
            }
            return null;
        }

        public static T Get<T>() where T : class
        {
            return Get<T>(typeof(T).ToString());
        }

        public static void Remove<T>() where T : class
        {
            Remove(typeof(T).ToString());
        }

        public static void Remove(string _id)
        {
            if (dicObject.ContainsKey(_id))
            {
                dicObject[_id] = null;
                dicObject.Remove(_id);
            }
        }
    }
}
