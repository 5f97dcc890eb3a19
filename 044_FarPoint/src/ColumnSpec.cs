/*
 * Serializable value type pairing a column name and System.Type with an index; the two-argument
 * constructor stores -1 as the index, and every member is freely settable.
 */
using System;

[Serializable]
internal struct ColumnSpec {
	private string name;
	private System.Type valueType;
	private int index;

	public ColumnSpec(string name, System.Type valueType) : this(name, valueType, -1) {}
	
	public ColumnSpec(string name, System.Type valueType, int index) {
		this.name = name;
		this.valueType = valueType;
		this.index = index;
	}

    public string Name {
		get {return name;}
		set {name = value;}
	}

    public System.Type ValueType {
		get {return valueType;}
		set {valueType = value;}
	}

    public int Index {
		get {return index;}
		set {index = value;}
	}
}
