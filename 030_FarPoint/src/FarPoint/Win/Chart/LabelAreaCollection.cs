/*
 * Keeps an ordered list of LabelArea items that rejects nulls and forwards each item's Changed
 * event as the collection's own Changed event. Every path that puts an item into the list (Add,
 * Insert, the range methods, the indexer setter and the copy constructor) also subscribes
 * OnItemChanged to it. Every path that takes an item out unsubscribes it first, so only held items
 * can raise the event. Each structural edit raises Changed once, after the list is updated. The
 * non-generic IList members cast and delegate to the typed ones, and WriteXml and ReadXml
 * round-trip the items inside a LabelAreas element.
 */
namespace FarPoint.Win.Chart
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Resources;
    using System.Threading;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Ordered list of label boxes. It subscribes to every item it holds and turns each item
    /// change into its own Changed event.
    /// </summary>
    [Serializable]
    [Editor("FarPoint.Win.Chart.Design.LabelAreaCollectionEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class LabelAreaCollection : ICollection, IEnumerable, ICollection<LabelArea>, IEnumerable<LabelArea>, IList, IList<LabelArea>, IXmlSerializable
    {
        // Fields
        private List<LabelArea> _Items;
        /// <summary>
        /// Subscribers are not part of binary serialization, so a deserialized collection starts
        /// with no Changed handlers.
        /// </summary>
        [NonSerialized]
        private EventHandler _Changed;

        // Methods
        internal LabelAreaCollection()
        {
            this._Items = new List<LabelArea>();
        }

        /// <summary>
        /// Deep-copies each item through the LabelArea copy constructor and hooks the copies, but
        /// raises no Changed event. It throws on a null source.
        /// </summary>
        internal LabelAreaCollection(LabelAreaCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            this._Items = new List<LabelArea>();
            for (int i = 0; i < collection._Items.Count; i++)
            {
                LabelArea item = new LabelArea(collection._Items[i]);
                this._Items.Add(item);
                item.Changed += new EventHandler(this.OnItemChanged);
            }
        }

        /// <summary>
        /// Hidden from the property grid; the items are edited through the editor named on the
        /// class.
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get
            {
                return this._Items.Count;
            }
        }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        bool ICollection<LabelArea>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The synchronization state and lock object come from the inner list; the event accessors
        /// below use their own lock-free loop instead.
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get
            {
                return ((ICollection)this._Items).IsSynchronized;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return ((ICollection)this._Items).SyncRoot;
            }
        }

        public LabelArea this[int index]
        {
            get
            {
                return this._Items[index];
            }
            set
            {
                // Assigning the item a slot already holds does nothing and raises no event. No
                // insertion path admits null, so the current item is never null; a null value
                // therefore always differs and reaches the throw.
                if (this._Items[index] != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    // The outgoing item is unhooked before the slot is overwritten, otherwise it
                    // would keep raising this collection's Changed after leaving it.
                    this._Items[index].Changed -= new EventHandler(this.OnItemChanged);
                    this._Items[index] = value;
                    this._Items[index].Changed += new EventHandler(this.OnItemChanged);
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // A value that is not a LabelArea throws InvalidCastException from the cast; null
                // passes the cast and is then rejected by the typed setter.
                this[index] = (LabelArea)value;
            }
        }

        public void Add(LabelArea item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            this._Items.Add(item);
            // Adding the same instance twice subscribes twice, so one change to it raises Changed
            // twice, and each Remove or RemoveAt call unhooks only one subscription.
            item.Changed += new EventHandler(this.OnItemChanged);
            this.OnChanged(EventArgs.Empty);
        }

        int IList.Add(object value)
        {
            this.Add((LabelArea)value);
            // The item was appended, so its index is the last one: with 3 items before the call,
            // Count becomes 4 and 3 is returned.
            return (this.Count - 1);
        }

        public void AddRange(LabelArea[] items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            if (items.Length != 0)
            {
                // Every element is checked before any is added, so a null anywhere leaves the
                // collection unchanged; one Changed covers the whole batch, and an empty array
                // raises none.
                for (int j = 0; j < items.Length; j++)
                {
                    if (items[j] == null)
                    {
                        throw new ArgumentNullException("items");
                    }
                }
                for (int i = 0; i < items.Length; i++)
                {
                    this._Items.Add(items[i]);
                    items[i].Changed += new EventHandler(this.OnItemChanged);
                }
                this.OnChanged(EventArgs.Empty);
            }
        }

        public void Insert(int index, LabelArea item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            this._Items.Insert(index, item);
            item.Changed += new EventHandler(this.OnItemChanged);
            this.OnChanged(EventArgs.Empty);
        }

        void IList.Insert(int index, object item)
        {
            this.Insert(index, (LabelArea)item);
        }

        public void InsertRange(int index, LabelArea[] items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            if (items.Length != 0)
            {
                for (int j = 0; j < items.Length; j++)
                {
                    if (items[j] == null)
                    {
                        throw new ArgumentNullException("items");
                    }
                }
                for (int i = 0; i < items.Length; i++)
                {
                    // Offsetting by i keeps the array's order: inserting [a, b] at index 2 of [x,
                    // y, z] gives [x, y, a, b, z]. An index above Count throws on the first
                    // insert, before anything changes.
                    this._Items.Insert(index + i, items[i]);
                    items[i].Changed += new EventHandler(this.OnItemChanged);
                }
                this.OnChanged(EventArgs.Empty);
            }
        }

        public void Clear()
        {
            // Every item is unhooked before the list drops it; Changed is raised even if the list
            // was already empty.
            for (int i = 0; i < this._Items.Count; i++)
            {
                this._Items[i].Changed -= new EventHandler(this.OnItemChanged);
            }
            this._Items.Clear();
            this.OnChanged(EventArgs.Empty);
        }

        public bool Remove(LabelArea item)
        {
            // The handler is detached before the removal is attempted, and Changed is raised
            // whether or not the item was found; the returned flag tells which.
            item.Changed -= new EventHandler(this.OnItemChanged);
            bool flag = this._Items.Remove(item);
            this.OnChanged(EventArgs.Empty);
            return flag;
        }

        void IList.Remove(object item)
        {
            this.Remove((LabelArea)item);
        }

        public void RemoveAt(int index)
        {
            // A bad index makes the indexer read throw ArgumentOutOfRangeException before any
            // handler is touched.
            this._Items[index].Changed -= new EventHandler(this.OnItemChanged);
            this._Items.RemoveAt(index);
            this.OnChanged(EventArgs.Empty);
        }

        public IEnumerator<LabelArea> GetEnumerator()
        {
            // The List enumerator throws if the list changes during enumeration, including when a
            // Changed handler adds or removes items.
            return this._Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._Items.GetEnumerator();
        }

        public bool Contains(LabelArea item)
        {
            return this._Items.Contains(item);
        }

        bool IList.Contains(object value)
        {
            // Going through the inner list's IList implementation makes a value that is not a
            // LabelArea give false here, and -1 from IndexOf, rather than throw.
            return ((IList)this._Items).Contains(value);
        }

        public int IndexOf(LabelArea item)
        {
            return this._Items.IndexOf(item);
        }

        int IList.IndexOf(object value)
        {
            return ((IList)this._Items).IndexOf(value);
        }

        public void CopyTo(LabelArea[] array, int arrayIndex)
        {
            this._Items.CopyTo(array, arrayIndex);
        }

        void ICollection.CopyTo(Array array, int arrayIndex)
        {
            ((ICollection)this._Items).CopyTo(array, arrayIndex);
        }

        public event EventHandler Changed
        {
            // Lock-free subscribe: a combined delegate is built from a snapshot and swapped in
            // only if the field still holds that snapshot. If another thread changed the field
            // meanwhile, CompareExchange returns the newer value and the loop retries with it.
            add
            {
                EventHandler handler2;
                EventHandler _Changed = this._Changed;
                do
                {
                    handler2 = _Changed;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                    _Changed = Interlocked.CompareExchange<EventHandler>(ref this._Changed, handler3, handler2);
                }
                while (_Changed != handler2);
            }
            remove
            {
                EventHandler handler2;
                EventHandler _Changed = this._Changed;
                do
                {
                    handler2 = _Changed;
                    // Same compare-and-swap loop as add; removing a handler that is not subscribed
                    // leaves the invocation list as it was.
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                    _Changed = Interlocked.CompareExchange<EventHandler>(ref this._Changed, handler3, handler2);
                }
                while (_Changed != handler2);
            }
        }

        protected virtual void OnChanged(EventArgs e)
        {
            if (this._Changed != null)
            {
                // Handlers receive the collection, not an item, as sender.
                this._Changed(this, e);
            }
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            // An item's change is forwarded with the collection as sender and empty arguments, so
            // handlers learn that something changed but not which item.
            this.OnChanged(EventArgs.Empty);
        }

        public XmlSchema GetSchema()
        {
            // Returning null follows the IXmlSerializable convention of supplying no schema.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // An empty LabelAreas element holds no items. Returning here keeps the loop from
            // reading past the end of it.
            if (reader.IsEmptyElement)
            {
                return;
            }

            // Items are added to whatever is already present and raise Changed each time. The loop
            // stops at the closing LabelAreas tag or at the end of input.
            while (reader.Read())
            {
                // LabelArea.ReadXml reads its attributes and at most its DataSource element, so it
                // is safe on both self-closing and open elements. End tags are skipped here.
                if (reader.Name == "LabelArea" && reader.NodeType != XmlNodeType.EndElement)
                {
                    LabelArea item = new LabelArea();
                    item.ReadXml(reader);
                    // Add hooks the item and raises Changed once for each item read.
                    this.Add(item);
                    continue;
                }

                if (reader.Name == "LabelAreas" && reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Items are written in list order inside one LabelAreas element; an empty collection
            // writes an empty element, which ReadXml returns from at once.
            writer.WriteStartElement("LabelAreas");
            for (int i = 0; i < this._Items.Count; i++)
            {
                LabelArea area = this._Items[i];
                area.WriteXml(writer);
            }
            writer.WriteEndElement();
        }
    }
}
