/*
 * Wraps a private List<T> and passes each call straight to it, so List's rules hold: an index
 * outside 0..Count-1 (0..Count for Insert) throws ArgumentOutOfRangeException, and Remove and
 * Contains use default equality.
 */
using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 简单列表（按下标访问的 List 封装）
    /// </summary>
    public class SimpleList<T>
    {
        private List<T> mList = new List<T>();

        public int Count
        {
            get { return mList.Count; }
        }

        public T this[int _index]
        {
            get { return mList[_index]; }
            set { mList[_index] = value; }
        }

        public void Add(T _item)
        {
            mList.Add(_item);
        }

        public bool Remove(T _item)
        {
            // Removes only the first equal entry and returns false when there is none.
            return mList.Remove(_item);
        }

        public void RemoveAt(int _index)
        {
            mList.RemoveAt(_index);
        }

        public void Insert(int _index, T _item)
        {
            mList.Insert(_index, _item);
        }

        public bool Contains(T _item)
        {
            return mList.Contains(_item);
        }

        public void Clear()
        {
            mList.Clear();
        }

        /// <summary>
        /// A copy, so changing it does not change this list.
        /// </summary>
        public List<T> ToList()
        {
            // Shallow copy: reference-type items are shared with this list.
            return new List<T>(mList);
        }
    }
}
