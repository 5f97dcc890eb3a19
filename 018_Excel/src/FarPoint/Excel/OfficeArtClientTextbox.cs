/*
 * Serializes the client-textbox drawing record, which here consists of its header alone. The Read
 * overloads create a fresh header from the stream or buffer, and the buffer form hands back the
 * offset after it. Write sets the record type and a length of 0 before writing, and the buffer
 * Write throws NotSupportedException.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
	[CLSCompliant(false)]
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class OfficeArtClientTextbox : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		#region fields
		private OfficeArtRecordHeader _rh;
		#endregion

		#region Properties
		public OfficeArtRecordHeader rh
		{
			get { return _rh; }
			set { _rh = value; }
		}
		#endregion

		#region OfficeArtRecord Members

		public OfficeArtRecordType OfficeDrawingType
		{
			get { return OfficeArtRecordType.ClientTextbox; }
		}

		public void Read(BinaryReader reader)
		{
			this.rh = new OfficeArtRecordHeader();
			this.rh.Read(reader);
		}

		public  int Read(byte[] buffer, int offset)
		{
			this.rh = new OfficeArtRecordHeader();
			return this.rh.Read(buffer, offset);
		}

		public int Write(byte[] buffer, int offset)
		{
			throw new System.NotSupportedException();
		}

		public void Write(BinaryWriter writer)
		{
			// The header must exist before Write, either from Read or set by the caller.
			this.rh.recType = this.OfficeDrawingType;
			this.rh.recLen = 0;
			this.rh.Write(writer);
		}

		#endregion

		#region IBiff8Structure Members

		public BiffRec Type
		{
			get { return BiffRec.NOTAVAILABLE; }
		}

		public int Size
		{
			get { return 8; }
		}

		#endregion
	}
}
