/*
 * Holds one unsigned 16-bit value, read and written unchanged as the whole 2-byte body.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for SerParent.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class SerParent : IBiff8Structure
	{
		ushort series_;
		#region Properties
		public ushort series {
			get {return series_;}
			set { series_ = value;}
		}
		#endregion
		#region IBiff8Structure Members

		public void Read(BinaryReader reader)
		{
			series_ = reader.ReadUInt16();
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write(series_);
		}

		public FarPoint.Excel.BiffRec Type
		{
			get{ return BiffRec.SERPARENT ; }
		}

		public int Size
		{
			get { return 2; }
		}

		#endregion
	}
}
