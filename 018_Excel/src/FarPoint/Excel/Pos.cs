/*
 * Stores two position modes and four coordinates, each coordinate taking 4 bytes on disk, of which
 * only the low 16-bit half is kept. There are two ways to read it: from a stream, or from a byte
 * buffer through the optimized interface. Both use the same 20-byte layout.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for Pos.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class Pos : IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		PositionMode mdTopLt_;
		PositionMode mdBotRt_;
		short x1_;
		short y1_;
		short x2_;
		short y2_;
		#region Properties

		public PositionMode mdTopLt {
			get { return mdTopLt_; }
			set { mdTopLt_ = value; }
		}
		public PositionMode mdBotRt {
			get { return mdBotRt_; }
			set { mdBotRt_ = value; }
		}
		public short x1 {
			get { return x1_; }
			set { x1_ = value; }
		}
		public short y1 {
			get { return y1_; }
			set { y1_ = value; }
		}
		public short x2 {
			get { return x2_; }
			set { x2_ = value; }
		}
		public short y2 {
			get { return y2_; }
			set { y2_ = value; }
		}
		#endregion
		#region methods
		public void Read(BinaryReader reader)
		{
			mdTopLt_ = (PositionMode)(short)reader.ReadUInt16();
			mdBotRt_ = (PositionMode)(short)reader.ReadUInt16();
			x1_ = reader.ReadInt16();
			// Each coordinate is followed by two bytes that are read and dropped; Write fills them
			// with zeros.
			reader.ReadInt16();
			y1_ = reader.ReadInt16();
			reader.ReadInt16();
			x2_ = reader.ReadInt16();
			reader.ReadInt16();
			y2_ = reader.ReadInt16();
			reader.ReadInt16();
		}
		
		public void Write(BinaryWriter writer)
		{
			writer.Write((short)mdTopLt_);
			writer.Write((short)mdBotRt_);
			writer.Write(x1_);
			writer.Write((short)0);//reserved
			writer.Write(y1_);
			writer.Write((short)0);
			writer.Write(x2_);
			writer.Write((short)0);
			writer.Write(y2_);
			writer.Write((short)0);
		}
		#endregion

		/// <summary>
		/// Decodes the same 20 bytes from a buffer in little-endian order and returns the offset
		/// just past them.
		/// </summary>
		public int Read(byte[] buffer, int offset)
		{
			mdTopLt_ = (PositionMode)(short)(ushort)(buffer[offset++] | (buffer[offset++] << 8));
			mdBotRt_ = (PositionMode)(short)(ushort)(buffer[offset++] | (buffer[offset++] << 8)); 
			// The low byte is taken with offset++ and the high byte at offset. Adding 3 then skips
			// the high byte and the two dropped bytes, moving 4 bytes in all for each coordinate.
			x1_ = (short)(buffer[offset++] | (buffer[offset] << 8));
			offset += 3;
			y1_ = (short)(buffer[offset++] | (buffer[offset] << 8));
			offset += 3;
			x2_ = (short)(buffer[offset++] | (buffer[offset] << 8));
			offset += 3;
			y2_ = (short)(buffer[offset++] | (buffer[offset] << 8));
			offset += 3;
	
			return offset;
		}

		public int Write(byte[] buffer, int offset)
		{
			throw new NotSupportedException();
		}


		#region IBiff8Structure Members
		public BiffRec Type
		{
			get{ return BiffRec.POS ;}
		}

		public int Size
		{
			// 2 + 2 for the modes plus 4 × 4 for the coordinates with their dropped halves.
			get { return 20; }
		}
		#endregion

	}
}
