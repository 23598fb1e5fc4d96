using System.Collections;
using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 可观察字典：增删改时触发 OnAdd / OnRemove / OnUpdate，整体替换 Value 时触发 OnValueChanged
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : BindableProperty<Dictionary<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>
    {
        public delegate void AddHandler(TKey _key, TValue _value);
        public delegate void RemoveHandler(TKey _key);
        public delegate void UpdateHandler(TKey _key, TValue _value);

        public AddHandler OnAdd;
        public RemoveHandler OnRemove;
        public UpdateHandler OnUpdate;

        public ObservableDictionary()
        {
            Value = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// A null Value (assigned by a caller) counts as empty.
        /// </summary>
        private Dictionary<TKey, TValue> Items
        {
            get
            {
                if (Value == null)
                {
                    Value = new Dictionary<TKey, TValue>();
                }
                return Value;
            }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// Setting an existing key replaces its value and fires OnUpdate; a new key is added and
        /// fires OnAdd.
        /// </summary>
        public TValue this[TKey _key]
        {
            get
            {
                return Items[_key];
            }
            set
            {
                if (Items.ContainsKey(_key))
                {
                    Items[_key] = value;
                    if (OnUpdate != null)
                    {
                        OnUpdate(_key, value);
                    }
                }
                else
                {
                    Add(_key, value);
                }
            }
        }

        /// <summary>
        /// As Dictionary.Add, so a key already present throws.
        /// </summary>
        public void Add(TKey _key, TValue _value)
        {
            Items.Add(_key, _value);
            if (OnAdd != null)
            {
                OnAdd(_key, _value);
            }
        }

        /// <summary>
        /// Fires OnRemove only when the key was present.
        /// </summary>
        public bool Remove(TKey _key)
        {
            if (!Items.Remove(_key))
            {
                return false;
            }
            if (OnRemove != null)
            {
                OnRemove(_key);
            }
            return true;
        }

        /// <summary>
        /// Empties the dictionary first, then fires OnRemove once per former key.
        /// </summary>
        public void Clear()
        {
            List<TKey> keys = new List<TKey>(Items.Keys);
            Items.Clear();
            if (OnRemove != null)
            {
                for (int i = 0; i < keys.Count; i++)
                {
                    OnRemove(keys[i]);
                }
            }
        }

        public bool Contains(TKey _key)
        {
            return Items.ContainsKey(_key);
        }

        public bool ContainsKey(TKey _key)
        {
            return Items.ContainsKey(_key);
        }

        public bool TryGetValue(TKey _key, out TValue _value)
        {
            return Items.TryGetValue(_key, out _value);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
