using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.ComponentModel;
namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Contains <see cref="AreaSeries" /> objects properly.
    /// </summary>
    [Editor("FarPoint.Win.Chart.Design.GeneralCollectionEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Serializable]
    public class AreaSeriesCollection : ICollection, IList, IList<Series>, IList<AreaSeries>, IXmlSerializable
    {
        /// <summary>
        /// The series list is owned here; every series in it has Item_Changed attached, and every
        /// path that removes a series detaches it.
        /// </summary>
        private List<AreaSeries> collection;
        /// <summary>
        /// The handler list is left out of binary serialization, so a deserialized collection
        /// starts with no listeners.
        /// </summary>
        [NonSerialized]
        private EventHandler changed;

        /// <summary>
        /// Constructs a new <see cref="AreaSeriesCollection" /> with no items.
        /// </summary>
        internal AreaSeriesCollection()
        {
            this.collection = new List<AreaSeries>();
        }

        /// <summary>
        /// Constructs a new <see cref="AreaSeriesCollection" /> which is a copy of the passed in one.
        /// </summary>
        /// <param name="collection">The <see cref="AreaSeriesCollection" /> to copy.</param>
        internal AreaSeriesCollection(AreaSeriesCollection collection)
        {
            // A null source throws before anything is built.
            if (collection == null)
                throw new ArgumentNullException("collection");

            this.collection = new List<AreaSeries>();
            for (int i = 0; i < collection.collection.Count; i++)
            {
                // Each series is deep copied through the AreaSeries copy constructor, so the new
                // list shares no series with the source.
                AreaSeries item = new AreaSeries(collection.collection[i]);
                this.collection.Add(item);
                // No Changed is raised while copying, because the new collection has no listeners
                // yet.
                item.Changed += new EventHandler(Item_Changed);
            }
        }

        #region ICollection Members
        /// <summary>
        /// Gets the number of <see cref="AreaSeries" /> objects in this <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <value>The number of elements contained in the <see cref="AreaSeriesCollection" />.</value>
        public int Count
        {
            get
            {
                return this.collection.Count;
            }
        }
        #endregion

        #region IList Members
        /// <summary>
        /// Gets a value indicating whether the <see cref="AreaSeriesCollection" /> object has a fixed size.
        /// </summary>
        /// <value>true to indicate that the <see cref="AreaSeriesCollection" /> object has a fixed size; otherwise, false.</value>
        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="AreaSeriesCollection" /> object is read-only.
        /// </summary>
        /// <value>true to indicate that the <see cref="AreaSeriesCollection" /> object is read-only; otherwise, false.</value>
        bool ICollection<AreaSeries>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="AreaSeriesCollection" /> object is read-only.
        /// </summary>
        /// <value>true to indicate that the <see cref="AreaSeriesCollection" /> object is read-only; otherwise, false.</value>
        bool ICollection<Series>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="AreaSeriesCollection" /> object is read-only.
        /// </summary>
        /// <value>true to indicate that the <see cref="AreaSeriesCollection" /> object is read-only; otherwise, false.</value>
        bool IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="AreaSeriesCollection" /> is synchronized (thread safe).
        /// </summary>
        /// <value>true to indicate that the access to the <see cref="AreaSeriesCollection" /> is synchronized (thread-safe); otherwise, false.</value>
        bool ICollection.IsSynchronized
        {
            get
            {
                // Reports the inner List's synchronization settings; the mutating members here
                // take no lock.
                return ((ICollection)this.collection).IsSynchronized;
            }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <value>An object that can be used to synchronize access to the <see cref="AreaSeriesCollection" />.</value>
        object ICollection.SyncRoot
        {
            get
            {
                return ((ICollection)this.collection).SyncRoot;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="AreaSeries" /> at the specified index.
        /// </summary>
        /// <value>The <see cref="AreaSeries" /> at the specified index.</value>
        public AreaSeries this[int index]
        {
            get
            {
                return this.collection[index];
            }
            set
            {
                // Assigning the same instance is a no-op. The null check follows the index read,
                // so a bad index throws ArgumentOutOfRangeException before a null value is
                // rejected.
                if (!object.ReferenceEquals(this.collection[index], value))
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    // The old series is unhooked before it is replaced, so it stops raising this
                    // collection's Changed event.
                    this.collection[index].Changed -= new EventHandler(Item_Changed);
                    this.collection[index] = value;
                    this.collection[index].Changed += new EventHandler(Item_Changed);
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <value>The <see cref="YSeries" /> at the specified index.</value>
        Series IList<Series>.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // A Series that is not a AreaSeries fails the cast with InvalidCastException.
                this[index] = (AreaSeries)value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="AreaSeries" /> at the specified index.
        /// </summary>
        /// <value>The <see cref="AreaSeries" /> at the specified index.</value>
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // Non-AreaSeries objects fail the cast with InvalidCastException; null casts
                // through and is then rejected by the typed indexer.
                this[index] = (AreaSeries)value;
            }
        }

        /// <summary>
        /// Adds an item to the <see cref="AreaSeriesCollection" /> object.
        /// </summary>
        /// <param name="item">The <see cref="AreaSeries" /> to be added to the end of the <see cref="AreaSeriesCollection" />.</param>
        public void Add(AreaSeries item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // The same series may be added twice; it is then hooked twice and each of its changes
            // raises Changed twice.
            this.collection.Add(item);
            item.Changed += new EventHandler(Item_Changed);
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Adds an item to the <see cref="AreaSeriesCollection" /> object.
        /// </summary>
        /// <param name="item">The <see cref="YSeries" /> to be added to the end of the <see cref="AreaSeriesCollection" />.</param>
        void ICollection<Series>.Add(Series item)
        {
            this.Add((AreaSeries)item);
        }

        /// <summary>
        /// Adds an item to the <see cref="AreaSeriesCollection" /> object.
        /// </summary>
        /// <param name="item">The <see cref="AreaSeries" /> to be added to the end of the <see cref="AreaSeriesCollection" />.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        int IList.Add(object item)
        {
            this.Add((AreaSeries)item);
            // The typed Add always appends, so the new item sits at the last index.
            return this.Count - 1;
        }

        /// <summary>
        /// Adds an range of items to the <see cref="AreaSeriesCollection" /> object.
        /// </summary>
        /// <param name="items">The <see cref="AreaSeries" /> array to be added to the end of the <see cref="AreaSeriesCollection" />.</param>
        public void AddRange(AreaSeries[] items)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            // An empty array changes nothing and raises no Changed event.
            if (items.Length > 0)
            {
                // Every element is checked before any is added, so a null anywhere leaves the
                // collection unchanged.
                for (int i = 0; i < items.Length; i++)
                    if (items[i] == null)
                        throw new ArgumentNullException("items");

                for (int i = 0; i < items.Length; i++)
                {
                    this.collection.Add(items[i]);
                    items[i].Changed += new EventHandler(Item_Changed);
                }
                // A single Changed covers the whole range instead of one per item.
                OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Inserts an item to the <see cref="AreaSeriesCollection" /> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <b><paramref name="item" /></b> should be inserted.</param>
        /// <param name="item">The <see cref="AreaSeries" /> to insert.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="index" /></b> is not a valid index in the <see cref="AreaSeriesCollection" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="item" /></b> is null.
        /// </exception>
        public void Insert(int index, AreaSeries item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // List.Insert accepts an index from 0 to Count; it throws before the handler is
            // attached, so a bad index leaves nothing hooked.
            this.collection.Insert(index, item);
            item.Changed += new EventHandler(Item_Changed);
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Inserts an item to the <see cref="AreaSeriesCollection" /> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <b><paramref name="item" /></b> should be inserted.</param>
        /// <param name="item">The <see cref="YSeries" /> to insert.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="index" /></b> is not a valid index in the <see cref="AreaSeriesCollection" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="item" /></b> is null.
        /// </exception>
        void IList<Series>.Insert(int index, Series item)
        {
            this.Insert(index, (AreaSeries)item);
        }

        /// <summary>
        /// Inserts an item to the <see cref="AreaSeriesCollection" /> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <b><paramref name="item" /></b> should be inserted.</param>
        /// <param name="item">The <see cref="AreaSeries" /> to insert.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="index" /></b> is not a valid index in the <see cref="AreaSeriesCollection" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="item" /></b> is null.
        /// </exception>
        void IList.Insert(int index, object item)
        {
            this.Insert(index, (AreaSeries)item);
        }

        /// <summary>
        /// Adds an range of items to the <see cref="AreaSeriesCollection" /> object.
        /// </summary>
        /// <param name="index">The zero-based index at which <b><paramref name="items" /></b> should be inserted.</param>
        /// <param name="items">The <see cref="AreaSeries" /> array to be added to the end of the <see cref="AreaSeriesCollection" />.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="index" /></b> is not a valid index in the <see cref="AreaSeriesCollection" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="items" /></b> is null.
        /// </exception>
        public void InsertRange(int index, AreaSeries[] items)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            if (items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                    if (items[i] == null)
                        throw new ArgumentNullException("items");

                for (int i = 0; i < items.Length; i++)
                {
                    // Items go in at index, index+1 and so on, keeping array order; for example
                    // inserting [a, b] at 1 into [x, y] gives [x, a, b, y].
                    this.collection.Insert(index + i, items[i]);
                    items[i].Changed += new EventHandler(Item_Changed);
                }
                OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removes all elements from the <see cref="AreaSeriesCollection" /> object.
        /// </summary>
        public void Clear()
        {
            // Handlers are removed before the list is cleared, because after Clear the series can
            // no longer be reached to unhook them.
            for (int i = 0; i < this.collection.Count; i++)
                this.collection[i].Changed -= new EventHandler(Item_Changed);

            this.collection.Clear();
            // Changed is raised even when the collection was already empty.
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Removes the specified <see cref="AreaSeries" /> from the <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <param name="item">The element to remove.</param>
        public bool Remove(AreaSeries item)
        {
            // Unhooks before removal and notifies even if the item was not found. A null item
            // throws NullReferenceException here.
            item.Changed -= new EventHandler(Item_Changed);
            bool result = this.collection.Remove(item);
            OnChanged(EventArgs.Empty);
            return result;
        }

        /// <summary>
        /// Removes the specified <see cref="YSeries" /> from the <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <param name="item">The element to remove.</param>
        bool ICollection<Series>.Remove(Series item)
        {
            return this.Remove((AreaSeries)item);
        }

        /// <summary>
        /// Removes the specified <see cref="AreaSeries" /> from the <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <param name="item">The element to remove.</param>
        void IList.Remove(object item)
        {
            this.Remove((AreaSeries)item);
        }

        /// <summary>
        /// Removes the element at the specified index of the <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="index" /></b> is not a valid index in the <see cref="AreaSeriesCollection" />.
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// The <see cref="AreaSeriesCollection" /> is read-only.
        /// </exception>
        public void RemoveAt(int index)
        {
            // Unhooking reads the element first, so an invalid index throws before anything
            // changes.
            this.collection[index].Changed -= new EventHandler(Item_Changed);
            this.collection.RemoveAt(index);
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <returns>An <see cref="IEnumerator{T}" /> for the entire <see cref="AreaSeriesCollection" />.</returns>
        public IEnumerator<AreaSeries> GetEnumerator()
        {
            return this.collection.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <returns>An <see cref="IEnumerator{T}" /> for the entire <see cref="AreaSeriesCollection" />.</returns>
        IEnumerator<Series> IEnumerable<Series>.GetEnumerator()
        {
            // The Series view wraps the typed enumerator rather than copying the list.
            return new SeriesEnumerator<AreaSeries>(this.collection.GetEnumerator());
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <returns>An <see cref="IEnumerator" /> for the entire <see cref="AreaSeriesCollection" />.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.collection.GetEnumerator();
        }

        /// <summary>
        /// Determines whether an element is in the <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <param name="item">The <see cref="AreaSeries" /> to locate in the <see cref="AreaSeriesCollection" />.</param>
        /// <returns>true if item is found in the <see cref="AreaSeriesCollection" />; otherwise, false.</returns>
        public bool Contains(AreaSeries item)
        {
            return this.collection.Contains(item);
        }

        /// <summary>
        /// Determines whether an element is in the <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <param name="item">The <see cref="YSeries" /> to locate in the <see cref="AreaSeriesCollection" />.</param>
        /// <returns>true if item is found in the <see cref="AreaSeriesCollection" />; otherwise, false.</returns>
        bool ICollection<Series>.Contains(Series item)
        {
            // The non-generic IList path is used, so a Series that is not a AreaSeries returns
            // false instead of failing a cast.
            return ((IList)this.collection).Contains(item);
        }

        /// <summary>
        /// Determines whether an element is in the <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <param name="item">The <see cref="AreaSeries" /> to locate in the <see cref="AreaSeriesCollection" />.</param>
        /// <returns>true if item is found in the <see cref="AreaSeriesCollection" />; otherwise, false.</returns>
        bool IList.Contains(object item)
        {
            return ((IList)this.collection).Contains(item);
        }

        /// <summary>
        /// Searches for the specified <see cref="AreaSeries" /> and returns the zero-based index of the first occurrence within the entire <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <param name="item">The <see cref="AreaSeries" /> to locate in the <see cref="AreaSeriesCollection" />.</param>
        /// <returns>The zero-based index of the first occurrence of item within the entire <see cref="AreaSeriesCollection" />, if found; otherwise, –1.</returns>
        public int IndexOf(AreaSeries item)
        {
            return this.collection.IndexOf(item);
        }

        /// <summary>
        /// Searches for the specified <see cref="YSeries" /> and returns the zero-based index of the first occurrence within the entire <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <param name="item">The <see cref="YSeries" /> to locate in the <see cref="AreaSeriesCollection" />.</param>
        /// <returns>The zero-based index of the first occurrence of item within the entire <see cref="AreaSeriesCollection" />, if found; otherwise, –1.</returns>
        int IList<Series>.IndexOf(Series item)
        {
            // Through the non-generic path, an item of another Series type returns -1.
            return ((IList)this.collection).IndexOf(item);
        }

        /// <summary>
        /// Searches for the specified <see cref="AreaSeries" /> and returns the zero-based index of the first occurrence within the entire <see cref="AreaSeriesCollection" />.
        /// </summary>
        /// <param name="item">The <see cref="AreaSeries" /> to locate in the <see cref="AreaSeriesCollection" />.</param>
        /// <returns>The zero-based index of the first occurrence of item within the entire <see cref="AreaSeriesCollection" />, if found; otherwise, –1.</returns>
        int IList.IndexOf(object item)
        {
            return ((IList)this.collection).IndexOf(item);
        }

        /// <summary>
        /// Copies the entire <see cref="AreaSeriesCollection" /> to a one-dimensional array, starting at the specified index of the target array. 
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the elements copied from <see cref="AreaSeriesCollection" />.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="array" /></b> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="arrayIndex" /></b> is less than 0.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <b><paramref name="array" /></b> is multidimensional.-or- <b><paramref name="arrayIndex" /></b> is equal to or greater than <b>array.Length</b>. -or- The number of elements in the source <see cref="AreaSeriesCollection" /> exceeds the available space from <b><paramref name="arrayIndex" /></b> to the end of the target array. -or- Type <b>T</b> cannot be cast automatically to the type of the <b><paramref name="array" /></b>.
        /// </exception>
        public void CopyTo(AreaSeries[] array, int arrayIndex)
        {
            this.collection.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Copies the entire <see cref="AreaSeriesCollection" /> to a one-dimensional array, starting at the specified index of the target array. 
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the elements copied from <see cref="AreaSeriesCollection" />.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="array" /></b> is NULL.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="arrayIndex" /></b> is less than 0.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <b><paramref name="array" /></b> is multidimensional.-or- <b><paramref name="arrayIndex" /></b> is equal to or greater than <b>array.Length</b>. -or- The number of elements in the source <see cref="AreaSeriesCollection" /> exceeds the available space from <b><paramref name="arrayIndex" /></b> to the end of the target array. -or- Type <b>T</b> cannot be cast automatically to the type of the <b><paramref name="array" /></b>.
        /// </exception>
        void ICollection<Series>.CopyTo(Series[] array, int arrayIndex)
        {
            ((ICollection)this.collection).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Copies the entire <see cref="AreaSeriesCollection" /> to a one-dimensional array, starting at the specified index of the target array. 
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the elements copied from <see cref="AreaSeriesCollection" />.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="array" /></b> is NULL.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="index" /></b> is less than 0.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <b><paramref name="array" /></b> is multidimensional.-or- <b><paramref name="index" /></b> is equal to or greater than <b>array.Length</b>. -or- The number of elements in the source <see cref="AreaSeriesCollection" /> exceeds the available space from <b><paramref name="index" /></b> to the end of the target array. -or- Type <b>T</b> cannot be cast automatically to the type of the <b><paramref name="array" /></b>.
        /// </exception>
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)this.collection).CopyTo(array, index);
        }
        #endregion

        #region Changed
        /// <summary>
        /// Represents the element that handles the events raised when a <see cref="AreaSeriesCollection" /> object is changed.
        /// </summary>
        public event EventHandler Changed
        {
            // Lock-free subscribe: the combined delegate is stored only if the field still holds
            // the value it was built from; otherwise the loop retries with the newer value, so
            // concurrent adds are not lost.
            add
            {
                EventHandler handler = this.changed;
                EventHandler compared;
                do
                {
                    compared = handler;
                    EventHandler comparst = (EventHandler)Delegate.Combine(compared, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.changed, comparst, compared);
                } while (!object.ReferenceEquals(handler, compared));
            }
            // Lock-free unsubscribe uses the same compare-and-swap retry as add.
            remove
            {
                EventHandler handler = this.changed;
                EventHandler compared;
                do
                {
                    compared = handler;
                    EventHandler comparst = (EventHandler)Delegate.Remove(compared, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.changed, comparst, compared);
                } while (!object.ReferenceEquals(handler, compared));
            }
        }
        #endregion
        #region OnChanged
        /// <summary>
        /// Triggers the <see cref="Changed" /> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs">EventArgs</see> that contains the event data.</param>
        protected virtual void OnChanged(EventArgs e)
        {
            // The field is read once for the test and again for the call.
            if (this.changed != null)
                this.changed(this, e);
        }
        #endregion

        #region event handlers
        /// <summary>
        /// WARNING: For internal use only. Represents the event for executing.
        /// </summary>
        private void Item_Changed(object sender, EventArgs e)
        {
            // Any change inside a contained series is reported as a change of the collection
            // itself.
            OnChanged(EventArgs.Empty);
        }
        #endregion
        #region IXmlSerializable Members
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Series read here are appended to the series already present; nothing is cleared first.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // An empty element such as <AreaSeriesCollection/> holds no series and has no end tag
            // to wait for.
            if (reader.IsEmptyElement)
                return;
            while (reader.Read())
            {
                // End tags of AreaSeries are skipped so that only start elements create a series.
                if (reader.Name == "AreaSeries" && reader.NodeType != XmlNodeType.EndElement)
                {
                    AreaSeries p = new AreaSeries();
                    // Each series is read before Add, so its loading raises no collection Changed;
                    // Add raises one per series.
                    p.ReadXml(reader);
                    this.Add(p);
                    continue;
                }
                // Stops at the collection's own end tag; if none appears, the loop ends when the
                // reader runs out.
                if (reader.Name == "AreaSeriesCollection" && reader.NodeType == XmlNodeType.EndElement)
                    break;
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Each series writes its own AreaSeries element inside this wrapper, which ReadXml
            // looks for by name.
            writer.WriteStartElement("AreaSeriesCollection");
            if (this.collection != null)
                for (int i = 0; i < this.collection.Count; ++i)
                {
                    AreaSeries p = this.collection[i];
                    p.WriteXml(writer);
                }
            writer.WriteEndElement();
        }
        #endregion
    }
}
