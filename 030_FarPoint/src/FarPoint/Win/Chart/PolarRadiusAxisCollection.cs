/*
 * Keeps an ordered list of PolarRadiusAxis objects and exposes it through the generic and
 * non-generic list and collection interfaces, with XML reading and writing. Every axis that enters
 * the list gets the collection's _OnItemChanged handler attached. The indexer setter, Remove,
 * RemoveAt and Clear detach that handler from any axis they take out. As a result, an edit inside
 * any held axis surfaces as this collection's Changed event. The mutating members raise Changed
 * after the list is updated, and the non-generic members cast and forward to the typed ones.
 * WriteXml wraps the axes in a PolarRadiusAxes element, and that end tag is what ReadXml stops on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// PolarRadiusAxisCollection class.
	/// </summary>
	[Serializable]
    [DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.PolarRadiusAxisCollectionCodeDomSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class PolarRadiusAxisCollection : System.Collections.ICollection,
		System.Collections.IEnumerable, 
		System.Collections.Generic.ICollection<PolarRadiusAxis>,
		System.Collections.Generic.IEnumerable<PolarRadiusAxis>,
		System.Collections.IList,
		System.Collections.Generic.IList<PolarRadiusAxis>,
		IXmlSerializable 
	{
		/// <summary>
		/// Axes held by the collection.
		/// </summary>
		private System.Collections.Generic.List<PolarRadiusAxis> _list;

		/// <summary>
		/// PolarRadiusAxisCollection constructor.
		/// </summary>
		internal PolarRadiusAxisCollection()
		{
			_list = new System.Collections.Generic.List<PolarRadiusAxis>();
		}
		/// <summary>
		/// PolarRadiusAxisCollection constructor.
		/// </summary>
		/// <param name="collection"></param>
		internal PolarRadiusAxisCollection(PolarRadiusAxisCollection collection)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");
			_list = new System.Collections.Generic.List<PolarRadiusAxis>();
			for (int i = 0; i < collection._list.Count; i++)
			{
				// Each source axis goes through the PolarRadiusAxis copy constructor, so the new
				// collection holds its own axis objects rather than the source's. Each new axis is
				// subscribed so that its edits reach this collection.
				PolarRadiusAxis item = new PolarRadiusAxis(collection._list[i]);
				_list.Add(item);
				item.Changed += 
					new EventHandler(_OnItemChanged);
			}			
		}

        [Browsable(false)]
		public int Count
		{
			get
			{
				return _list.Count;
			}
		}

		bool System.Collections.IList.IsFixedSize
		{
			get 
			{
				return false;
			}
		}

		bool System.Collections.Generic.ICollection<PolarRadiusAxis>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		bool System.Collections.IList.IsReadOnly
		{
			get 
			{
				return false;
			}
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get 
			{
				// Synchronization state and SyncRoot are taken from the inner List, so locking on
				// SyncRoot locks the same object the list itself reports.
				return ((System.Collections.ICollection)_list).IsSynchronized;
			}
		}
		
		object System.Collections.ICollection.SyncRoot
		{
			get 
			{
				return ((System.Collections.ICollection)_list).SyncRoot;
			}
		}
		
		/// <summary>
		/// Item property.
		/// </summary>
		public PolarRadiusAxis this[int index]
		{
			get
			{
				return _list[index];
			}
			set
			{
				// Check for null values in collection
                if (_list[index] != value)
                {
                    // The list never holds null, so a null value always differs from the stored
                    // entry and always throws here. Assigning the entry already stored skips the
                    // whole block and raises no event.
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    // The old axis is detached before it is replaced; otherwise an axis no longer
                    // in the list would keep raising this collection's Changed event.
                    _list[index].Changed -=
                        new EventHandler(_OnItemChanged);
                    _list[index] = value;
                    _list[index].Changed +=
                        new EventHandler(_OnItemChanged);
                    OnChanged(EventArgs.Empty);
                }
			}
		}

		object System.Collections.IList.this[int index]
		{
			get 
			{
				return this[index];
			}
			set 
			{
				// A value that is not a PolarRadiusAxis throws InvalidCastException. Null passes
				// the cast and is then rejected by the typed setter.
				this[index] = (PolarRadiusAxis)value;
			}
		}
		
		/// <summary>
		/// Add method.
		/// </summary>
		public void Add(PolarRadiusAxis item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			_list.Add(item);
			item.Changed += 
				new EventHandler(_OnItemChanged);
			OnChanged(EventArgs.Empty);
		}

		int System.Collections.IList.Add(object value)
		{
			this.Add((PolarRadiusAxis)value);
			// The item is appended, so its index is Count - 1. With three axes, adding a fourth
			// gives Count 4 and returns 3.
			return this.Count - 1;
		}
		
		/// <summary>
		/// AddRange method.
		/// </summary>
		public void AddRange(
			PolarRadiusAxis[] items
			)
		{
			if (items == null)
				throw new ArgumentNullException("items");
			// An empty array adds nothing and returns before Changed is raised.
			if (items.Length == 0)
				return;
			// Every element is checked before any is added, so a null anywhere in the array throws
			// with the collection left unchanged.
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] == null)
					throw new ArgumentNullException("items");
			}
			// Items are added and subscribed one by one, and Changed is raised only once for the
			// whole batch.
			for (int i = 0; i < items.Length; i++)
			{
				_list.Add(items[i]);
				items[i].Changed += 
					new EventHandler(_OnItemChanged);
			}
			OnChanged(EventArgs.Empty);
		}
		
		/// <summary>
		/// Insert method
		/// </summary>
		public void Insert(int index, PolarRadiusAxis item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			_list.Insert(index, item);
			item.Changed += 
				new EventHandler(_OnItemChanged);
			OnChanged(EventArgs.Empty);
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			this.Insert(index, (PolarRadiusAxis)value);
		}
		
		/// <summary>
		/// InsertRange method
		/// </summary>
		public void InsertRange(
			int index, 
			PolarRadiusAxis[] items
			)
		{
			if (items == null)
				throw new ArgumentNullException("items");
			if (items.Length == 0)
				return;
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] == null)
					throw new ArgumentNullException("items");
			}
			for (int i = 0; i < items.Length; i++)
			{
				// Offsetting by i keeps the array's order. Inserting [a, b] at index 2 puts a at 2
				// and b at 3, and the element formerly at 2 moves to 4.
				_list.Insert(index + i, items[i]);
				items[i].Changed += 
					new EventHandler(_OnItemChanged);
			}
			OnChanged(EventArgs.Empty);
		}
		
		/// <summary>
		/// Clear method.
		/// </summary>
		public void Clear()
		{
			// Handlers are detached before the list is emptied, because afterwards the axes are no
			// longer reachable from here.
			foreach (PolarRadiusAxis axis in _list)
			{
				axis.Changed -= 
					new EventHandler(_OnItemChanged);
			}
			_list.Clear();
			OnChanged(EventArgs.Empty);
		}
		
		/// <summary>
		/// Remove method
		/// </summary>
		public bool Remove(PolarRadiusAxis item)
		{
			// The handler is detached and Changed is raised whether or not the item was in the
			// list; the return value tells whether anything was removed.
			item.Changed -= 
				new EventHandler(_OnItemChanged);
			bool result = _list.Remove(item);
			OnChanged(EventArgs.Empty);
			return result;
		}

		void System.Collections.IList.Remove(object value)
		{
			this.Remove((PolarRadiusAxis)value);
		}
		
		/// <summary>
		/// RemoveAt method.
		/// </summary>
		public void RemoveAt(int index)
		{
			// The entry is read before RemoveAt so its handler can be detached. An out-of-range
			// index throws from the indexer before anything changes.
			_list[index].Changed -= 
				new EventHandler(_OnItemChanged);
			_list.RemoveAt(index);
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// GetEnumerator method.
		/// </summary>
		public System.Collections.Generic.IEnumerator<PolarRadiusAxis> GetEnumerator()
        {
            return ((System.Collections.Generic.IEnumerable<PolarRadiusAxis>)_list).GetEnumerator();
		}
		
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((System.Collections.IEnumerable)_list).GetEnumerator();
		}
		
		/// <summary>
		/// Contains method.
		/// </summary>
		public bool Contains(PolarRadiusAxis item)
		{
			return _list.Contains(item);
		}

		bool System.Collections.IList.Contains(object value)
		{
			return ((System.Collections.IList)_list).Contains(value);
		}

		/// <summary>
		/// IndexOf method.
		/// </summary>
		public int IndexOf(PolarRadiusAxis item)
		{
			return _list.IndexOf(item);
		}

		int System.Collections.IList.IndexOf(object value)
		{
			return ((System.Collections.IList)_list).IndexOf(value);
		}

        /// <summary>
        /// CopyTo method.
        /// </summary>
        public void CopyTo(
            PolarRadiusAxis[] array, 
            int arrayIndex
            )
        {
            _list.CopyTo(array, arrayIndex);
        }
		void System.Collections.ICollection.CopyTo(
			System.Array array, 
			int arrayIndex
			)
		{
			((System.Collections.ICollection)_list).CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Changed event
		/// </summary>
        [NonSerialized]
        private EventHandler _changed;

        public event EventHandler Changed
        {
            add
            {
                EventHandler newChangedDelegate = null;
                EventHandler oldChangedDelegate, currentDelegate = _changed;
                // Lock-free subscription: the combined delegate is published only if _changed
                // still holds the value it was built from. If another thread replaced it
                // meanwhile, CompareExchange returns the newer value and the loop rebuilds from
                // that.
                do
                {
                    oldChangedDelegate = currentDelegate;
                    newChangedDelegate = (EventHandler)Delegate.Combine(oldChangedDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange(ref _changed, newChangedDelegate, oldChangedDelegate);
                } while (currentDelegate != oldChangedDelegate);
            }
            remove
            {
                EventHandler newChangedDelegate = null;
                EventHandler oldChangedDelegate, currentDelegate = _changed;
                // Same compare-and-swap retry as add, using Delegate.Remove; removing a handler
                // that was never added leaves the delegate unchanged.
                do
                {
                    oldChangedDelegate = currentDelegate;
                    newChangedDelegate = (EventHandler)Delegate.Remove(oldChangedDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange(ref _changed, newChangedDelegate, oldChangedDelegate);
                } while (currentDelegate != oldChangedDelegate);
            }
        }
		
		/// <summary>
		/// OnChanged method.
		/// </summary>
		protected virtual void OnChanged(EventArgs e)
		{
			// Raises Changed with this collection as sender; with no subscribers nothing happens.
			if (_changed != null)
				_changed(this, e);
		}
		
		/// <summary>
		/// _OnItemChanged handler.
		/// notify by changed collection to chart control.
		/// </summary>
		private void _OnItemChanged(
			object sender,
			EventArgs e)
		{
			// A change inside any held axis is reported as a change of the collection, with empty
			// arguments instead of the axis's own.
			OnChanged(EventArgs.Empty);
		}

		#region IXmlSerializable メンバ

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// An empty PolarRadiusAxes element has no children and no separate end tag, so reading
			// stops at once.
			if (reader.IsEmptyElement)
				return;

			while (reader.Read())
			{
				// Each start tag named PolarRadiusAxis becomes a new axis that reads its own
				// content; nodes with other names are passed over by the loop.
				if (reader.Name == "PolarRadiusAxis"
					&& reader.NodeType != XmlNodeType.EndElement)
				{
					PolarRadiusAxis axis = new PolarRadiusAxis();
					((IXmlSerializable)axis).ReadXml(reader);
					// Axes are appended to whatever the collection already holds, and Add raises
					// Changed for each one.
					this.Add(axis);
				}
				// custom elementエンド
				else if (reader.Name == "PolarRadiusAxes"
					&& reader.NodeType == XmlNodeType.EndElement)
				{
					// The closing PolarRadiusAxes tag ends this collection's part of the document,
					// leaving the reader for the caller to continue.
					break;
				}
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			// Axes are written in list order inside the PolarRadiusAxes wrapper that ReadXml
			// treats as its end marker, so a read restores the same order.
			writer.WriteStartElement("PolarRadiusAxes");
			for (int i = 0; i < _list.Count; ++i)
			{
				PolarRadiusAxis axis = _list[i];
				((IXmlSerializable)axis).WriteXml(writer);
			}
			writer.WriteEndElement();
		}
		#endregion
	}
}
