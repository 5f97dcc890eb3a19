/*
 * Keeps an ordered list of GroupInfo objects and re-raises their Changed events as its own. The
 * backing ArrayList is created lazily: it stays null until the first Add, Insert or enumeration
 * and is set back to null by Clear, so each member treats null as empty. Add, Insert and the
 * indexer subscribe ChildChanged to an item, while RemoveAt, Clear and the indexer unsubscribe the
 * items they drop. The typed members do the work, and the object-based IList members check the
 * argument's type and forward to them. In XML, each item is written as one GroupInfo element and
 * read back by appending.
 */
using System;
using System.Collections;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Defines a collection of objects that represents the groups
	/// </summary>
	[Serializable()]
	[System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.GroupInfoCollectionCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[System.ComponentModel.Editor(typeof(FarPoint.Win.Spread.Design.GroupInfoCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]

	
	public class GroupInfoCollection : IEnumerable, IList, ICanSerializeXml, ISerializeSupport
	{

		#region Main 
		/// <summary>
		/// A null value means the collection is empty. Count, IndexOf and the range checks all
		/// handle null without creating the list.
		/// </summary>
		private ArrayList list;
		public GroupInfoCollection()
		{
			this.list = null;
		}
		#endregion

		#region Event interface

		#region Public
		/// <summary>
		/// Because the backing field is not serialized, subscribers to the collection are not
		/// carried along in binary serialization.
		/// </summary>
		[field: NonSerialized]
		public event SheetStyleModelEventHandler Changed;
		protected virtual void OnChanged(SheetStyleModelEventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}
		#endregion
		#endregion

		#region ICanSerializeXml Members
		/// <summary>
		/// Enumerating creates the backing list if it is null. An empty collection writes no
		/// elements.
		/// </summary>
		public bool Serialize(System.Xml.XmlTextWriter w)
		{
			foreach (GroupInfo gi in this)
			{
				Spread.Serializer.SerializeObject(gi, "GroupInfo", w, System.Reflection.Assembly.GetExecutingAssembly());
			}
			return true;
		}

		/// <summary>
		/// Each GroupInfo element is appended through Add, so items already in the collection are
		/// kept. Every append subscribes the child and raises a CellsUpdated event. Other nodes are
		/// skipped.
		/// </summary>
		public bool Deserialize(System.Xml.XmlNodeReader r)
		{
			bool doRead = true;
			

			if (r.IsEmptyElement)
				return true;

			while (doRead ? r.Read() : true)
			{
				doRead = true;

				switch (r.NodeType)
				{
					case System.Xml.XmlNodeType.Element:
						if (r.Name.Equals("GroupInfo"))
						{
							object tempObj = Spread.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(GroupInfo));
							
							if (tempObj != null)
								this.Add((GroupInfo)tempObj);
							// The helper has consumed the element, so the next pass must not call
							// Read again.
							doRead = false;
							continue;
						}
						break;

					

					case System.Xml.XmlNodeType.EndElement:
						break;
				}
			}

			return true;

		}

		public bool CanSerializeXml
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region ICollection Members

		/// <summary>
		/// This returns zero while the backing list is null.
		/// </summary>
		public virtual int Count
		{
			get
			{
				if (this.list == null)
					return 0;

				return this.list.Count;
			}
		}

		public virtual bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				return this;
			}
		}

		public virtual GroupInfoCollection SyncRoot
		{
			get
			{
				return this;
			}
		}

		public virtual void CopyTo(GroupInfo[] groupInfos, int index)
		{
			this.CopyTo((Array)groupInfos, index);
		}

		/// <summary>
		/// The checks run in this order: null array, rank, empty collection (which returns before
		/// index is looked at), available length, then negative index. For example, with Count 3
		/// and an array of length 5, index 2 passes because 3 &gt; 5 - 2 is false, so items fill
		/// slots 2 through 4. Index 3 throws ArgumentException because 3 &gt; 2.
		/// </summary>
		public virtual void CopyTo(Array array, int index)
		{
			if (array == null)
				throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullOrEmptyArrayArgument"));

			if (array.Rank != 1)
				throw new ArgumentException(string.Format((SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidArrayRank")) , array.Rank.ToString()));

			if (this.list == null || this.list.Count == 0)
				return;

			//Exception order: ArgumentException, IndexOutOfRangeException
			if (index >= array.Length || this.list.Count > array.Length - index)
				throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InsufficientArrayLength"), array.Length.ToString(), (this.list.Count + index).ToString()));
			if (index < 0)
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex4"), index.ToString()));

			try
			{
				int len = this.list.Count;
				for (int i = 0; i < len; i++)
				{
					// Array.SetValue throws InvalidCastException when the array's element type
					// cannot hold a GroupInfo.
					array.SetValue(this.list[i], index + i);
				}
			}
			catch (Exception)
			{
				throw;
			}
		}
		#endregion

		#region IList Members
		public bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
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
				// Any value that is not a GroupInfo is rejected with ArgumentException. A
				// GroupInfo is passed to the typed indexer.
				if (value is GroupInfo)
				{
					this[index] = (GroupInfo)value;
				}
				else
					throw new ArgumentException(string.Format((SpreadResources.ResourceStrings2.GetString("RalraNo.GroupInfoExpected")), value.GetType().ToString()));
			}
		}
		/// <summary>
		/// Valid indexes are 0 to Count - 1. Because Count is zero while the backing list is null,
		/// any index then throws IndexOutOfRangeException.
		/// </summary>
		public virtual GroupInfo this[int index]
		{
			get
			{
				//Exception order: IndexOutOfRangeException
				if (0 <= index && index < this.Count)
				{
					return (GroupInfo)this.list[index];
				}
				throw new IndexOutOfRangeException((SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5")) + index.ToString());
			}
			set
			{
				// Null is rejected before the index is checked. After the swap, the old item is
				// unsubscribed and the new one resubscribed, removing before adding so it never
				// holds two handlers. One ModelUpdated event with all arguments -1 follows.
				if (value == null)
					throw new ArgumentNullException("value", (SpreadResources.ResourceStrings2.GetString("RalraNo.NamedStyleCollectionCannotBeNull")));

				//Exception order: IndexOutOfRangeException
				if (0 <= index && index < this.Count)
				{
					if (this.list == null)
						this.list = new ArrayList();

					GroupInfo gi = this.list[index] as GroupInfo;
					this.list[index] = value;

					gi.Changed -= new SheetStyleModelEventHandler(ChildChanged);
					value.Changed -= new SheetStyleModelEventHandler(ChildChanged);
					value.Changed += new SheetStyleModelEventHandler(ChildChanged);

					OnChanged(new SheetStyleModelEventArgs(-1, -1, -1, -1, SheetStyleModelEventType.ModelUpdated));
				}
				else 
					throw new IndexOutOfRangeException((SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5")) + index.ToString());
			}
		}

		int IList.Add(object a)
		{
			if (a is GroupInfo)
			{
				return this.Add((GroupInfo)a);
			}
				throw new ArgumentException(string.Format((SpreadResources.ResourceStrings2.GetString("RalraNo.GroupInfoExpected")), a.GetType().ToString()));

		}

		/// <summary>
		/// Elements that are not GroupInfo, null included, are skipped without error. Each accepted
		/// item goes through Add and raises its own Changed event.
		/// </summary>
		public virtual void AddRange(System.Collections.ICollection c)
		{
			foreach (object o in c)
			{
				if (o is GroupInfo)
				{
					this.Add((GroupInfo)o);
				}
			}

		}

		/// <summary>
		/// Unlike the ICollection overload, a null element reaches Add and throws
		/// ArgumentNullException, after the elements before it have already been added.
		/// </summary>
		public virtual void AddRange(GroupInfo[] array)
		{
			foreach (GroupInfo el in array)
			{
				this.Add(el);
			}
		}

		/// <summary>
		/// The return value is Count read before appending, which is the new item's index: adding
		/// to a collection of 2 returns 2. Duplicates are allowed. Because -= runs before +=, an
		/// item added twice still holds one ChildChanged subscription and relays each change once.
		/// Add raises CellsUpdated, while Insert raises ModelUpdated.
		/// </summary>
		public virtual int Add(GroupInfo value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			int retVal = this.Count;
			if (this.list == null)
				this.list = new ArrayList();
			this.list.Add(value);

			value.Changed -= new SheetStyleModelEventHandler(ChildChanged);
			value.Changed += new SheetStyleModelEventHandler(ChildChanged);

			OnChanged(new SheetStyleModelEventArgs(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated));
			return retVal;
		}
		/// <summary>
		/// This forwards the child's event arguments unchanged, with the collection as sender.
		/// </summary>
		void ChildChanged(object sender, SheetStyleModelEventArgs e)
		{
			OnChanged(e);

		}
		/// <summary>
		/// A collection whose list is already null returns without raising an event. Otherwise
		/// every non-null item is unsubscribed, the list is dropped so Count becomes 0, and one
		/// CellsUpdated event fires.
		/// </summary>
		public virtual void Clear()
		{
			if (this.list == null)
				return;

			foreach (GroupInfo gi in list)
			{
				if (gi == null)
					continue;
				gi.Changed -= new SheetStyleModelEventHandler(this.ChildChanged);
			}


			this.list = null;
			OnChanged(new SheetStyleModelEventArgs(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated));
		}

		bool IList.Contains(object value)
		{
			return (value is GroupInfo) && Contains((GroupInfo)value);
		}
		public virtual bool Contains(GroupInfo value)
		{
			return IndexOf(value) > -1;
		}

		int IList.IndexOf(object a)
		{
			if (a is GroupInfo)
			{
				return this.IndexOf((GroupInfo)a);
			}
			return -1;
		}
		/// <summary>
		/// GroupInfo declares no Equals override, so the match is by reference and returns the
		/// first occurrence, or -1 when the list is null.
		/// </summary>
		public virtual int IndexOf(GroupInfo value)
		{
			if (this.list == null)
				return -1;

			return this.list.IndexOf(value);
		}


		void IList.Insert(int index, object a)
		{
			if (a is GroupInfo)
			{
				this.Insert(index, (GroupInfo)a);
			}
			else
			{
				throw new ArgumentException(string.Format((SpreadResources.ResourceStrings2.GetString("RalraNo.GroupInfoExpected")), a.GetType().ToString()));
			}
		}

		/// <summary>
		/// index may equal Count, which appends. For example, with Count 2 the indexes 0, 1 and 2
		/// are accepted. The -= then += keeps a single subscription, and one ModelUpdated event
		/// fires.
		/// </summary>
		public virtual void Insert(int index, GroupInfo value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			int Count = this.Count;
			//Exception order: IndexOutOfRangeException
			if (0 <= index && index <= Count)
			{
				if (this.list == null)
					this.list = new ArrayList();
				this.list.Insert(index, value);

				value.Changed -= new SheetStyleModelEventHandler(ChildChanged);
				value.Changed += new SheetStyleModelEventHandler(ChildChanged);

				OnChanged(new SheetStyleModelEventArgs(-1, -1, -1, -1, SheetStyleModelEventType.ModelUpdated));
			}
			else
				throw new IndexOutOfRangeException(string.Format((SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex2")) , index.ToString(), this.Count.ToString()));
		}

		void IList.Remove(object value)
		{
			if (value is GroupInfo)
			{
				Remove((GroupInfo)value);
			}
			else
			{
				throw new ArgumentException(string.Format((SpreadResources.ResourceStrings2.GetString("RalraNo.GroupInfoExpected")), value.GetType().ToString()));
			}
		}

		/// <summary>
		/// Only the first occurrence is removed. A value not in the collection, null included, is
		/// ignored without error.
		/// </summary>
		public virtual void Remove(GroupInfo value)
		{
			int index = this.IndexOf(value);
			if (index > -1)
				this.RemoveAt(index);
		}

		/// <summary>
		/// An out-of-range index, including any index while the list is null, throws
		/// IndexOutOfRangeException. The removed item is unsubscribed, so its later changes no
		/// longer reach this collection.
		/// </summary>
		public virtual void RemoveAt(int index)
		{
			if (0 <= index && index < this.Count)
			{
				GroupInfo gi = this.list[index] as GroupInfo;
				if (gi != null)
					gi.Changed -= new SheetStyleModelEventHandler(this.ChildChanged);
				// The event fires after the item is taken out, as in Add and Insert, so handlers see
				// the new Count and contents.
				this.list.RemoveAt(index);
				OnChanged(new SheetStyleModelEventArgs(-1, -1, -1, -1, SheetStyleModelEventType.ModelUpdated));
			}
			else
				throw new IndexOutOfRangeException(string.Format((SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex2")) , index.ToString(), this.Count.ToString()));
		}
		#endregion

		#region IEnumerable Members
		/// <summary>
		/// This creates an empty list if needed so callers always get a working enumerator. An
		/// ArrayList enumerator throws if the collection is changed while it is being used.
		/// </summary>
		public virtual IEnumerator GetEnumerator()
		{
			if (this.list == null)
				this.list = new ArrayList();
			return this.list.GetEnumerator();
		}
		#endregion

	}
}
