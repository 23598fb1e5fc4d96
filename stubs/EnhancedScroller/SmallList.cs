// Stand-in for EnhancedUI.SmallList<T> (list helper of the scroller plugin): working replacement.
namespace EnhancedUI
{
    /// <summary>A growable array with a public Count field.</summary>
    public class SmallList<T>
    {
        /// <summary>The items; only the first Count are in use.</summary>
        public T[] data = new T[4];

        /// <summary>Number of items.</summary>
        public int Count = 0;

        public T this[int i]
        {
            get
            {
                if (i < 0 || i >= Count) throw new System.ArgumentOutOfRangeException(nameof(i));
                return data[i];
            }
            set
            {
                if (i < 0 || i >= Count) throw new System.ArgumentOutOfRangeException(nameof(i));
                data[i] = value;
            }
        }

        public void Add(T item)
        {
            if (Count == data.Length) System.Array.Resize(ref data, data.Length * 2);
            data[Count++] = item;
        }

        public void Clear()
        {
            System.Array.Clear(data, 0, Count);
            Count = 0;
        }
    }
}
