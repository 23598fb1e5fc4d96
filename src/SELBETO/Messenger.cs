/*
 * Keeps listeners in one dictionary keyed by "channel/eventType", each key holding its delegates
 * in the order they were added. Every AddListener overload funnels into Add, every RemoveListener
 * into Remove, and each channel-less overload uses the default channel. Broadcast walks a copy of
 * the key's list and invokes only the delegates whose type matches the argument count and types of
 * that call. Any other delegate is logged through Mismatch and skipped rather than thrown. Clear
 * and Dispose drop every key at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 消息通知模块：按消息名（可带频道）登记回调，广播时按登记顺序调用
    /// </summary>
    public class Messenger : IMessenger
    {
        /// <summary>
        /// Messages sent without a channel go to this one.
        /// </summary>
        private const string DEFAULT_CHANEL = "";

        /// <summary>
        /// Listeners per "chanel/eventType" key, in the order they were added.
        /// </summary>
        private readonly Dictionary<string, List<Delegate>> dicListeners = new Dictionary<string, List<Delegate>>();

        #region Add
        /// <summary>
        /// Channel-less registration lands under the key "/eventType", e.g. AddListener("Open", h)
        /// stores h under "/Open". Adding the same handler twice stores it twice, so it runs twice
        /// per broadcast.
        /// </summary>
        public void AddListener(string eventType, Callback handler)
        {
            Add(DEFAULT_CHANEL, eventType, handler);
        }

        public void AddListener<T>(string eventType, Callback<T> handler)
        {
            Add(DEFAULT_CHANEL, eventType, handler);
        }

        public void AddListener<T, U>(string eventType, Callback<T, U> handler)
        {
            Add(DEFAULT_CHANEL, eventType, handler);
        }

        public void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler)
        {
            Add(DEFAULT_CHANEL, eventType, handler);
        }

        /// <summary>
        /// A null chanel maps to the default channel in GetKey, so AddListener(null, "Open", h) and
        /// AddListener("Open", h) share the key "/Open".
        /// </summary>
        public void AddListener(string chanel, string eventType, Callback handler)
        {
            Add(chanel, eventType, handler);
        }

        public void AddListener<T>(string chanel, string eventType, Callback<T> handler)
        {
            Add(chanel, eventType, handler);
        }

        public void AddListener<T, U>(string chanel, string eventType, Callback<T, U> handler)
        {
            Add(chanel, eventType, handler);
        }

        public void AddListener<T, U, V>(string chanel, string eventType, Callback<T, U, V> handler)
        {
            Add(chanel, eventType, handler);
        }
        #endregion

        #region Broadcast
        public void Broadcast(string eventType)
        {
            Broadcast(DEFAULT_CHANEL, eventType);
        }

        public void Broadcast<T>(string eventType, T arg1)
        {
            Broadcast<T>(DEFAULT_CHANEL, eventType, arg1);
        }

        public void Broadcast<T, U>(string eventType, T arg1, U arg2)
        {
            Broadcast<T, U>(DEFAULT_CHANEL, eventType, arg1, arg2);
        }

        public void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
        {
            Broadcast<T, U, V>(DEFAULT_CHANEL, eventType, arg1, arg2, arg3);
        }

        /// <summary>
        /// When the key has no listeners, Snapshot returns an empty array and nothing runs. A
        /// Callback&lt;T&gt; registered under the same key is reported as a mismatch and skipped,
        /// and the remaining listeners still run.
        /// </summary>
        public void Broadcast(string chanel, string eventType)
        {
            foreach (Delegate _d in Snapshot(chanel, eventType))
            {
                Callback _callback = _d as Callback;
                if (_callback != null)
                {
                    _callback();
                }
                else
                {
                    Mismatch(chanel, eventType, _d);
                }
            }
        }

        /// <summary>
        /// T is inferred at the call site, so Broadcast("Open", 5) looks for Callback&lt;int&gt;. A
        /// listener added as Callback&lt;long&gt; is therefore a mismatch and is logged.
        /// </summary>
        public void Broadcast<T>(string chanel, string eventType, T arg1)
        {
            foreach (Delegate _d in Snapshot(chanel, eventType))
            {
                Callback<T> _callback = _d as Callback<T>;
                if (_callback != null)
                {
                    _callback(arg1);
                }
                else
                {
                    Mismatch(chanel, eventType, _d);
                }
            }
        }

        /// <summary>
        /// Listeners run in the order they were added; an exception from one propagates and the
        /// later ones are not called.
        /// </summary>
        public void Broadcast<T, U>(string chanel, string eventType, T arg1, U arg2)
        {
            foreach (Delegate _d in Snapshot(chanel, eventType))
            {
                Callback<T, U> _callback = _d as Callback<T, U>;
                if (_callback != null)
                {
                    _callback(arg1, arg2);
                }
                else
                {
                    Mismatch(chanel, eventType, _d);
                }
            }
        }

        public void Broadcast<T, U, V>(string chanel, string eventType, T arg1, U arg2, V arg3)
        {
            foreach (Delegate _d in Snapshot(chanel, eventType))
            {
                Callback<T, U, V> _callback = _d as Callback<T, U, V>;
                if (_callback != null)
                {
                    _callback(arg1, arg2, arg3);
                }
                else
                {
                    Mismatch(chanel, eventType, _d);
                }
            }
        }
        #endregion

        #region Remove
        /// <summary>
        /// The handler must have been added on the same channel; a default-channel removal never
        /// touches a named channel.
        /// </summary>
        public void RemoveListener(string eventType, Callback handler)
        {
            Remove(DEFAULT_CHANEL, eventType, handler);
        }

        public void RemoveListener<T>(string eventType, Callback<T> handler)
        {
            Remove(DEFAULT_CHANEL, eventType, handler);
        }

        public void RemoveListener<T, U>(string eventType, Callback<T, U> handler)
        {
            Remove(DEFAULT_CHANEL, eventType, handler);
        }

        public void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler)
        {
            Remove(DEFAULT_CHANEL, eventType, handler);
        }

        public void RemoveListener(string chanel, string eventType, Callback handler)
        {
            Remove(chanel, eventType, handler);
        }

        public void RemoveListener<T>(string chanel, string eventType, Callback<T> handler)
        {
            Remove(chanel, eventType, handler);
        }

        public void RemoveListener<T, U>(string chanel, string eventType, Callback<T, U> handler)
        {
            Remove(chanel, eventType, handler);
        }

        public void RemoveListener<T, U, V>(string chanel, string eventType, Callback<T, U, V> handler)
        {
            Remove(chanel, eventType, handler);
        }
        #endregion

        /// <summary>
        /// Remove drops keys whose lists become empty, so every printed count is at least 1.
        /// </summary>
        public void PrintEvents()
        {
            Debug.Log("Messenger 消息列表：");
            foreach (KeyValuePair<string, List<Delegate>> _item in dicListeners)
            {
                Debug.Log("  " + _item.Key + " : " + _item.Value.Count);
            }
        }

        public void Clear()
        {
            dicListeners.Clear();
        }

        /// <summary>
        /// Dispose only clears, so the messenger stays usable afterwards.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }

        /// <summary>
        /// For example, channel "ui" and event "Open" give "ui/Open", and a null channel gives
        /// "/Open".
        /// </summary>
        private static string GetKey(string chanel, string eventType)
        {
            return (chanel ?? DEFAULT_CHANEL) + "/" + eventType;
        }

        private void Add(string chanel, string eventType, Delegate handler)
        {
            // A null handler is ignored silently, so the lists never hold null.
            if (handler == null)
            {
                return;
            }
            string _key = GetKey(chanel, eventType);
            List<Delegate> _list;
            if (!dicListeners.TryGetValue(_key, out _list))
            {
                _list = new List<Delegate>();
                dicListeners.Add(_key, _list);
            }
            // Duplicates are kept and are not checked for.
            _list.Add(handler);
        }

        /// <summary>
        /// Removes the last registration of that handler, like delegate removal does.
        /// </summary>
        private void Remove(string chanel, string eventType, Delegate handler)
        {
            string _key = GetKey(chanel, eventType);
            List<Delegate> _list;
            if (handler == null || !dicListeners.TryGetValue(_key, out _list))
            {
                return;
            }
            // Delegate equality compares target and method, so a new delegate built from the same
            // method and object matches. With [h, h], index 1 is removed and one h remains.
            int _index = _list.LastIndexOf(handler);
            if (_index >= 0)
            {
                _list.RemoveAt(_index);
            }
            // Removing the emptied key keeps PrintEvents counts meaningful and stops unused keys
            // from piling up.
            if (_list.Count == 0)
            {
                dicListeners.Remove(_key);
            }
        }

        /// <summary>
        /// Broadcast walks a copy, so listeners may add or remove listeners while it runs; the
        /// change takes effect from the next broadcast.
        /// </summary>
        private Delegate[] Snapshot(string chanel, string eventType)
        {
            List<Delegate> _list;
            if (dicListeners.TryGetValue(GetKey(chanel, eventType), out _list))
            {
                // The copy lets listeners add or remove listeners during a broadcast without
                // invalidating the enumeration.
                return _list.ToArray();
            }
            return new Delegate[0];
        }

        private static void Mismatch(string chanel, string eventType, Delegate _d)
        {
            // Logs the full key and the listener's actual delegate type name, e.g. "/Open" with
            // Callback`1.
            Debug.LogError(string.Format("消息参数不匹配：{0} 的监听为 {1}", GetKey(chanel, eventType), _d.GetType().Name));
        }
    }
}
