using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 简单栈：后进先出，另可移除栈中任意一项
    /// </summary>
    public class SimpleStack<T>
    {
        /// <summary>
        /// The top of the stack is the last entry.
        /// </summary>
        private List<T> mList = new List<T>();

        public int Count
        {
            get { return mList.Count; }
        }

        public void Push(T _item)
        {
            mList.Add(_item);
        }

        /// <summary>
        /// Removes and returns the top item. Throws on an empty stack, as Stack does.
        /// </summary>
        public T Pop()
        {
            T item = Peek();
            mList.RemoveAt(mList.Count - 1);
            return item;
        }

        public T Peek()
        {
            if (mList.Count == 0)
            {
                throw new System.InvalidOperationException("Stack empty.");
            }
            return mList[mList.Count - 1];
        }

        /// <summary>
        /// Removes the item nearest to the top that equals _item.
        /// </summary>
        public bool Remove(T _item)
        {
            int index = mList.LastIndexOf(_item);
            if (index < 0)
            {
                return false;
            }
            mList.RemoveAt(index);
            return true;
        }

        public void Clear()
        {
            mList.Clear();
        }

        /// <summary>
        /// Top first, as Stack.ToArray.
        /// </summary>
        public T[] ToArray()
        {
            T[] array = new T[mList.Count];
            for (int i = 0; i < mList.Count; i++)
            {
                array[i] = mList[mList.Count - 1 - i];
            }
            return array;
        }
    }
}
