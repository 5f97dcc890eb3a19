using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using FarPoint.Win.Chart;
namespace FarPoint.Win.Chart
{
	#region RadarValueAxisCollection class

	/// <summary>Represents a collection of the <see cref="RadarValueAxis"/> objects.</summary>
	[System.Serializable]
	[System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.RadarValueAxisCollectionCodeDomSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class RadarValueAxisCollection : System.Collections.ICollection, System.Collections.IEnumerable, System.Collections.Generic.ICollection<RadarValueAxis>, System.Collections.Generic.IEnumerable<RadarValueAxis>, System.Collections.IList, System.Collections.Generic.IList<RadarValueAxis>, System.Xml.Serialization.IXmlSerializable
	{
		/// <summary>
		/// Holds the axes in display order; every axis in it has OnAxisChanged subscribed to its
		/// Changed event, and each mutator keeps that pairing.
		/// </summary>
		private List<RadarValueAxis> axes;
		/// <summary>
		/// Kept out of binary serialization so that listeners are not serialized along with the
		/// axes.
		/// </summary>
		[NonSerialized]
		private EventHandler changed;

		#region constructor
		/// <summary>Initializes a new instance of the collection.</summary>
		internal RadarValueAxisCollection()
		{
			this.axes = new List<RadarValueAxis>();
		}

		/// <summary>Initializes a new instance of the collection by copying the specified collection.</summary>
		/// <param name="collection">The collection to be copied.</param>
		/// <remarks>Sub-objects are also copied.</remarks>
		internal RadarValueAxisCollection(RadarValueAxisCollection collection)
		{
			// Checked before anything is built so a null source fails at once rather than with a
			// null reference inside the loop.
			if (collection == null)
			{
				throw new System.ArgumentNullException("collection");
			}
			this.axes = new List<RadarValueAxis>();
			for (int i = 0; i < collection.axes.Count; i++)
			{
				// Each axis is copied, so later edits to the source axes do not reach this
				// collection and its listener is attached only to its own copies.
				RadarValueAxis item = new RadarValueAxis(collection.axes[i]);
				this.axes.Add(item);
				item.Changed += new System.EventHandler(OnAxisChanged);
			}
		}
		#endregion constructor

		#region Count
		/// <summary>Gets the number of the <see cref="RadarValueAxis"/> objects contained in the collection.</summary>
		[System.ComponentModel.Browsable(false)]
		public int Count
		{
			get
			{
				return this.axes.Count;
			}
		}
		#endregion Count

		#region IsFixedSize
		bool System.Collections.IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}
		#endregion IsFixedSize

		#region IsReadOnly
		bool System.Collections.Generic.ICollection<RadarValueAxis>.IsReadOnly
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
		#endregion IsReadOnly

		#region IsSynchronized
		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				return ((System.Collections.ICollection)this.axes).IsSynchronized;
			}
		}
		#endregion IsSynchronized

		#region SyncRoot
		object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return ((System.Collections.ICollection)this.axes).SyncRoot;
			}
		}
		#endregion SyncRoot

		#region indexer
		/// <summary>Gets or sets the <see cref="RadarValueAxis"/> object at the specified index.</summary>
		/// <returns>The <see cref="RadarValueAxis"/> object at the specified index.</returns>
		public RadarValueAxis this[int index]
		{
			get
			{
				return this.axes[index];
			}
			set
			{
				// Assigning the element already at this index does nothing and raises no change
				// notice; the null check sits inside this branch, so a null is only rejected when
				// it would replace an existing axis.
				if (this.axes[index] != value)
				{
					if (value == null)
					{
						throw new System.ArgumentNullException("value");
					}
					// Unsubscribe from the outgoing axis before replacing it so that later changes
					// to it no longer raise this collection's Changed event.
					this.axes[index].Changed -= new System.EventHandler(OnAxisChanged);
					this.axes[index] = value;
					this.axes[index].Changed += new System.EventHandler(OnAxisChanged);
					this.OnChanged(System.EventArgs.Empty);
				}
			}
		}
		#endregion indexer

		#region System.Collections.IList.this
		object System.Collections.IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = (RadarValueAxis)value;
			}
		}
		#endregion System.Collections.IList.this

		#region Add
		/// <summary>Adds a <see cref="RadarValueAxis"/> object to the end of the collection.</summary>
		/// <param name="item">The <see cref="RadarValueAxis"/> object to be added to the end of the collection.</param>
		public void Add(RadarValueAxis item)
		{
			if (item == null)
			{
				throw new System.ArgumentNullException("item");
			}
			this.axes.Add(item);
			item.Changed += new System.EventHandler(OnAxisChanged);
			this.OnChanged(System.EventArgs.Empty);
		}
		#endregion Add

		#region System.Collections.IList.Add
		int System.Collections.IList.Add(object value)
		{
			this.Add((RadarValueAxis)value);
			// The new axis is always appended, so its index is the last one.
			return this.Count - 1;
		}
		#endregion System.Collections.IList.Add

		#region AddRange
		/// <summary>Adds the elements of an <see cref="RadarValueAxis"/> object array to the end of the collection.</summary>
		/// <param name="items">The array whose elements are to be added to the end of the collection.</param>
		public void AddRange(RadarValueAxis[] items)
		{
			if (items == null)
			{
				throw new System.ArgumentNullException("items");
			}
			if (items.Length != 0)
			{
				// Every element is checked before any is added, so a null anywhere leaves the
				// collection unchanged instead of half filled.
				for (int i = 0; i < items.Length; i++)
				{
					if (items[i] == null)
					{
						throw new System.ArgumentNullException("items");
					}
				}
				for (int i = 0; i < items.Length; i++)
				{
					this.axes.Add(items[i]);
					items[i].Changed += new System.EventHandler(OnAxisChanged);
				}
				// A single notice is raised for the whole batch; an empty array raises none.
				this.OnChanged(System.EventArgs.Empty);
			}
		}
		#endregion AddRange

		#region Insert
		/// <summary>Inserts an element into the collection at the specified index.</summary>
		/// <param name="index">The zero-based index at which the <see cref="RadarValueAxis"/> object should be inserted.</param>
		/// <param name="item">The <see cref="RadarValueAxis"/> object to insert.</param>
		public void Insert(int index, RadarValueAxis item)
		{
			if (item == null)
			{
				throw new System.ArgumentNullException("item");
			}
			this.axes.Insert(index, item);
			item.Changed += new System.EventHandler(OnAxisChanged);
			this.OnChanged(System.EventArgs.Empty);
		}
		#endregion Insert

		#region System.Collections.IList.Insert
		void System.Collections.IList.Insert(int index, object value)
		{
			this.Insert(index, (RadarValueAxis)value);
		}
		#endregion System.Collections.IList.Insert

		#region InsertRange
		/// <summary>Inserts the elements of an <see cref="RadarValueAxis"/> object array into the collection at the specified index.</summary>
		/// <param name="index">The zero-based index at which the <see cref="RadarValueAxis"/> object should be inserted.</param>
		/// <param name="items">The array whose elements are to be inserted.</param>
		public void InsertRange(int index, RadarValueAxis[] items)
		{
			if (items == null)
			{
				throw new System.ArgumentNullException("items");
			}
			if (items.Length != 0)
			{
				for (int i = 0; i < items.Length; i++)
				{
					if (items[i] == null)
					{
						throw new System.ArgumentNullException("items");
					}
				}
				for (int i = 0; i < items.Length; i++)
				{
					// Offsetting by i keeps the inserted axes in the array's order; for example,
					// inserting [a, b] at 2 puts a at 2 and b at 3.
					this.axes.Insert(index + i, items[i]);
					items[i].Changed += new System.EventHandler(OnAxisChanged);
				}
				// As with AddRange, one notice covers the whole batch and an empty array raises
				// none.
				this.OnChanged(System.EventArgs.Empty);
			}
		}
		#endregion InsertRange

		#region Clear
		/// <summary>Removes all items from the collection.</summary>
		public void Clear()
		{
			// Detach every axis before clearing so that removed axes cannot raise this
			// collection's Changed event later. A notice is raised even when the collection was
			// already empty.
			foreach (RadarValueAxis o in this.axes)
			{
				o.Changed -= new System.EventHandler(OnAxisChanged);
			}
			this.axes.Clear();
			this.OnChanged(System.EventArgs.Empty);
		}
		#endregion Clear

		#region Remove
		/// <summary>Removes the specified <see cref="RadarValueAxis"/> from the collection.</summary>
		/// <param name="item">The <see cref="RadarValueAxis"/> object to remove from the collection.</param>
		public bool Remove(RadarValueAxis item)
		{
			// The handler is detached and a notice is raised even if the item is not in the
			// collection; a null item throws here.
			item.Changed -= new System.EventHandler(OnAxisChanged);
			bool result = this.axes.Remove(item);
			this.OnChanged(System.EventArgs.Empty);
			return result;
		}
		#endregion Remove

		#region System.Collections.IList.Remove
		void System.Collections.IList.Remove(object value)
		{
			this.Remove((RadarValueAxis)value);
		}
		#endregion System.Collections.IList.Remove

		#region RemoveAt
		/// <summary>Removes the element at the specified index of the collection.</summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		public void RemoveAt(int index)
		{
			// The handler is detached before removal while the index still refers to this axis.
			this.axes[index].Changed -= new System.EventHandler(OnAxisChanged);
			this.axes.RemoveAt(index);
			this.OnChanged(System.EventArgs.Empty);
		}
		#endregion RemoveAt

		#region GetEnumerator
		/// <summary>Returns an enumerator that can iterate through the <see cref="RadarValueAxis"/> collection.</summary>
		public System.Collections.Generic.IEnumerator<RadarValueAxis> GetEnumerator()
		{
			return this.axes.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.axes.GetEnumerator();
		}
		#endregion GetEnumerator

		#region Contains
		/// <summary>Indicates whether the <see cref="RadarValueAxis"/> object exists in the collection.</summary>
		/// <param name="item">The <see cref="RadarValueAxis"/> object in question.</param>
		public bool Contains(RadarValueAxis item)
		{
			return this.axes.Contains(item);
		}

		bool System.Collections.IList.Contains(object value)
		{
			return ((System.Collections.IList)this.axes).Contains(value);
		}
		#endregion Contains

		#region IndexOf
		/// <summary>Searches for the specified <see cref="RadarValueAxis"/> object and returns the zero-based index of the first occurrence within the entire collection.</summary>
		/// <param name="item">The <see cref="RadarValueAxis"/> object to locate in the collection.</param>
		public int IndexOf(RadarValueAxis item)
		{
			return this.axes.IndexOf(item);
		}

		int System.Collections.IList.IndexOf(object value)
		{
			return ((System.Collections.IList)this.axes).IndexOf(value);
		}
		#endregion IndexOf

		#region CopyTo
		/// <summary>Copies the entire collection to a compatible one-dimensional array, starting at the specified index of the target array.</summary>
		/// <param name="array">The one-dimensional <see cref="RadarValueAxis"/> array that is the destination of the elements copied.</param>
		/// <param name="arrayIndex">The zero-based index of the array to start copying elements from.</param>
		public void CopyTo(RadarValueAxis[] array, int arrayIndex)
		{
			this.axes.CopyTo(array, arrayIndex);
		}

		void System.Collections.ICollection.CopyTo(System.Array array, int arrayIndex)
		{
			((System.Collections.ICollection)this.axes).CopyTo(array, arrayIndex);
		}
		#endregion CopyTo

		/// <summary>Occurs when the property value is changed or any subordinate object changes.</summary>
		public event System.EventHandler Changed
		{
			add
			{
				// Lock-free update: if another thread changes the handler list between the read
				// and the write, CompareExchange returns a different delegate and the loop retries
				// with it.
				System.EventHandler handler1 = this.changed;
				System.EventHandler handler2;
				do
				{
					handler2 = handler1;
					System.EventHandler handler3 = (System.EventHandler)System.Delegate.Combine(handler2, value);
					handler1 = System.Threading.Interlocked.CompareExchange(ref this.changed, handler3, handler2);
				}
				while (handler1 != (object)handler2);
			}
			remove
			{
				// Same compare-and-swap retry as add, so concurrent removals are not lost.
				System.EventHandler handler1 = this.changed;
				System.EventHandler handler2;
				do
				{
					handler2 = handler1;
					System.EventHandler handler3 = (System.EventHandler)System.Delegate.Remove(handler2, value);
					handler1 = System.Threading.Interlocked.CompareExchange(ref this.changed, handler3, handler2);
				}
				while (handler1 != (object)handler2);
			}
		}

		/// <summary>Raises the <see cref="RadarValueAxisCollection.Changed"/> event.</summary>
		/// <param name="e">A <see cref="System.EventArgs"/> that contains event data.</param>
		protected virtual void OnChanged(System.EventArgs e)
		{
			// Reads the field twice, so a handler removed between the test and the call can still
			// be invoked with the list that is current at the time of the call.
			if ((object)this.changed != null)
			{
				this.changed(this, e);
			}
		}

		/// <summary>
		/// Forwards any single axis change as one change of the collection, so listeners only need
		/// to subscribe here.
		/// </summary>
		private void OnAxisChanged(object sender, System.EventArgs e)
		{
			this.OnChanged(System.EventArgs.Empty);
		}

		#region IXmlSerializable
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(System.Xml.XmlReader reader)
		{
			// A self-closing element holds no axes; reading past it would consume the sibling
			// nodes that follow.
			if (reader.IsEmptyElement)
			{
				return;
			}
			// Existing axes are kept; the axes that are read are appended through Add, so each one
			// is subscribed and raises its own change notice.
			while (reader.Read() == true)
			{
				// Only start tags are taken as axes; the end tag with the same name is skipped.
				if (reader.Name == "RadarValueAxis" && reader.NodeType != XmlNodeType.EndElement)
				{
					RadarValueAxis axis = new RadarValueAxis();
					((System.Xml.Serialization.IXmlSerializable)axis).ReadXml(reader);
					this.Add(axis);
				}
				else if (reader.Name == "RadarValueAxes" && reader.NodeType == XmlNodeType.EndElement)
				{
					// Stops at the closing wrapper so that nodes after it are left for the caller.
					break;
				}
			}
		}

		public void WriteXml(System.Xml.XmlWriter writer)
		{
			// The element names written here must match those that ReadXml looks for, or saved
			// charts will not load back.
			writer.WriteStartElement("RadarValueAxes");
			for (int i = 0; i < this.axes.Count; i++)
			{
				RadarValueAxis axis = this.axes[i];
				((System.Xml.Serialization.IXmlSerializable)axis).WriteXml(writer);
			}
			writer.WriteEndElement();
		}
		#endregion IXmlSerializable
	}
	#endregion RadarValueAxisCollection class
}
