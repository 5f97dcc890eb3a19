using System;
using System.Reflection;
using System.ComponentModel;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread;
using Serializer = FarPoint.Win.Spread.Serializer;

/// <summary>
/// Specifies a collection of style properties.
/// </summary>
[Serializable()]
internal class StyleInfoCollection : System.Collections.ICollection, System.Collections.IEnumerable, System.Collections.IList, FarPoint.Win.ICanSerializeXml, FarPoint.Win.ISerializeSupport
{
	/// <summary>
	/// Backing store for the entries. It stays null until the first Add, Insert or indexed set, and
	/// Clear puts it back to null, so every member treats null as an empty collection.
	/// </summary>
	private SparseArray2 style;

	[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Performance" , "CA1806:DoNotIgnoreMethodResults" , MessageId="FarPoint.Win.Serializer.SerializeObject(System.Object,System.String,System.IO.TextWriter,System.Reflection.Assembly)", Justification="need to call SerializeObject; don't care about return value")]
	public bool Serialize(XmlTextWriter xmlWriter)
	{
		foreach (FarPoint.Win.Spread.StyleInfo styleInfo in this)
		{
			// Each entry is written as its own "Style" element. Deserialize looks for that element
			// name, so the two must change together.
			Serializer.SerializeObject(styleInfo, "Style", xmlWriter, Assembly.GetExecutingAssembly());
		}
		return true;
	}

	
	[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Performance" , "CA1800:DoNotCastUnnecessarily", MessageId="System.Xml.XmlReader.IsEmptyElement", Justification="don't need XmlNodeReader, which is slower"), System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Performance" , "CA1806:DoNotIgnoreMethodResults" , MessageId="FarPoint.Win.Serializer.CreateObjectInstanceAndDeserialize(System.Xml.XmlNodeReader,System.Type)", Justification="don't care about return value")]
	public bool Deserialize(XmlNodeReader xmlReader)
	{
		// When this is false, the reader is already sitting on the next node after an extracted
		// "Style" element, so the loop must not call Read again or it would skip that node.
		bool returnFlag = true;

		// An empty element such as <Styles/> has no children, and reading on would step past the
		// end of this collection's own element.
		if (xmlReader.IsEmptyElement)
		{
			return true;
		}

		while (true)
		{
			if (returnFlag)
			{
				if (!xmlReader.Read())
				{
					break;
				}
			}
			else
			{
				returnFlag = true;
			}

			System.Xml.XmlNodeType nodeType = xmlReader.NodeType;
			if ((nodeType == System.Xml.XmlNodeType.Element))
			{
				if (xmlReader.Name.Equals("Style"))
				{
					// ExtractNode moves the reader past the whole "Style" element. Nothing is
					// added when deserialization yields null.
					var _style = (StyleInfo)Serializer.CreateObjectInstanceAndDeserialize(FarPoint.Win.Serializer.ExtractNode(xmlReader), typeof(StyleInfo));
					if (_style != null)
					{
						this.Add (_style);
					}
					// Keep the node the reader now points at; the next pass examines it without
					// reading further.
					returnFlag = false;
				}
			}
		}
		return true;
	}


	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool CanSerializeXml
	{
		get
		{
			// One entry that cannot serialize makes the whole collection report false. An empty
			// collection reports true.
			foreach (FarPoint.Win.Spread.StyleInfo styleInfo in this)
			{
				if (!styleInfo.CanSerializeXml)
				{
					return false;
				}
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Gets the number of items in the collection.
	/// </summary>
	public virtual int Count
	{
		get 
		{
			if (style == null)
			{
				return 0;
			}
			// The count is the populated end of the sparse store, not its allocated Length. Add
			// grows Length in steps of 10, so Length is usually larger than the count.
			return style.PopulatedEnd;
		}
	}

	/// <summary>
	/// Copies the items of the collection to an array.
	/// </summary>
	/// <param name="array">An Array that indicates the contents of the collection.</param>
	/// <param name="index">The index location to copy the collection.</param>
	public virtual void CopyTo(System.Array array, int index)
	{
		if (array == null)
		{
			throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullOrEmptyArrayArgument"));
		}
		if (array.Rank != 1)
		{
			throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidArrayRank"), array.Rank.ToString()));
		}
		// The index >= array.Length test runs before the negative-index test, so a negative index
		// can raise ArgumentException here instead of IndexOutOfRangeException.
		if (index >= array.Length || this.Count - index > array.Length)
		{
			throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InsufficientArrayLength"), array.Length.ToString(), this.Count.ToString()));
		}
		if (index < 0)
		{
			throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex4"), index.ToString()));
		}
		if (style == null)
		{
			return;
		}
		try
		{
			int limit = style.PopulatedEnd;
			// Element i goes to array position index + i. Index is the offset in the destination,
			// and every entry is copied.
			for(int i = 0;i<limit ;i++ )
			{
				// SetValue throws InvalidCastException if the array's element type cannot hold a
				// StyleInfo; the catch below rethrows it unchanged.
				array.SetValue(style[i], index + i);
			}
		}
		catch
		{
			throw;
		}
	}

	/// <summary>
	/// Gets whether the collection is synchronized.
	/// </summary>
	public virtual bool IsSynchronized
	{
		get 
		{
			return false;
		}
	}

	/// <summary>
	/// Gets the collection to synchronize.
	/// </summary>
	object System.Collections.ICollection.SyncRoot
	{
		get
		{
			return this;
		}
	}

	/// <summary>
	/// Gets an object that can be used to synchronize access to the collection.
	/// </summary>
	public virtual StyleInfoCollection SyncRoot
	{
		get
		{
			return this;
		}
	}

	#region IList
	/// <summary>
	/// Gets whether the array has a fixed size.
	/// </summary>
	public bool IsFixedSize
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Gets whether the array is read-only.
	/// </summary>
	public bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Gets or sets the item at a specified index within the collection.
	/// </summary>
	object System.Collections.IList.this[int index] 
	{
		get
		{
			return this[index];
		}
		set
		{
			// don't catch error; ensure that it is what was expected
			if (value is StyleInfo)
			{
				this[index] = (StyleInfo) value;
				return;
			}
			// A null value fails the type test, and then value.GetType() throws
			// NullReferenceException instead of this ArgumentException.
			throw new ArgumentException(String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.StyleInfoRequired"), value.GetType().ToString()));
		}
	}

	/// <summary>
	///  Gets or sets the item at a specified index within the collection.
	/// </summary>
	public virtual FarPoint.Win.Spread.StyleInfo this[int index] 
	{
		get
		{
			if (0 <= index && index < Count)
			{
				return (FarPoint.Win.Spread.StyleInfo)this.style[index];
			}
			throw new IndexOutOfRangeException (SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5") + index.ToString());
		}
		set
		{
			// Only existing slots can be replaced, so an index equal to Count throws. Use Add or
			// Insert to grow the collection.
			if (0 <= index && index < Count)
			{
				if (this.style == null)
				{
					// Cannot run, because Count is 0 when the store is null and the range check
					// above has already failed.
					this.style = new SparseArray2(10);
				}
				this.style[index] = value;
				return;
			}
			throw new IndexOutOfRangeException (SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5") + index.ToString());
		}
	}

	/// <summary>
	/// Adds an item to the collection.
	/// </summary>
	/// <param name="newStyle">The <see cref="StyleInfo"/>to add to the collection.</param>
	int System.Collections.IList.Add (object newStyle)
	{
		// don't catch error; ensure that it is what was expected
		if (newStyle is StyleInfo)
		{
			return Add((StyleInfo) newStyle);
		}
		// A null argument reaches GetType() and throws NullReferenceException.
		throw new ArgumentException(String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.StyleInfoRequired"), newStyle.GetType().ToString()));
	}

	/// <summary>
	/// Adds an item array to the collection.
	/// </summary>
	/// <param name="newStyles">The <see cref="StyleInfo"/> array to add to the collection.</param>
	public virtual void AddRange (StyleInfo[] newStyles)
	{
		if (newStyles == null)
			throw new ArgumentNullException("styles");
		try
		{
			// Items are added one at a time. A null entry throws partway through, and the items
			// added before it stay in the collection.
			foreach(StyleInfo style in newStyles)
			{
				this.Add(style);
			}
		}
		catch
		{
			throw;
		}
	}

	/// <summary>
	/// Adds an item to the collection.
	/// </summary>
	/// <param name="newStyle">The <see cref="FarPoint.Win.Spread.StyleInfo"/> to add to the collection.</param>
	public virtual int Add(StyleInfo newStyle)
	{
		if (newStyle == null)
		{
			throw new ArgumentNullException("style");
		}
		// The new entry goes at the populated end. Example: with 10 entries and Length 10, Length
		// becomes 20 and the item lands at index 10.
		int index = Count;
		if (style == null)
		{
			this.style = new SparseArray2(10);
		}
		else if (index == style.Length)
		{
			style.Length += 10;
		}
		// The return value is the index where the item was stored.
		this.style[index] = newStyle;
		return index;
	}

	/// <summary>
	/// Clears the collection.
	/// </summary>
	public virtual void Clear()
	{
		// This drops the store completely. The next Add allocates a fresh one with capacity 10.
		this.style = null;
	}

	/// <summary>
	/// Determines whether the collection contains a specific value.
	/// </summary>
	/// <param name="item">The item to be evaluated.</param>
	/// <returns>True if the collection contains the item; false if not.</returns>
	bool System.Collections.IList.Contains(object item)
	{
		// don't catch error; ensure that it is what was expected
		return (item is StyleInfo) && this.Contains((StyleInfo)item);
	}

	/// <summary>
	/// Determines whether the collection contains a specific value.
	/// </summary>
	/// <param name="item">The item to be evaluated.</param>
	/// <returns>True if the collection contains the item; false if not.</returns>
	public virtual bool Contains(StyleInfo item)
	{
		return (this.IndexOf(item) > -1);
	}

	/// <summary>
	/// Determines whether the collection contains a specific value.
	/// </summary>
	/// <param name="item">The item to be evaluated</param>
	/// <returns>An Int32 that is greater than or equal to zero if the collection contains the item; -1 if not.</returns>
	int System.Collections.IList.IndexOf(object item)
	{
		// don't catch error; ensure that it is what was expected
		if (item is StyleInfo)
		{
			return this.IndexOf((StyleInfo)item);
		}
		return - 1;
	}

	/// <summary>
	/// Determines whether the collection contains a specific value.
	/// </summary>
	/// <param name="item">The item to be evaluated</param>
	/// <returns>An Int32 that is greater than or equal to zero if the collection contains the item; -1 if not.</returns>
	public virtual int IndexOf(StyleInfo item)
	{
		if (style == null)
		{
			return -1;
		}
		// Lookup is delegated to SparseArray2.IndexOf, so this code does not decide how matches
		// are compared.
		return style.IndexOf (item);
	}
	
	/// <summary>
	/// Inserts an item in the collection.
	/// </summary>
	/// <param name="index">The index location at which to insert the item.</param>
	/// <param name="item">The <see cref="StyleInfo"/> to insert in the collection.</param>
	void System.Collections.IList.Insert(int index, object item)
	{
		// don't catch error; ensure that it is what was expected
		if (item is StyleInfo)
		{
			this.Insert(index, (StyleInfo)item);
			return;
		}
		throw new ArgumentException(String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.StyleInfoRequired"), item.GetType().ToString()));
	}

	/// <summary>
	/// Inserts an item in the collection.
	/// </summary>
	/// <param name="index">The index location at which to insert the item.</param>
	/// <param name="item">The <see cref="StyleInfo"/> to insert in the collection.</param>
	public virtual void Insert(int index, StyleInfo item)
	{
		int limit = Count;
		// index == Count is allowed and appends at the end.
		if (0 <= index && index <= limit)
		{
			if (style == null)
			{
				this.style = new SparseArray2(10);
			}
			// This opens one slot at index and shifts the later entries up before the item is
			// stored. A null item is not rejected here.
			this.style.Insert (index, 1);
			this.style[index] = item;
			return;
		}
		throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
	}
	
	/// <summary>
	/// Removes a definitively identified item from the collection.
	/// </summary>
	/// <param name="item">The <see cref="StyleInfo"/> to remove from the collection.</param>
	void System.Collections.IList.Remove(object item)
	{
		// don't catch error; ensure that it is what was expected
		if (item is StyleInfo)
		{
			this.Remove((StyleInfo)item);
			return;
		}
		throw new ArgumentException(String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.StyleInfoRequired"), item.GetType().ToString()));
	}

	/// <summary>
	/// Removes a definitively identified item from the collection.
	/// </summary>
	/// <param name="item">Item to remove from the collection.</param>
	public virtual void Remove(StyleInfo item)
	{
		int index = this.IndexOf(item);
		if (index > -1)
		{
			this.RemoveAt(index);
		}
	}

	/// <summary>
	/// Removes the item at the specified index.
	/// </summary>
	/// <param name="index">The index of the item to remove.</param>
	public virtual void RemoveAt(int index)
	{
		int limit = Count;
		// The upper bound includes Count itself, unlike the indexer. RemoveAt on an empty
		// collection reaches RemoveRange while the store is null.
		if (0 <= index && index <= limit)
		{
			this.style.RemoveRange (index, 1);
			return;
		}
		throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
	}

	#endregion

	#region IEnumerable

	/// <summary>
	/// Gets an enumerator to use to iterate through the collection.
	/// </summary>
	/// <returns>The enumerator to use to iterate through the collection.</returns>
	public virtual System.Collections.IEnumerator GetEnumerator ()
	{
		if (style == null)
		{
			return ((new StyleInfo[0]).GetEnumerator());
		}
		// The enumerator comes from SparseArray2.GetReverseEnumerator. Serialize, CanSerializeXml
		// and foreach all visit entries in the order it yields.
		return this.style.GetReverseEnumerator ();
	}
	#endregion
}
