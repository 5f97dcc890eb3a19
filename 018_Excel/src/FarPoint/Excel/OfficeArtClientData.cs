/*
 * Reads and writes a client-data drawing record that carries only its header and no body. Both
 * Read overloads just fill a new header, and the buffer form returns the offset past it. Write
 * fixes the type and a zero length, while the buffer Write is not supported and throws.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
	[CLSCompliant(false)]
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class OfficeArtClientData : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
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
			get { return OfficeArtRecordType.ClientData; }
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
			// Header only, since recLen is 0.
			get { return 8; }
		}

		#endregion
	}
}
