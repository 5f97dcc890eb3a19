/*
 * Pairs a cell header with an XLUnicodeString to read or write a text-cell record, with the cell
 * first and the text second. Size is the sum of the two parts, so Size needs both of them to be
 * set.
 */
using System;
using System.IO;
using FarPoint.Excel;

internal class LabelRecord : IBiff8Structure
{
	private Cell _cell;

	private XLUnicodeString _text;

	public Cell LabelCell
	{
		get
		{
			return this._cell;
		}
		set
		{
			this._cell = value;
		}
	}

	public XLUnicodeString LabelText
	{
		get
		{
			return this._text;
		}
		set
		{
			this._text = value;
		}
	}

	public BiffRec Type
	{
		get
		{
			return BiffRec.LABEL;
		}
	}

	public int Size
	{
		get
		{
			return this._cell.Size + this.LabelText.Size;
		}
	}

	public void Read(BinaryReader reader)
	{
		this._cell = new Cell();
		this._cell.Read(reader);
		this.LabelText = new XLUnicodeString();
		this.LabelText.Read(reader);
	}

	public void Write(BinaryWriter writer)
	{
		if (this._cell != null)
		{
			this._cell.Write(writer);
		}
		if (this.LabelText != null)
		{
			this.LabelText.Write(writer);
		}
	}
}
