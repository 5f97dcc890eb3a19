/*
 * Stores a series index and two flags as a 16-bit value and a 16-bit flag word, 4 bytes in all.
 */
using System;
using System.IO;
namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for LegendException.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class LegendException : IBiff8Structure
	{
		ushort iss_;
		byte fDeleted_;
		byte fLabel_;
		#region Properties
		public ushort iss{
			get {return iss_;}
			set { iss_ = value;}
		}
		public byte fDeleted{
			get {return fDeleted_;}
			set { fDeleted_ = value;}
		}
		public byte fLabel{
			get {return fLabel_;}
			set { fLabel_ = value;}
		}
		#endregion
		#region methods
		public void Read(BinaryReader reader)
		{
			iss_ = reader.ReadUInt16();
			// Only bits 0 and 1 are kept; the other bits of the word are written back as 0.
			short val= reader.ReadInt16();
			fDeleted_ = (byte) (val & 1);
			fLabel_ = (byte) ((val & 2) >> 1);
		}
		
		public void Write(BinaryWriter writer)
		{
			writer.Write(iss_);
			int val = 0;
			// Both flags must be 0 or 1, or the shifted value would overlap the other bit.
			val =  fDeleted_ | (fLabel_ << 1);
			writer.Write((short)val);
		}
		#endregion

		#region IBiff8Structure Members

		public BiffRec Type
		{
			get{ return BiffRec.LEGENDEXCEPTION;}
		}

		public int Size
			{
				get {return 2 + 2;}
			}
		#endregion
	}
}
