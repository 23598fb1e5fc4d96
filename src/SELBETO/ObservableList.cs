using System.Collections;
using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 可观察列表：增删改时触发 OnAdd / OnRemove / OnRemoveAt / OnUpdate，整体替换 Value 时触发 OnValueChanged
    /// </summary>
    public class ObservableList<T> : BindableProperty<List<T>>, IEnumerable<T>
    {
        public delegate void AddHandler(T _item);
        public delegate void RemoveHandler(T _item);
        public delegate void RemoveAtHandler(int _index);
        public delegate void UpdateHandler(T _oldItem, T _newItem);

        public AddHandler OnAdd;
        public RemoveHandler OnRemove;
        public RemoveAtHandler OnRemoveAt;
        public UpdateHandler OnUpdate;

        public ObservableList()
        {
            Value = new List<T>();
        }

        /// <summary>
        /// A null Value (assigned by a caller) counts as empty.
        /// </summary>
        private List<T> Items
        {
            get
            {
                if (Value == null)
                {
                    Value = new List<T>();
                }
                return Value;
            }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public T this[int _index]
        {
            get { return Items[_index]; }
        }

        public void Add(T _item)
        {
            Items.Add(_item);
            if (OnAdd != null)
            {
                OnAdd(_item);
            }
        }

        /// <summary>
        /// Fires OnRemove only when the item was in the list.
        /// </summary>
        public bool Remove(T _item)
        {
            if (!Items.Remove(_item))
            {
                return false;
            }
            if (OnRemove != null)
            {
                OnRemove(_item);
            }
            return true;
        }

        public void RemoveAt(int _index)
        {
            Items.RemoveAt(_index);
            if (OnRemoveAt != null)
            {
                OnRemoveAt(_index);
            }
        }

        /// <summary>
        /// Empties the list first, then fires OnRemove once per former item, in order.
        /// </summary>
        public void Clear()
        {
            List<T> removed = new List<T>(Items);
            Items.Clear();
            if (OnRemove != null)
            {
                for (int i = 0; i < removed.Count; i++)
                {
                    OnRemove(removed[i]);
                }
            }
        }

        /// <summary>
        /// Replaces the first entry equal to _oldItem by _newItem and fires OnUpdate. Does nothing
        /// when _oldItem is not in the list.
        /// </summary>
        public void Update(T _oldItem, T _newItem)
        {
            int index = Items.IndexOf(_oldItem);
            if (index < 0)
            {
                return;
            }
            Items[index] = _newItem;
            if (OnUpdate != null)
            {
                OnUpdate(_oldItem, _newItem);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
