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
    /// Contains <see cref="LineSeries" /> objects properly.
    /// </summary>
    [Editor("FarPoint.Win.Chart.Design.GeneralCollectionEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Serializable]
    public class LineSeriesCollection : ICollection, IList, IList<Series>, IList<LineSeries>, IXmlSerializable
    {
        /// <summary>
        /// The series list is owned here; every series in it has Item_Changed attached, and every
        /// path that removes a series detaches it.
        /// </summary>
        private List<LineSeries> collection;
        /// <summary>
        /// The handler list is left out of binary serialization, so a deserialized collection
        /// starts with no listeners.
        /// </summary>
        [NonSerialized]
        private EventHandler changed;

        /// <summary>
        /// Constructs a new <see cref="LineSeriesCollection" /> with no items.
        /// </summary>
        internal LineSeriesCollection()
        {
            this.collection = new List<LineSeries>();
        }

        /// <summary>
        /// Constructs a new <see cref="LineSeriesCollection" /> which is a copy of the passed in one.
        /// </summary>
        /// <param name="collection">The <see cref="LineSeriesCollection" /> to copy.</param>
        internal LineSeriesCollection(LineSeriesCollection collection)
        {
            // A null source throws before anything is built.
            if (collection == null)
                throw new ArgumentNullException("collection");

            this.collection = new List<LineSeries>();
            for (int i = 0; i < collection.collection.Count; i++)
            {
                // Each series is deep copied through the LineSeries copy constructor, so the new
                // list shares no series with the source.
                LineSeries item = new LineSeries(collection.collection[i]);
                this.collection.Add(item);
                // No Changed is raised while copying, because the new collection has no listeners
                // yet.
                item.Changed += new EventHandler(Item_Changed);
            }
        }

        #region ICollection Members
        /// <summary>
        /// Gets the number of <see cref="LineSeries" /> objects in this <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <value>The number of elements contained in the <see cref="LineSeriesCollection" />.</value>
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
        /// Gets a value indicating whether the <see cref="LineSeriesCollection" /> object has a fixed size.
        /// </summary>
        /// <value>true to indicate that the <see cref="LineSeriesCollection" /> object has a fixed size; otherwise, false.</value>
        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="LineSeriesCollection" /> object is read-only.
        /// </summary>
        /// <value>true to indicate that the <see cref="LineSeriesCollection" /> object is read-only; otherwise, false.</value>
        bool ICollection<LineSeries>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="LineSeriesCollection" /> object is read-only.
        /// </summary>
        /// <value>true to indicate that the <see cref="LineSeriesCollection" /> object is read-only; otherwise, false.</value>
        bool ICollection<Series>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="LineSeriesCollection" /> object is read-only.
        /// </summary>
        /// <value>true to indicate that the <see cref="LineSeriesCollection" /> object is read-only; otherwise, false.</value>
        bool IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="LineSeriesCollection" /> is synchronized (thread safe).
        /// </summary>
        /// <value>true to indicate that the access to the <see cref="LineSeriesCollection" /> is synchronized (thread-safe); otherwise, false.</value>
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
        /// Gets an object that can be used to synchronize access to the <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <value>An object that can be used to synchronize access to the <see cref="LineSeriesCollection" />.</value>
        object ICollection.SyncRoot
        {
            get
            {
                return ((ICollection)this.collection).SyncRoot;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="LineSeries" /> at the specified index.
        /// </summary>
        /// <value>The <see cref="LineSeries" /> at the specified index.</value>
        public LineSeries this[int index]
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
                // A Series that is not a LineSeries fails the cast with InvalidCastException.
                this[index] = (LineSeries)value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="LineSeries" /> at the specified index.
        /// </summary>
        /// <value>The <see cref="LineSeries" /> at the specified index.</value>
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // Non-LineSeries objects fail the cast with InvalidCastException; null casts
                // through and is then rejected by the typed indexer.
                this[index] = (LineSeries)value;
            }
        }

        /// <summary>
        /// Adds an item to the <see cref="LineSeriesCollection" /> object.
        /// </summary>
        /// <param name="item">The <see cref="LineSeries" /> to be added to the end of the <see cref="LineSeriesCollection" />.</param>
        public void Add(LineSeries item)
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
        /// Adds an item to the <see cref="LineSeriesCollection" /> object.
        /// </summary>
        /// <param name="item">The <see cref="YSeries" /> to be added to the end of the <see cref="LineSeriesCollection" />.</param>
        void ICollection<Series>.Add(Series item)
        {
            this.Add((LineSeries)item);
        }

        /// <summary>
        /// Adds an item to the <see cref="LineSeriesCollection" /> object.
        /// </summary>
        /// <param name="item">The <see cref="LineSeries" /> to be added to the end of the <see cref="LineSeriesCollection" />.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        int IList.Add(object item)
        {
            this.Add((LineSeries)item);
            // The typed Add always appends, so the new item sits at the last index.
            return this.Count - 1;
        }

        /// <summary>
        /// Adds an range of items to the <see cref="LineSeriesCollection" /> object.
        /// </summary>
        /// <param name="items">The <see cref="LineSeries" /> array to be added to the end of the <see cref="LineSeriesCollection" />.</param>
        public void AddRange(LineSeries[] items)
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
        /// Inserts an item to the <see cref="LineSeriesCollection" /> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <b><paramref name="item" /></b> should be inserted.</param>
        /// <param name="item">The <see cref="LineSeries" /> to insert.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="index" /></b> is not a valid index in the <see cref="LineSeriesCollection" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="item" /></b> is null.
        /// </exception>
        public void Insert(int index, LineSeries item)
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
        /// Inserts an item to the <see cref="LineSeriesCollection" /> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <b><paramref name="item" /></b> should be inserted.</param>
        /// <param name="item">The <see cref="YSeries" /> to insert.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="index" /></b> is not a valid index in the <see cref="LineSeriesCollection" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="item" /></b> is null.
        /// </exception>
        void IList<Series>.Insert(int index, Series item)
        {
            this.Insert(index, (LineSeries)item);
        }

        /// <summary>
        /// Inserts an item to the <see cref="LineSeriesCollection" /> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <b><paramref name="item" /></b> should be inserted.</param>
        /// <param name="item">The <see cref="LineSeries" /> to insert.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="index" /></b> is not a valid index in the <see cref="LineSeriesCollection" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="item" /></b> is null.
        /// </exception>
        void IList.Insert(int index, object item)
        {
            this.Insert(index, (LineSeries)item);
        }

        /// <summary>
        /// Adds an range of items to the <see cref="LineSeriesCollection" /> object.
        /// </summary>
        /// <param name="index">The zero-based index at which <b><paramref name="items" /></b> should be inserted.</param>
        /// <param name="items">The <see cref="LineSeries" /> array to be added to the end of the <see cref="LineSeriesCollection" />.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="index" /></b> is not a valid index in the <see cref="LineSeriesCollection" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="items" /></b> is null.
        /// </exception>
        public void InsertRange(int index, LineSeries[] items)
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
        /// Removes all elements from the <see cref="LineSeriesCollection" /> object.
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
        /// Removes the specified <see cref="LineSeries" /> from the <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <param name="item">The element to remove.</param>
        public bool Remove(LineSeries item)
        {
            // Unhooks before removal and notifies even if the item was not found. A null item
            // throws NullReferenceException here.
            item.Changed -= new EventHandler(Item_Changed);
            bool result = this.collection.Remove(item);
            OnChanged(EventArgs.Empty);
            return result;
        }

        /// <summary>
        /// Removes the specified <see cref="YSeries" /> from the <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <param name="item">The element to remove.</param>
        bool ICollection<Series>.Remove(Series item)
        {
            return this.Remove((LineSeries)item);
        }

        /// <summary>
        /// Removes the specified <see cref="LineSeries" /> from the <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <param name="item">The element to remove.</param>
        void IList.Remove(object item)
        {
            this.Remove((LineSeries)item);
        }

        /// <summary>
        /// Removes the element at the specified index of the <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="index" /></b> is not a valid index in the <see cref="LineSeriesCollection" />.
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// The <see cref="LineSeriesCollection" /> is read-only.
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
        /// Returns an enumerator that can iterate through the <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <returns>An <see cref="IEnumerator{T}" /> for the entire <see cref="LineSeriesCollection" />.</returns>
        public IEnumerator<LineSeries> GetEnumerator()
        {
            return this.collection.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <returns>An <see cref="IEnumerator{T}" /> for the entire <see cref="LineSeriesCollection" />.</returns>
        IEnumerator<Series> IEnumerable<Series>.GetEnumerator()
        {
            // The Series view wraps the typed enumerator rather than copying the list.
            return new SeriesEnumerator<LineSeries>(this.collection.GetEnumerator());
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <returns>An <see cref="IEnumerator" /> for the entire <see cref="LineSeriesCollection" />.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.collection.GetEnumerator();
        }

        /// <summary>
        /// Determines whether an element is in the <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <param name="item">The <see cref="LineSeries" /> to locate in the <see cref="LineSeriesCollection" />.</param>
        /// <returns>true if item is found in the <see cref="LineSeriesCollection" />; otherwise, false.</returns>
        public bool Contains(LineSeries item)
        {
            return this.collection.Contains(item);
        }

        /// <summary>
        /// Determines whether an element is in the <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <param name="item">The <see cref="YSeries" /> to locate in the <see cref="LineSeriesCollection" />.</param>
        /// <returns>true if item is found in the <see cref="LineSeriesCollection" />; otherwise, false.</returns>
        bool ICollection<Series>.Contains(Series item)
        {
            // The non-generic IList path is used, so a Series that is not a LineSeries returns
            // false instead of failing a cast.
            return ((IList)this.collection).Contains(item);
        }

        /// <summary>
        /// Determines whether an element is in the <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <param name="item">The <see cref="LineSeries" /> to locate in the <see cref="LineSeriesCollection" />.</param>
        /// <returns>true if item is found in the <see cref="LineSeriesCollection" />; otherwise, false.</returns>
        bool IList.Contains(object item)
        {
            return ((IList)this.collection).Contains(item);
        }

        /// <summary>
        /// Searches for the specified <see cref="LineSeries" /> and returns the zero-based index of the first occurrence within the entire <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <param name="item">The <see cref="LineSeries" /> to locate in the <see cref="LineSeriesCollection" />.</param>
        /// <returns>The zero-based index of the first occurrence of item within the entire <see cref="LineSeriesCollection" />, if found; otherwise, –1.</returns>
        public int IndexOf(LineSeries item)
        {
            return this.collection.IndexOf(item);
        }

        /// <summary>
        /// Searches for the specified <see cref="YSeries" /> and returns the zero-based index of the first occurrence within the entire <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <param name="item">The <see cref="YSeries" /> to locate in the <see cref="LineSeriesCollection" />.</param>
        /// <returns>The zero-based index of the first occurrence of item within the entire <see cref="LineSeriesCollection" />, if found; otherwise, –1.</returns>
        int IList<Series>.IndexOf(Series item)
        {
            // Through the non-generic path, an item of another Series type returns -1.
            return ((IList)this.collection).IndexOf(item);
        }

        /// <summary>
        /// Searches for the specified <see cref="LineSeries" /> and returns the zero-based index of the first occurrence within the entire <see cref="LineSeriesCollection" />.
        /// </summary>
        /// <param name="item">The <see cref="LineSeries" /> to locate in the <see cref="LineSeriesCollection" />.</param>
        /// <returns>The zero-based index of the first occurrence of item within the entire <see cref="LineSeriesCollection" />, if found; otherwise, –1.</returns>
        int IList.IndexOf(object item)
        {
            return ((IList)this.collection).IndexOf(item);
        }

        /// <summary>
        /// Copies the entire <see cref="LineSeriesCollection" /> to a one-dimensional array, starting at the specified index of the target array. 
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the elements copied from <see cref="LineSeriesCollection" />.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="array" /></b> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="arrayIndex" /></b> is less than 0.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <b><paramref name="array" /></b> is multidimensional.-or- <b><paramref name="arrayIndex" /></b> is equal to or greater than <b>array.Length</b>. -or- The number of elements in the source <see cref="LineSeriesCollection" /> exceeds the available space from <b><paramref name="arrayIndex" /></b> to the end of the target array. -or- Type <b>T</b> cannot be cast automatically to the type of the <b><paramref name="array" /></b>.
        /// </exception>
        public void CopyTo(LineSeries[] array, int arrayIndex)
        {
            this.collection.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Copies the entire <see cref="LineSeriesCollection" /> to a one-dimensional array, starting at the specified index of the target array. 
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the elements copied from <see cref="LineSeriesCollection" />.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="array" /></b> is NULL.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="arrayIndex" /></b> is less than 0.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <b><paramref name="array" /></b> is multidimensional.-or- <b><paramref name="arrayIndex" /></b> is equal to or greater than <b>array.Length</b>. -or- The number of elements in the source <see cref="LineSeriesCollection" /> exceeds the available space from <b><paramref name="arrayIndex" /></b> to the end of the target array. -or- Type <b>T</b> cannot be cast automatically to the type of the <b><paramref name="array" /></b>.
        /// </exception>
        void ICollection<Series>.CopyTo(Series[] array, int arrayIndex)
        {
            ((ICollection)this.collection).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Copies the entire <see cref="LineSeriesCollection" /> to a one-dimensional array, starting at the specified index of the target array. 
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the elements copied from <see cref="LineSeriesCollection" />.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        /// <exception cref="ArgumentNullException">
        /// <b><paramref name="array" /></b> is NULL.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="index" /></b> is less than 0.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <b><paramref name="array" /></b> is multidimensional.-or- <b><paramref name="index" /></b> is equal to or greater than <b>array.Length</b>. -or- The number of elements in the source <see cref="LineSeriesCollection" /> exceeds the available space from <b><paramref name="index" /></b> to the end of the target array. -or- Type <b>T</b> cannot be cast automatically to the type of the <b><paramref name="array" /></b>.
        /// </exception>
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)this.collection).CopyTo(array, index);
        }
        #endregion

        #region Changed
        /// <summary>
        /// Represents the element that handles the events raised when a <see cref="LineSeriesCollection" /> object is changed.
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
            // An empty element such as <LineSeriesCollection/> holds no series and has no end tag
            // to wait for.
            if (reader.IsEmptyElement)
                return;
            while (reader.Read())
            {
                // End tags of LineSeries are skipped so that only start elements create a series.
                if (reader.Name == "LineSeries" && reader.NodeType != XmlNodeType.EndElement)
                {
                    LineSeries p = new LineSeries();
                    // Each series is read before Add, so its loading raises no collection Changed;
                    // Add raises one per series.
                    p.ReadXml(reader);
                    this.Add(p);
                    continue;
                }
                // Stops at the collection's own end tag; if none appears, the loop ends when the
                // reader runs out.
                if (reader.Name == "LineSeriesCollection" && reader.NodeType == XmlNodeType.EndElement)
                    break;
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Each series writes its own LineSeries element inside this wrapper, which ReadXml
            // looks for by name.
            writer.WriteStartElement("LineSeriesCollection");
            if (this.collection != null)
                for (int i = 0; i < this.collection.Count; ++i)
                {
                    LineSeries p = this.collection[i];
                    p.WriteXml(writer);
                }
            writer.WriteEndElement();
        }
        #endregion
    }
}
