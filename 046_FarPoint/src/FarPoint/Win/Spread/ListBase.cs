/*
 * Wraps a List<T> and raises ListChanged after each change, giving the change kind, the first
 * index and the item count. The public IList<T> members and the explicit non-generic IList members
 * forward to internal virtual core members, which by default act on the private list. Overriding
 * the cores redirects Count, Capacity, Reverse, ToArray, searching and enumeration too. Only the
 * indexer bypasses the cores, and it is virtual itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A list that reports its changes (the value lists of conditional formatting rules). Every
    /// operation goes through an internal virtual core member, so a derived list can keep its items
    /// elsewhere (in a worksheet rule) while it is attached to one.
    /// </summary>
    /// <typeparam name="T">The kind of the items.</typeparam>
    [Serializable]
    public class ListBase<T> : IList<T>, IList
    {
        /// <summary>
        /// The default storage, used only by the base core members; a derived list that overrides
        /// the cores can leave it untouched.
        /// </summary>
        private readonly List<T> items;

        /// <summary>Data of a change of the list: its kind, the first index and the number of items.</summary>
        public class ListChangedEventArgs : System.ComponentModel.ListChangedEventArgs
        {
            /// <summary>
            /// The item count of the change; ClearItems puts the former item count here.
            /// </summary>
            private readonly int count;

            public ListChangedEventArgs(ListChangedType listChangedType, int index, int count)
                : base(listChangedType, index)
            {
                this.count = count;
            }

            /// <summary>Gets the number of items the change covers.</summary>
            public int Count
            {
                get { return count; }
            }
        }

        /// <summary>Handles a change of the list.</summary>
        public delegate void ListChangedEventHandler(object sender, ListChangedEventArgs e);

        /// <summary>Occurs when items are added, removed, changed or the list is reset.</summary>
        [field: NonSerialized]
        public event ListChangedEventHandler ListChanged;

        public ListBase()
        {
            items = new List<T>();
        }

        public ListBase(int capacity)
        {
            items = new List<T>(capacity);
        }

        /// <summary>
        /// The List&lt;T&gt; constructor copies the items, so later changes to the source
        /// collection do not reach this list.
        /// </summary>
        public ListBase(IEnumerable<T> collection)
        {
            items = new List<T>(collection);
        }

        /// <summary>Raises ListChanged.</summary>
        protected virtual void OnListChanged(ListChangedEventArgs e)
        {
            // Reads the delegate once into a local, so a handler removed between the null test and
            // the call cannot cause a null invocation.
            ListChangedEventHandler handler = ListChanged;
            if (handler != null)
                handler(this, e);
        }

        #region Public members

        /// <summary>Gets or sets the item at an index.</summary>
        public virtual T this[int index]
        {
            get { return items[index]; }
            // Writes straight to the private list rather than through a core member, then reports
            // ItemChanged at that index with count 1.
            set
            {
                items[index] = value;
                OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index, 1));
            }
        }

        /// <summary>Gets the number of items.</summary>
        public int Count
        {
            get { return CountCore(); }
        }

        /// <summary>Gets or sets the number of items the list holds without growing.</summary>
        public int Capacity
        {
            get { return GetCapacity(); }
            // SetCapacity ignores a value below the current count instead of throwing; with 5
            // items, setting 3 leaves the capacity as it was.
            set { SetCapacity(value); }
        }

        public void Add(T item)
        {
            AppendItem(item);
        }

        public void AddRange(IEnumerable<T> collection)
        {
            // Inserting at Count appends, so the whole range raises one ItemAdded event whose
            // index is the old count.
            InsertRangeCore(Count, collection);
        }

        public void Insert(int index, T item)
        {
            InsertItem(index, item);
        }

        public void InsertRange(int index, IEnumerable<T> collection)
        {
            InsertRangeCore(index, collection);
        }

        public bool Remove(T item)
        {
            return RemoveItem(item);
        }

        public void RemoveAt(int index)
        {
            RemoveItemAt(index);
        }

        public void Clear()
        {
            ClearItems();
        }

        public int IndexOf(T item)
        {
            return IndexOfItem(item);
        }

        public bool Contains(T item)
        {
            return ContainsItem(item);
        }

        public int BinarySearch(T item)
        {
            // A null comparer means the default comparer for T. The list must already be sorted. A
            // missing item gives the bitwise complement of its insertion point: for 1, 3, 5,
            // searching 4 returns ~2, which is -3.
            return BinarySearchCore(0, Count, item, null);
        }

        public int BinarySearch(T item, IComparer<T> comparer)
        {
            return BinarySearchCore(0, Count, item, comparer);
        }

        public int BinarySearch(int index, int count, T item, IComparer<T> comparer)
        {
            return BinarySearchCore(index, count, item, comparer);
        }

        /// <summary>Reverses the order of the items.</summary>
        public void Reverse()
        {
            // Copies, clears and reinserts through the cores, so it also works on storage a
            // derived list keeps elsewhere. With 3 items it raises Reset (0, 3), then ItemAdded
            // (0, 3).
            T[] array = ToArray();
            Array.Reverse(array);
            ClearItems();
            InsertRangeCore(0, array);
        }

        /// <summary>The items in a new array.</summary>
        public T[] ToArray()
        {
            // Goes through the enumerator core rather than the private list, so an overridden
            // storage is the one copied.
            var array = new List<T>(Count);
            using (IEnumerator<T> e = GetEnumeratorCore())
                while (e.MoveNext())
                    array.Add(e.Current);
            return array.ToArray();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            ToArray().CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return GetEnumeratorCore();
        }

        #endregion

        #region Core members

        internal virtual int CountCore()
        {
            return items.Count;
        }

        internal virtual void AppendItem(T item)
        {
            items.Add(item);
            // The new item is last, so its index is Count - 1 after the add.
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, items.Count - 1, 1));
        }

        internal virtual void InsertItem(int index, T item)
        {
            items.Insert(index, item);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index, 1));
        }

        internal virtual void InsertRangeCore(int index, IEnumerable<T> collection)
        {
            // The collection's size is unknown, so the count is measured before and after. An
            // empty collection raises no event.
            int before = items.Count;
            items.InsertRange(index, collection);
            int added = items.Count - before;
            if (added > 0)
                OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index, added));
        }

        internal virtual bool RemoveItem(T item)
        {
            // Removes only the first equal item. It finds it and removes it through the virtual
            // cores, so overrides of those apply. A missing item gives false and no event.
            int index = IndexOfItem(item);
            if (index < 0)
                return false;
            RemoveItemAt(index);
            return true;
        }

        internal virtual void RemoveItemAt(int index)
        {
            items.RemoveAt(index);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index, 1));
        }

        internal virtual void ClearItems()
        {
            // The count is taken before clearing, so Reset reports how many items were dropped.
            // The event is raised even when the list was already empty, with count 0.
            int count = items.Count;
            items.Clear();
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, 0, count));
        }

        internal virtual int IndexOfItem(T item)
        {
            return items.IndexOf(item);
        }

        internal virtual bool ContainsItem(T item)
        {
            return items.Contains(item);
        }

        internal virtual void SetCapacity(int capacity)
        {
            if (capacity >= items.Count)
                items.Capacity = capacity;
        }

        internal virtual int GetCapacity()
        {
            return items.Capacity;
        }

        internal virtual IEnumerator<T> GetEnumeratorCore()
        {
            // The List<T> enumerator throws InvalidOperationException if the list changes during
            // enumeration.
            return items.GetEnumerator();
        }

        internal virtual int BinarySearchCore(int index, int count, T item, IComparer<T> comparer)
        {
            return items.BinarySearch(index, count, item, comparer);
        }

        #endregion

        #region Interfaces

        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            // A value that is not a T throws InvalidCastException.
            set { this[index] = (T)value; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        int IList.Add(object value)
        {
            Add((T)value);
            // AppendItem placed the item last, so Count - 1 is its index.
            return Count - 1;
        }

        bool IList.Contains(object value)
        {
            // The is test is false for null, so null is never reported as contained here, even for
            // a reference T; IndexOf then gives -1 and Remove does nothing.
            return value is T && Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return value is T ? IndexOf((T)value) : -1;
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        void IList.Remove(object value)
        {
            // A value of another type is ignored rather than rejected.
            if (value is T)
                Remove((T)value);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)ToArray()).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            // The list itself serves as the lock object for callers that synchronize on SyncRoot.
            get { return this; }
        }

        #endregion
    }
}
