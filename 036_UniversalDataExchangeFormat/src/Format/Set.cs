/*
 * Keeps distinct items in the order they were first added: the HashSet answers whether an item is
 * already present, and the List holds the insertion order that Count and enumeration follow.
 */
namespace UniversalDataExchangeFormat.Format
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Множество, перечисляемое в порядке добавления; повторное добавление элемента ничего не меняет
    /// </summary>
    public class Set<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly HashSet<T> _index = new HashSet<T>();

        public int Count
        {
            get { return _items.Count; }
        }

        public bool Add(T item)
        {
            // HashSet.Add returns false for a duplicate, so the list stays unchanged and the item
            // keeps its first position; adding a, b, a enumerates a, b.
            if (!_index.Add(item))
            {
                return false;
            }
            _items.Add(item);
            return true;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
