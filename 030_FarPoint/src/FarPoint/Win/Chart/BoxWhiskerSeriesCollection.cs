using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace FarPoint.Win.Chart
{
    [EditorAttribute("FarPoint.Win.Chart.Design.GeneralCollectionEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Serializable]
    public class BoxWhiskerSeriesCollection : System.Collections.ICollection, System.Collections.IList, System.Collections.Generic.IList<Series>, System.Collections.Generic.IList<BoxWhiskerSeries>, System.Collections.Generic.ICollection<BoxWhiskerSeries>, System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Backing list for the collection. Every public and explicit interface member forwards to
        /// it, so order and indexes match the wrapped list.
        /// </summary>
        private System.Collections.Generic.List<BoxWhiskerSeries> coll;
        /// <summary>
        /// Not serialized, so a copy made by binary serialization carries no subscribers and its
        /// owner has to hook ItemChanged again.
        /// </summary>
        [field: NonSerialized]
        internal event System.EventHandler ItemChanged;

        /// <summary>
        /// Starts empty. Only internal code can create a collection, so outside callers reach it
        /// through an owning object.
        /// </summary>
        internal BoxWhiskerSeriesCollection()
        {
            coll = new System.Collections.Generic.List<BoxWhiskerSeries>();
        }
        /// <summary>
        /// Deep copy: each member is rebuilt through the BoxWhiskerSeries copy constructor. Changes
        /// to the copies therefore never reach the source collection, and Changed handlers on the
        /// source are not carried over.
        /// </summary>
        internal BoxWhiskerSeriesCollection(BoxWhiskerSeriesCollection series)
        {
            // The exception names "collection" even though the parameter is called series, so
            // callers catching by ParamName see that name.
            if (series == null)
            {
                throw new ArgumentNullException("collection");
            }
            coll = new System.Collections.Generic.List<BoxWhiskerSeries>();
            for (int i = 0; i < series.coll.Count; i++)
            {
                BoxWhiskerSeries bwSeries = new BoxWhiskerSeries(series.coll[i]);
                coll.Add(bwSeries);
                // Both events are hooked for each copied member, just as Add does, so copies
                // report changes the same way added series do.
                bwSeries.ErrorBarsChanged += new EventHandler(FireEventCollSetChanged);
                bwSeries.Changed += new EventHandler(FireChanged);
            }
        }


        #region EventHandling

        /// <summary>
        /// Passes a member's ErrorBarsChanged on as the internal ItemChanged rather than the public
        /// Changed, so error bar edits travel by a separate path.
        /// </summary>
        void FireEventCollSetChanged(object sender, EventArgs e)
        {
            RaiseItemChanged(e);
        }

        /// <summary>
        /// Occurs when the collection changes.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Changed;
        /// <summary>
        /// Raises ItemChanged with the original event args and this collection as sender. Nothing
        /// happens when no handler is attached.
        /// </summary>
        internal void RaiseItemChanged(EventArgs e)
        {
            if (ItemChanged != null)
            {
                ItemChanged(this, e);
            }
        }


        /// <summary>
        /// Raises the <see cref="Changed">Changed</see> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs">EventArgs</see> containing the event data.</param>
        protected virtual void OnChanged(EventArgs e)
        {
            if (this.Changed != null)
            {
                Changed(this, e);
            }
        }

        /// <summary>
        /// Each member's Changed becomes one collection Changed with EventArgs.Empty, and the
        /// member's own args are dropped.
        /// </summary>
        void FireChanged(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }
        #endregion



        #region Properties


        /// <summary>
        /// Gets the number of elements contained in this collection.
        /// </summary>
        /// <returns>The number of elements contained in the collection.</returns>
        public int Count
        {
            get
            {
                return this.coll.Count;
            }
        }

        /// <summary>
        /// Always false, because items can be added and removed through every interface this class
        /// implements.
        /// </summary>
        bool System.Collections.IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this collection is read-only.
        /// </summary>
        /// <returns>true if the the collection is read-only; otherwise, false.</returns>
        bool ICollection<BoxWhiskerSeries>.IsReadOnly
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Gets a value indicating whether this collection is read-only.
        /// </summary>
        /// <returns>true if the the collection is read-only; otherwise, false.</returns>
        bool System.Collections.Generic.ICollection<Series>.IsReadOnly
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        /// <returns>true if the the collection is read-only; otherwise, false.</returns>
        bool System.Collections.IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Gets a value indicating whether the this collection is synchronized (thread safe).
        /// </summary>
        bool System.Collections.ICollection.IsSynchronized
        {
            get
            {
                // Reports what the wrapped list reports. No locking is added here, so callers on
                // more than one thread have to lock SyncRoot themselves.
                return ((System.Collections.ICollection)this.coll).IsSynchronized;
            }
        }


        /// <summary>
        /// Gets an object that can be used to synchronize access to the collection.
        /// </summary>
        /// <returns>An object that can be used to synchronize access to the set collection.</returns>
        object System.Collections.ICollection.SyncRoot
        {
            get
            {
                return ((System.Collections.ICollection)coll).SyncRoot;
            }
        }


        /// <summary>
        /// Gets or sets the FarPoint.Win.Chart.BoxWhiskerSeries at the specified index.
        /// </summary>
        /// <param name="index">A zero-based index that identifies a item in this collection.</param>
        /// <returns>The FarPoint.Win.Chart.BoxWhiskerSeries at the specified index. If the index is not valid, a call to the property accessor will throw an System.ArgumentOutOfRangeException.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"><i>index</i> is outside the valid range of indexes for the collection.</exception>
        /// <seealso cref="Count">Count</seealso>
        /// <seealso cref="BoxWhiskerSeries">BoxWhiskerSeries</seealso>
        public BoxWhiskerSeries this[int index]
        {
            get
            {
                return coll[index];
            }
            set
            {
                // Setting the element that is already at this index does nothing: no rehooking and
                // no Changed event. Because the null check comes after this comparison, assigning
                // null to a slot that is already null would also pass silently.
                if (coll[index] != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    // The old member has to be unhooked before it is replaced. Otherwise a series
                    // no longer in the collection would keep raising this collection's events.
                    coll[index].Changed -= new EventHandler(FireChanged);
                    coll[index].ErrorBarsChanged -= new EventHandler(FireEventCollSetChanged);

                    coll[index] = value;

                    coll[index].ErrorBarsChanged += new EventHandler(FireEventCollSetChanged);
                    coll[index].Changed += new EventHandler(FireChanged);
                    // Fires once, and only after the new member is fully hooked, so handlers see
                    // the final state.
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">A zero-based index that identifies element in the collection.</param>
        /// <returns>The FarPoint.Win.Chart.BoxWhiskerSeries at the specified index. If the index is not valid, a call to the property accessor will throw an System.ArgumentOutOfRangeException.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"><i>index</i> is outside the valid range of indexes for the collection.</exception>
        /// <seealso cref="Count">Count</seealso>
        /// <seealso cref="BoxWhiskerSeries">BoxWhiskerSeries</seealso>
        Series System.Collections.Generic.IList<Series>.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // A Series that is not a BoxWhiskerSeries throws InvalidCastException before
                // anything changes.
                this[index] = (BoxWhiskerSeries)value;
            }
        }


        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">A zero-based index that identifies element in the collection.</param>
        /// <value>The value of the element at the specified index.</value>
        /// <returns>The FarPoint.Win.Chart.BoxWhiskerSeries at the specified index. If the index is not valid, a call to the property accessor will throw an System.ArgumentOutOfRangeException.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"><i>index</i> is outside the valid range of indexes for the collection.</exception>
        /// <exception cref="System.ArgumentNullException">The value is null.</exception>
        /// <exception cref="System.InvalidCastException">value is the wrong type for the collection.</exception>
        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = (BoxWhiskerSeries)value;
            }
        }

        #endregion


        #region Methods


        /// <summary>
        /// Adds an object to the end of this collection.
        /// </summary>
        /// <param name="item">An object to be added to the end of this collection.</param>
        public void Add(BoxWhiskerSeries item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // The item is stored first and then hooked. The same instance added twice is stored
            // twice and hooked twice, so each of its changes raises Changed twice.
            this.coll.Add(item);
            item.Changed += new EventHandler(FireChanged);
            item.ErrorBarsChanged += new EventHandler(FireEventCollSetChanged);
            OnChanged(EventArgs.Empty);
        }


        /// <summary>
        /// Adds an object to the end of this collection.
        /// </summary>
        /// <param name="item">An object to be added to the end of this collection.</param>
        /// <exception cref="System.ArgumentNullException"><i>item</i> is null.</exception>
        void System.Collections.Generic.ICollection<Series>.Add(Series item)
        {
            Add((BoxWhiskerSeries)item);
        }

        /// <summary>
        /// Adds an item to the collection, 
        /// </summary>
        /// <param name="value">The item to add. </param>
        /// <returns>The index where the item was added in the collection</returns>
        /// <exception cref="System.ArgumentNullException"><i>item</i> is null.</exception>
        int System.Collections.IList.Add(object value)
        {
            Add((BoxWhiskerSeries)value);
            // Add always appends, so the new index is Count - 1. For example, adding to a
            // collection of 3 returns 3.
            return this.Count - 1;
        }
        /// <summary>
        /// Adds an array of objects to the collection
        /// </summary>
        /// <param name="items">The objects to add  </param>
        /// <exception cref="System.ArgumentNullException"><i>items</i> is null.</exception>
        public void AddRange(BoxWhiskerSeries[] items)
        {
            if (items == null)
            {
                throw new System.ArgumentNullException("items");
            }
            // An empty array changes nothing and raises no Changed event.
            if (items.Length != 0)
            {
                // Every entry is checked for null before any are added, so a null entry anywhere
                // leaves the collection unchanged.
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] == null)
                    {
                        throw new System.ArgumentNullException("items");
                    }
                }
                for (int i = 0; i < items.Length; i++)
                {
                    this.coll.Add(items[i]);
                    items[i].Changed += new EventHandler(FireChanged);
                    items[i].ErrorBarsChanged += new EventHandler(FireEventCollSetChanged);
                }
                // The whole range raises a single Changed event, not one per item.
                OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Inserts an object at a specified index in this collection.
        /// </summary>
        /// <param name="index">The zero-based index at which other should be inserted.</param>
        /// <param name="item">The object to insert.</param>
        public void Insert(int index, BoxWhiskerSeries item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // The list insert runs before hooking. An out-of-range index throws here, leaving the
            // item unhooked and raising no event.
            this.coll.Insert(index, item);
            item.Changed += new EventHandler(FireChanged);
            item.ErrorBarsChanged += new EventHandler(FireEventCollSetChanged);
            OnChanged(EventArgs.Empty);
        }


        /// <summary>
        /// Inserts an object at a specified index in this collection.
        /// </summary>
        /// <param name="index">The zero-based index at which the series should be inserted.</param>
        /// <param name="item">The series to insert.</param>
        void System.Collections.Generic.IList<Series>.Insert(int index, Series item)
        {
            Insert(index, (BoxWhiskerSeries)item);
        }

        /// <summary>
        /// Inserts an item into the collection at a specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The object to insert</param>
        void System.Collections.IList.Insert(int index, object value)
        {
            Insert(index, (BoxWhiskerSeries)value);
        }

        /// <summary>
        /// Adds an array of objects to the collection
        /// </summary>
        /// <param name="index">The zero-based index where the item should be inserted </param>
        /// <param name="items">The array of items to add</param>
        /// <exception cref="System.ArgumentNullException"><i>items</i> is null.</exception>
        public void InsertRange(int index, BoxWhiskerSeries[] items)
        {
            if (items == null)
            {
                throw new System.ArgumentNullException("items");
            }
            if (items.Length != 0)
            {
                // As in AddRange, all entries are checked before the first insert, so a null entry
                // inserts nothing.
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] == null)
                    {
                        throw new System.ArgumentNullException("items");
                    }
                }
                for (int i = 0; i < items.Length; i++)
                {
                    // Index + i keeps the array's order. Inserting [a, b] at 2 puts a at 2 and b
                    // at 3.
                    this.coll.Insert(index + i, items[i]);
                    items[i].Changed += new EventHandler(FireChanged);
                    items[i].ErrorBarsChanged += new EventHandler(FireEventCollSetChanged);
                }
                OnChanged(EventArgs.Empty);
            }
        }


        /// <summary>
        /// Removes all objects from this collection.
        /// </summary>
        /// <remarks>The collection is empty when this method returns.</remarks>
        public void Clear()
        {
            // Every member is unhooked before the list is emptied, so removed series stop raising
            // this collection's events.
            for (int i = 0; i < this.coll.Count; i++)
            {
                this.coll[i].Changed -= new EventHandler(FireChanged);
                this.coll[i].ErrorBarsChanged -= new EventHandler(FireEventCollSetChanged);
            }
            this.coll.Clear();
            // Changed fires even when the collection was already empty.
            OnChanged(EventArgs.Empty);
        }


        /// <summary>
        /// Removes the first occurrence of a specific object from this collection.
        /// </summary>
        /// <param name="item">The object to remove from this collection.</param>
        public bool Remove(BoxWhiskerSeries item)
        {
            // Unhooking comes before the lookup, so the item is detached even when it is not in
            // the collection. Changed fires whether or not anything was removed.
            item.Changed -= new EventHandler(FireChanged);
            item.ErrorBarsChanged -= new EventHandler(FireEventCollSetChanged);
            bool retValue = this.coll.Remove(item);
            OnChanged(EventArgs.Empty);
            return retValue;
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from this collection.
        /// </summary>
        /// <param name="item">The object to remove from this collection.</param>
        /// <returns>true if value was found in this instance; otherwise, false.</returns>
        bool System.Collections.Generic.ICollection<Series>.Remove(Series item)
        {
            return Remove((BoxWhiskerSeries)item);
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the collection.
        /// </summary>
        /// <param name="item">The series to remove from this collection.</param>
        void System.Collections.IList.Remove(object item)
        {
            Remove((BoxWhiskerSeries)item);
        }
        /// <summary>
        /// Removes the element at the specified index of this collection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><i>index</i> is less than zero. -or- <i>index</i> is equal to or greater than the number of elements in this collection.</exception>
        public void RemoveAt(int index)
        {
            // Reading coll[index] first means an invalid index throws before anything is unhooked
            // or removed.
            this.coll[index].Changed -= new EventHandler(FireChanged);
            this.coll[index].ErrorBarsChanged -= new EventHandler(FireEventCollSetChanged);
            this.coll.RemoveAt(index);
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Returns an enumerator that can iterate through this collection.
        /// </summary>
        /// <returns>A System.Collections.Generic.IEnumerator&lt;BoxWhiskerSeries&gt; that can be used to iterate though this collection.</returns>
        /// <seealso cref="IEnumerator">IEnumerator</seealso>
        public System.Collections.Generic.IEnumerator<BoxWhiskerSeries> GetEnumerator()
        {
            return this.coll.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that can iterate through this collection.
        /// </summary>
        /// <returns>A System.Collections.Generic.IEnumerator&lt;Series&gt; that can be used to iterate though this collection.</returns>
        System.Collections.Generic.IEnumerator<Series> System.Collections.Generic.IEnumerable<Series>.GetEnumerator()
        {
            // Wraps the typed enumerator so callers can enumerate as Series without copying the
            // list.
            return new SeriesEnumerator<BoxWhiskerSeries>(this.coll.GetEnumerator());
        }

        /// <summary>
        /// Returns an enumerator that can iterate through this collection.
        /// </summary>
        /// <returns>A System.Collections.IEnumerator that can be used to iterate though this collection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.coll.GetEnumerator();
        }

        /// <summary>
        /// Determines whether this instance contains the object.
        /// </summary>
        /// <param name="item">The object to locate in this collection.</param>
        /// <returns>true if the item is found in this collection; otherwise, false.</returns>
        public bool Contains(BoxWhiskerSeries item)
        {
            return this.coll.Contains(item);
        }


        /// <summary>
        /// Determines whether this instance contains the object.
        /// </summary>
        /// <param name="item">The object to locate in this collection.</param>
        /// <returns>true if the item is found in this collection; otherwise, false.</returns>
        bool System.Collections.Generic.ICollection<Series>.Contains(Series item)
        {
            // Goes through the non-generic IList, so a Series of another type returns false
            // instead of failing a cast.
            return ((System.Collections.IList)this.coll).Contains(item);
        }


        /// <summary>
        /// Determines whether this instance contains the object.
        /// </summary>
        /// <param name="item">The object to locate in this collection.</param>
        /// <returns>true if the item is found in this collection; otherwise, false.</returns>
        bool System.Collections.IList.Contains(object item)
        {
            return ((IList)this.coll).Contains(item);
        }



        /// <summary>
        /// The index of the given element.
        /// </summary>
        /// <param name="item">The series to find.</param>
        /// <returns>The index of the given series or -1 if not found.</returns>
        public int IndexOf(BoxWhiskerSeries item)
        {
            return this.coll.IndexOf(item);
        }

        /// <summary>
        /// The index of the given element.
        /// </summary>
        /// <param name="item">The series to find.</param>
        /// <returns>The index of the given series or -1 if not found.</returns>
        int System.Collections.Generic.IList<Series>.IndexOf(Series item)
        {
            return ((System.Collections.IList)this.coll).IndexOf(item);
        }


        /// <summary>
        /// The index of the given element.
        /// </summary>
        /// <param name="item">The series to find.</param>
        /// <returns>The index of the given series or -1 if not found.</returns>
        int System.Collections.IList.IndexOf(object item)
        {
            return ((System.Collections.IList)this.coll).IndexOf(item);
        }

        /// <summary>
        /// Copies the FarPoint.Win.Chart.BoxWhiskerSeries elements of this collection to an array of BoxWhiskerSeries, starting at a particular System.Array index.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from this collection.BoxWhiskerSeries</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <exception cref="System.ArgumentNullException"><i>array</i> is null.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException"><i>arrayIndex</i> is less than zero.</exception>
        /// <exception cref="System.ArgumentException">The number of elements in this collection is greater than the available space from arrayIndex to the end of the destination array.</exception>
        public void CopyTo(BoxWhiskerSeries[] array, int arrayIndex)
        {
            this.coll.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Copies the FarPoint.Win.Chart.BoxWhiskerSeries elements of this collection to an array of BoxWhiskerSeries, starting at a particular System.Array index.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from this collection.BoxWhiskerSeries</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <exception cref="System.ArgumentNullException"><i>array</i> is null.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException"><i>arrayIndex</i> is less than zero.</exception>
        /// <exception cref="System.ArgumentException">The number of elements in this collection is greater than the available space from arrayIndex to the end of the destination array.</exception>
        void System.Collections.Generic.ICollection<Series>.CopyTo(Series[] array, int arrayIndex)
        {
            ((System.Collections.ICollection)this.coll).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Copies the FarPoint.Win.Chart.BoxWhiskerSeries elements of this collection to an array of BoxWhiskerSeries, starting at a particular System.Array index.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from this collection.BoxWhiskerSeries</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <exception cref="System.ArgumentNullException"><i>array</i> is null.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException"><i>arrayIndex</i> is less than zero.</exception>
        /// <exception cref="System.ArgumentException">The number of elements in this collection is greater than the available space from arrayIndex to the end of the destination array.</exception>
        void System.Collections.ICollection.CopyTo(Array array, int arrayIndex)
        {
            ((System.Collections.ICollection)this.coll).CopyTo(array, arrayIndex);
        }
        #endregion

        #region IXmlSerializable

        /// <summary>
        /// No schema is provided. The XML shape is set by ReadXml and WriteXml alone.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The reader starts on the collection element. Each BoxWhiskerSeries child is read and
        /// added, and reading ends at the matching end tag.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // A self-closing element holds no members, and reading past it would run into the next
            // sibling, so return at once.
            if (reader.IsEmptyElement)
            {
                return;
            }

            while (reader.Read())
            {
                // Skipping end tags keeps a closing BoxWhiskerSeries tag from starting a new,
                // empty series.
                if (reader.Name == "BoxWhiskerSeries" && reader.NodeType != XmlNodeType.EndElement)
                {
                    BoxWhiskerSeries series = new BoxWhiskerSeries();
                    ((System.Xml.Serialization.IXmlSerializable)series).ReadXml(reader);
                    // Add hooks the series' events and raises Changed once for each series read,
                    // and existing members are kept, not replaced.
                    this.Add(series);
                }
                else if (reader.Name == "BoxWhiskerSeriesCollection" && reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Writes a BoxWhiskerSeriesCollection wrapper element with each member inside it, in list
        /// order. ReadXml stops on this element's end tag.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("BoxWhiskerSeriesCollection");

            if (this.coll != null)
            {
                for (int i = 0; i < this.coll.Count; i++)
                {
                    // The cast to Series means each member is written through its IXmlSerializable
                    // WriteXml.
                    Series series = this.coll[i];
                    ((System.Xml.Serialization.IXmlSerializable)series).WriteXml(writer);
                }
            }

            writer.WriteEndElement();
        }

        #endregion
    }
}
