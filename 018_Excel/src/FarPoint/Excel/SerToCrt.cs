/*
 * Holds one unsigned 16-bit id. It can be read from a stream or, through the optimized interface,
 * from a byte buffer.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for SerToCrt.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class SerToCrt : IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		ushort id_;
		#region Properties
		public ushort id {
			get {return id_;}
			set { id_ = value;}
		}
		#endregion
		#region IBiff8Structure Members

		public void Read(BinaryReader reader)
		{
			id_ = reader.ReadUInt16();
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write(id_);
		}

		/// <summary>
		/// Combines two bytes in little-endian order, so bytes 0x05 0x01 give 0x0105. It returns
		/// the offset two bytes further on.
		/// </summary>
		public int Read(byte[] buffer, int offset)
		{
			id_ = (ushort) (buffer[offset++] | (buffer[offset++] << 8));
			
			return offset;
		}

		public int Write(byte[] buffer, int offset)
		{
			throw new NotSupportedException();
		}


		public FarPoint.Excel.BiffRec Type
		{
			get{ return BiffRec.SERTOCRT ;}
		}

		public int Size
		{
			get { return 2; }
		}
		#endregion

	}
}
