using System;
using System.Collections.ObjectModel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A collection of objects known by a name (validate actions of a validator); items are also
    /// found by their name.
    /// </summary>
    /// <typeparam name="T">The kind of the items.</typeparam>
    public class NamedObjectCollection<T> : Collection<T> where T : class, INamedObject
    {
        /// <summary>
        /// Gets the first item of a name (names compared exactly), or null when none has it.
        /// </summary>
        public T this[string name]
        {
            get
            {
                int index = IndexOf(name);
                return index < 0 ? null : this[index];
            }
        }

        /// <summary>The index of the first item of a name, or -1.</summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                T item = this[i];
                if (item != null && string.Equals(item.Name, name, StringComparison.Ordinal))
                    return i;
            }
            return -1;
        }

        /// <summary>True when an item has the name.</summary>
        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }
    }
}
