namespace FarPoint.Win.Chart
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;
    using System.Threading;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents a collection of bar series.
    /// </summary>
    /// <remarks>
    /// This collection support IList and IXmlSerializable interface.
    /// </remarks>
    [Editor("FarPoint.Win.Chart.Design.GeneralCollectionEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), Serializable]
    public class BarSeriesCollection : ICollection, IEnumerable, ICollection<Series>, IEnumerable<Series>, ICollection<BarSeries>, IEnumerable<BarSeries>, IList, IList<Series>, IList<BarSeries>, IXmlSerializable
    {
        private List<BarSeries> list;
        [NonSerialized]
        private EventHandler changedHandler;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        internal BarSeriesCollection()
        {
            this.list = new List<BarSeries>();
        }
        /// <summary>
        /// Every series is deep-copied, and the new collection subscribes to each copy's Changed
        /// event, so the copy never observes the source's series.
        /// </summary>
        internal BarSeriesCollection(BarSeriesCollection collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            //Initialize
            this.list = new List<BarSeries>();

            for (int i = 0; i < collection.list.Count; i++)
            {
                // A plain BarSeries is built from each item, so derived series types come back as
                // BarSeries in the copy.
                BarSeries item = new BarSeries(collection.list[i]);
                list.Add(item);
                // Subscribing to each item lets an edit inside a series surface as this
                // collection's Changed event.
                item.Changed+=this.OnSeriesChanged;
            }
        }
        /// <summary>
        /// Adds a series to the collection.
        /// </summary>
        public void Add(BarSeries item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            list.Add(item);
            item.Changed+=this.OnSeriesChanged;
            this.OnChanged(EventArgs.Empty);
        }
        void ICollection<Series>.Add(Series item)
        {
            this.Add((BarSeries)item);
        }
        int IList.Add(object item)
        {
            this.Add((BarSeries)item);
            // Add always appends, so the new item's index is the last one.
            return this.Count - 1;
        }
        /// <summary>
        /// Adds the series in the collection.
        /// </summary>
        /// <param name="items">Series to be added.</param>
        public void AddRange(BarSeries[] items)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            // An empty array adds nothing and raises no Changed event.
            if (items.Length != 0)
            {
                // Every element is checked for null before any is added, so a null element leaves
                // the collection untouched.
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] == null)
                        throw new ArgumentNullException("items");
                }

                for (int i = 0; i < items.Length; i++)
                {
                    list.Add(items[i]);
                    items[i].Changed+=this.OnSeriesChanged;
                }

                // A single Changed event is raised for the whole batch rather than one per item.
                this.OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears all elements in the collection.
        /// </summary>
        public void Clear()
        {
            // Every handler is detached first, so series that have been dropped from the list stop
            // raising this collection's events.
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Changed-=this.OnSeriesChanged;
            }
            list.Clear();
            this.OnChanged(EventArgs.Empty);
        }

        bool ICollection<Series>.Contains(Series item)
        {
            return ((IList)this.list).Contains(item);
        }

        bool IList.Contains(object value)
        {
            return ((IList)this.list).Contains(value);
        }

        /// <summary>
        /// Copies the entire Collection to a compatible one-dimensional
        /// array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array"> Object of type Array that is the destination of elements in collection.</param>
        /// <param name="arrayIndex">Integer that represents the zero-based index in array at which copying begins.</param>
        public void CopyTo(BarSeries[] array, int arrayIndex)
        {
            this.list.CopyTo(array, arrayIndex);
        }

        void ICollection<Series>.CopyTo(Series[] array, int index)
        {
            ((ICollection)this.list).CopyTo(array, index);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)this.list).CopyTo(array, index);
        }

        /// <summary>
        /// Gets the number of series contained in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return this.list.Count;
            }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool ICollection<BarSeries>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<Series>.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)this.list).IsSynchronized; }
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the Collection.
        /// </summary>
        /// <returns>
        /// An System.Collections.IEnumerator for the entire Collection.
        /// </returns>
        public IEnumerator<BarSeries> GetEnumerator()
        {
            return this.list.GetEnumerator();
        }
        IEnumerator<Series> System.Collections.Generic.IEnumerable<Series>.GetEnumerator()
        {
            return new SeriesEnumerator<BarSeries>(list.GetEnumerator());
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.list.GetEnumerator();
        }
        int IList<Series>.IndexOf(Series item)
        {
            return ((IList)this.list).IndexOf(item);
        }

        int IList.IndexOf(object value)
        {
            return ((IList)this.list).IndexOf(value);
        }

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <param name="item"> Object to locate in the collection.</param>
        /// <returns>
        /// The index of value if found in the list; otherwise, -1 
        /// </returns>        
        public int IndexOf(BarSeries item)
        {
            return this.list.IndexOf(item);
        }

        /// <summary>
        /// Insert a series at a specified position.
        /// </summary>
        /// <param name="index"> The index at which item should be inserted.</param>
        /// <param name="item">Series to insert.</param>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is null.</exception>
        public void Insert(int index, BarSeries item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            list.Insert(index, item);
            item.Changed+=this.OnSeriesChanged;
            this.OnChanged(EventArgs.Empty);
        }
        void IList<Series>.Insert(int index, Series item)
        {
            this.Insert(index, (BarSeries)item);
        }
        void IList.Insert(int index, object item)
        {
            this.Insert(index, (BarSeries)item);
        }

        /// <summary>
        /// Insert a collection of series.
        /// </summary>
        /// <param name="index"> The index at which value should be inserted.</param>
        /// <param name="items"> Series to be inserted.</param>
        public void InsertRange(int index, BarSeries[] items)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            if (items.Length != 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] == null)
                        throw new ArgumentNullException("items");
                }

                for (int i = 0; i < items.Length; i++)
                {
                    // The offset keeps the inserted items in the array's order, starting at index;
                    // an index past Count throws after the earlier items are already in place.
                    list.Insert(index + i, items[i]);
                    items[i].Changed+=this.OnSeriesChanged;
                }

                this.OnChanged(EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Returns whether the collection contains a specified series.
        /// </summary>
        /// <param name="item">Series to search for.</param>
        /// <returns>
        /// Returns true if item pointer is in the collection; otherwise false.
        /// </returns>
        public bool Contains(BarSeries item)
        {
            return this.list.Contains(item);
        }

        bool ICollection<Series>.Remove(Series item)
        {
            return this.Remove((BarSeries)item);
        }

        void IList.Remove(object value)
        {
            this.Remove((BarSeries)value);
        }

        /// <summary>
        /// Removes a specified series from the collection.
        /// </summary>
        /// <param name="item">Series to remove.</param>
        /// <returns>True if the series was removed; otherwise false.</returns>
        public bool Remove(BarSeries item)
        {
            // The handler is detached even when the item isn't in the list, and Changed is raised
            // whether or not anything was removed; a null item throws NullReferenceException
            // rather than ArgumentNullException.
            item.Changed-=this.OnSeriesChanged;
            
            bool result=this.list.Remove(item);
            this.OnChanged(EventArgs.Empty);
            return result;
        }
        

        /// <summary>
        /// Removes the element at the specified index of the collection.
        /// </summary>
        /// <param name="index"> The index of the collection of the element to remove.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> 
        /// does not point to a series in this collection.</exception>
        public void RemoveAt(int index)
        {
            // Reading the element first makes an out-of-range index throw before anything is
            // detached.
            this.list[index].Changed-=this.OnSeriesChanged;

            this.list.RemoveAt(index);
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Gets or sets the element at the specified index of the collection.
        /// </summary>
        /// <param name="index"> The zero-based index of the element to get or set.</param>
        /// <returns>
        /// The element at the specified index of the collection.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> 
        /// does not point to a series in this collection.</exception>
        public BarSeries this[int index]
        {
            get { return this.list[index]; }
            set
            {
                // Assigning the same instance raises nothing. The null check comes after the
                // comparison, so a null value throws only when the slot holds a series.
                if (this.list[index] != value)
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    // The old series must be detached before it is replaced, or its edits would
                    // keep raising this collection's events.
                    this.list[index].Changed-=this.OnSeriesChanged;
                    this.list[index] = value;
                    this.list[index].Changed += this.OnSeriesChanged;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }
        #region IList<Series> Members
        Series IList<Series>.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = (BarSeries)value;
            }
        }
        #endregion
        #region IList Members
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = (BarSeries)value;
            }
        }
        #endregion
        object ICollection.SyncRoot
        {
            get
            {
                return ((ICollection)this.list).SyncRoot;
            }
        }

        /// <summary>
        /// Changed event handler.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                // The compare-and-swap loop retries until no other thread has replaced the handler
                // in the meantime, so concurrent subscribers are not lost.
                EventHandler original;
                EventHandler current = this.changedHandler;
                do
                {
                    original = current;
                    EventHandler combined = (EventHandler)System.Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange<EventHandler>(ref this.changedHandler, combined, original);
                }
                while (current != original);
            }
            remove
            {
                EventHandler original;
                EventHandler current = this.changedHandler;
                do
                {
                    original = current;
                    EventHandler remaining = (EventHandler)System.Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange<EventHandler>(ref this.changedHandler, remaining, original);
                }
                while (current != original);
            }
        }
        
        /// <summary>
        /// Raises the event Changed.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnChanged(EventArgs e)
        {
            // The field is read twice, so a handler removed on another thread between the check
            // and the call can leave null and throw.
            if (this.changedHandler != null)
                this.changedHandler(this, e);
        }
        /// <summary>
        /// Handles the Changed event of Series.
        /// </summary>
        /// <param name="sender"> The source of the event.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        private void OnSeriesChanged(object sender, EventArgs e)
        {
            // The series' own event arguments are dropped, so listeners cannot tell which series
            // changed.
            OnChanged(EventArgs.Empty);
        }
        #region IXmlSerializable Members

        /// <summary>
        /// Returns null; no schema is provided.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the series of the collection from an XML stream.
        /// </summary>
        /// <param name="reader">An XML stream.</param>
        public void ReadXml(XmlReader reader)
        {
            //end element.
            if (reader.IsEmptyElement)
                return;

            // Only BarSeries start elements are handled; any other node is skipped until the
            // collection's closing tag.
            while (reader.Read())
            {
                //BarSeries
                if (reader.Name == "BarSeries" && reader.NodeType != XmlNodeType.EndElement)
                {
                    BarSeries series = new BarSeries();
                    ((IXmlSerializable)series).ReadXml(reader);
                    // Items read from XML are added to whatever is already in the collection, and
                    // each one raises Changed.
                    this.Add(series);
                }
                else if (reader.Name == "BarSeriesCollection" && reader.NodeType == XmlNodeType.EndElement)
                    break;
            }
        }

        /// <summary>
        /// Writes the series of the collection to an XML stream.
        /// </summary>
        /// <param name="writer">An XML stream.</param>
        public void WriteXml(XmlWriter writer)
        {
            // The wrapper element name must match the end tag that ReadXml looks for to stop
            // reading.
            writer.WriteStartElement("BarSeriesCollection");

            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    Series series = list[i];
                    ((IXmlSerializable)series).WriteXml(writer);
                }
            }

            writer.WriteEndElement();
        }

        #endregion
    }
}
