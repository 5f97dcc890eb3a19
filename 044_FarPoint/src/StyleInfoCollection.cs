using System;using System.Linq;
#if GCWIN || GCWEB
#nullable enable
#endif
using System.Xml;

using System.ComponentModel;

using System.Reflection;
using System.Collections;
using FarPoint.Win.Spread;

[Serializable]
internal class StyleInfoCollection : ICollection, IList, FarPoint.Win.ICanSerializeXml, FarPoint.Win.ISerializeSupport
{
	private SparseArray2 items;

	public StyleInfoCollection()
	{
		this.items = null;
	}

	public bool Serialize(System.Xml.XmlTextWriter writer)
	{
		foreach (StyleInfo style in this)
		{
			FarPoint.Win.Serializer.SerializeObject(style, "Style", writer, System.Reflection.Assembly.GetExecutingAssembly());
		}
		return true;
	}

	public bool Deserialize(System.Xml.XmlNodeReader reader)
	{
		bool flag = true;
		if (reader.IsEmptyElement)
		{
			return true;
		}
		while (true)
		{
			if (flag)
			{
				if (!reader.Read())
				{
					break;
				}
			}
			else
			{
				flag = true;
			}
			StyleInfo style;
			switch (reader.NodeType)
			{
			case XmlNodeType.Element:
				if (!reader.Name.Equals("Style"))
				{
					break;
				}
				style = (StyleInfo)FarPoint.Win.Serializer.CreateObjectInstanceAndDeserialize(FarPoint.Win.Serializer.ExtractNode(reader), typeof(StyleInfo));
				if (style!=null)
				{
					Add(style);
				}
				flag = false;
				break;
			}
		}
		return true;
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool CanSerializeXml
	{
		get
		{
			foreach (StyleInfo style in this)
			{
				if (style.CanSerializeXml)
				{
					continue;
				}
				return false;
			}
			return true;
		}
	}

	public virtual bool IsSynchronized
	{
		get
		{
			return false;
		}
	}

	object System.Collections.ICollection.SyncRoot
	{
		get
		{
			return (object)this;
		}
	}

	public virtual StyleInfoCollection SyncRoot
	{
		get
		{
			return this;
		}
	}

	public virtual void CopyTo(System.Array array, int index)
	{
		if (array == null)
		{
			throw new System.ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullOrEmptyArrayArgument"));
		}
		if (array.Rank != 1)
		{
			throw new System.ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidArrayRank"), array.Rank.ToString()));
		}
		if (index >= array.Length || Count - index > array.Length)
		{
			throw new System.ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.InsufficientArrayLength"), array.Length.ToString(), Count.ToString()));
		}
		if (index < 0)
		{
			throw new System.IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex4"), index.ToString()));
		}
		if (this.items == null)
		{
			return;
		}
		try
		{
			int num = this.items.UsedLength;
			for (int i = 0; i < num; i++)
			{
				array.SetValue(this.items[i], i + index);
			}
		}
		catch
		{
			throw;
		}
	}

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

	object System.Collections.IList.this[int index]
	{
		get
		{
			return this[index];
		}
		set
		{
			if (value is StyleInfo)
			{
				this[index] = (StyleInfo)value;
				return;
			}
			throw new System.ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.StyleInfoRequired"), value.GetType().ToString()));
		}
	}

	public virtual int Count
	{
		get
		{
			if (this.items == null)
			{
				return 0;
			}
			return this.items.UsedLength;
		}
	}

	public virtual StyleInfo this[int index]
	{
		get
		{
			if (0 <= index && index < Count)
			{
				return (StyleInfo)this.items[index];
			}
			throw new System.IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5") + index.ToString());
		}
		set
		{
			if (0 <= index && index < Count)
			{
				if (this.items == null)
				{
					this.items = new SparseArray2(10);
				}
				this.items[index] = value;
				return;
			}
			throw new System.IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5") + index.ToString());
		}
	}

	int System.Collections.IList.Add(object value)
	{
		if (value is StyleInfo)
		{
			return Add((StyleInfo)value);
		}
		throw new System.ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.StyleInfoRequired"), value.GetType().ToString()));
	}

	public virtual void AddRange(StyleInfo[] styles)
	{
		if (styles == null)
		{
			throw new System.ArgumentNullException("styles");
		}
		try
		{
			StyleInfo[] array = styles;
			for (int i = 0; i < array.Length; i++)
			{
				StyleInfo style = array[i];
				Add(style);
			}
		}
		catch
		{
			throw;
		}
	}

	public virtual int Add(StyleInfo style)
	{
		if (style==null)
		{
			throw new System.ArgumentNullException("style");
		}
		int i = Count;
		if (this.items == null)
		{
			this.items = new SparseArray2(10);
		}
		else if (i == this.items.Length)
		{
			this.items.Length += 10;
		}
		this.items[i] = style;
		return i;
	}

	public virtual void Clear()
	{
		this.items = null;
	}

	bool System.Collections.IList.Contains(object value)
	{
		return value is StyleInfo && Contains((StyleInfo)value);
	}

	public virtual bool Contains(StyleInfo style)
	{
		return IndexOf(style) > -1;
	}

	int System.Collections.IList.IndexOf(object value)
	{
		if (value is StyleInfo)
		{
			return IndexOf((StyleInfo)value);
		}
		return -1;
	}

	public virtual int IndexOf(StyleInfo style)
	{
		if (this.items == null)
		{
			return -1;
		}
		return this.items.IndexOf(style);
	}

	void System.Collections.IList.Insert(int index, object value)
	{
		if (value is StyleInfo)
		{
			Insert(index, (StyleInfo)value);
			return;
		}
		throw new System.ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.StyleInfoRequired"), value.GetType().ToString()));
	}

	public virtual void Insert(int index, StyleInfo style)
	{
		int i = Count;
		if (0 <= index && index <= i)
		{
			if (this.items == null)
			{
				this.items = new SparseArray2(10);
			}
			this.items.InsertRange(index, 1);
			this.items[index] = style;
			return;
		}
		throw new System.IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
	}

	void System.Collections.IList.Remove(object value)
	{
		if (value is StyleInfo)
		{
			Remove((StyleInfo)value);
			return;
		}
		throw new System.ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.StyleInfoRequired"), value.GetType().ToString()));
	}

	public virtual void Remove(StyleInfo style)
	{
		int i = IndexOf(style);
		if (i > -1)
		{
			RemoveAt(i);
		}
	}

	public virtual void RemoveAt(int index)
	{
		int i = Count;
		if (0 <= index && index <= i)
		{
			this.items.RemoveRange(index, 1);
			return;
		}
		throw new System.IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
	}

	public virtual System.Collections.IEnumerator GetEnumerator()
	{
		if (this.items != null)
		{
			return this.items.GetReverseEnumerator();
		}
		return new StyleInfo[0].GetEnumerator();
	}
}
