/*
 * Reads and writes a numeric cell record whose 8 value bytes are either a double or a block of
 * four shorts whose first short is -1. Number peeks at the first two value bytes to decide which
 * of the two to read. It writes back whichever one it holds, so its Size of cell plus 8 is the
 * same in both cases.
 */
using System;
using System.IO;
using FarPoint.Excel;

internal class SpanRecord : IBiff8Structure
{
	private short _firstIndex;

	private short _middle;

	private short _lastIndex;

	/// <summary>
	/// Defaults to -1, so a span created without Read still writes that trailer.
	/// </summary>
	private short _trailer = -1;

	public short FirstIndex
	{
		get
		{
			return this._firstIndex;
		}
		set
		{
			this._firstIndex = value;
		}
	}

	public short LastIndex
	{
		get
		{
			return this._lastIndex;
		}
		set
		{
			this._lastIndex = value;
		}
	}

	public BiffRec Type
	{
		get
		{
			return BiffRec.NOTAVAILABLE;
		}
	}

	public int Size
	{
		get
		{
			return 8;
		}
	}

	public void Read(BinaryReader reader)
	{
		this._firstIndex = reader.ReadInt16();
		this._middle = reader.ReadInt16();
		this._lastIndex = reader.ReadInt16();
		this._trailer = reader.ReadInt16();
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write(this._firstIndex);
		writer.Write(this._middle);
		writer.Write(this._lastIndex);
		writer.Write(this._trailer);
	}
}

namespace FarPoint.Excel
{
	/// <summary>
	/// This class encapsulates the Biff8 record Number.
	/// </summary>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class Number : IBiff8Structure
	{
		private Cell _cellField;

		private double _num;

		private SpanRecord _spanRecordValue;

		/// <summary>
		/// 
		/// </summary>
		public Cell CellField
		{
			get { return this._cellField; }
			set { this._cellField = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public double num
		{
			get { return this._num; }
			set { this._num = value; }
		}

		internal SpanRecord SpanRecordValue
		{
			get
			{
				return this._spanRecordValue;
			}
			set
			{
				this._spanRecordValue = value;
			}
		}
	
		/// <summary>
		/// 
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			this._cellField = new Cell();
			this._cellField.Read(reader);
			short num0 = reader.ReadInt16();
			// Seeking back 2 bytes after the peek leaves all 8 value bytes for whichever read
			// follows, so the base stream must support seeking.
			reader.BaseStream.Seek(-2, SeekOrigin.Current);
			if (num0 == -1)
			{
				this._spanRecordValue = new SpanRecord();
				this._spanRecordValue.Read(reader);
				// A span whose last index is 0x100 (256) sets num to NaN. Any other last index
				// leaves num at its earlier value, which is 0 for a new object.
				if (this._spanRecordValue.LastIndex == 0x100)
				{
					this._num = Double.NaN;
				}
			}
			else
			{
				this._num = reader.ReadDouble();
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			if (this._cellField != null)
			{
				this._cellField.Write(writer);
			}
			// A held span is written in place of the double, and both take 8 bytes.
			if (SpanRecordValue != null)
			{
				SpanRecordValue.Write(writer);
			}
			else
			{
				writer.Write(_num);
			}
		}
	
		/// <summary>
		/// 
		/// </summary>
		public BiffRec Type
		{
			get { return BiffRec.NUMBER; }	
		}

		/// <summary>
		/// 
		/// </summary>
		public int Size
		{
			get 
			{
				return this._cellField.Size + 8;
			}
		}
	}

}
