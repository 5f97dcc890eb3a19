/*
 * Holds a column's name, value type and index as one serializable value. The two-argument
 * constructor sets the index to -1, and every field can be replaced through its property.
 */
using System;

[Serializable]
internal struct ColumnInfo
{
	private string name;

	private Type valueType;

	private int index;

	public ColumnInfo(string name, Type type) : this(name, type, -1)
	{
	}

	public ColumnInfo(string name, Type type, int index)
	{
		this.name = name;
		this.valueType = type;
		this.index = index;
	}

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public Type ValueType
	{
		get
		{
			return this.valueType;
		}
		set
		{
			this.valueType = value;
		}
	}

	public int Index
	{
		get
		{
			return this.index;
		}
		set
		{
			this.index = value;
		}
	}
}
