/*
 * Carries a callout-rule drawing record: a header, then ruid and spid as unsigned 32-bit values.
 * The stream Read and the explicit buffer Read fill the same fields in the same order, and the
 * latter returns where it stopped. Write sets type and length on the existing header first, and
 * the buffer Write is unsupported.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
	[CLSCompliant(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OfficeArtFCalloutRule : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		#region fields

		private OfficeArtRecordHeader _rh;
		private uint _ruid;
		private uint _spid;
		#endregion

		#region Properties


		public OfficeArtRecordHeader rh
		{
			get { return _rh; }
			set { _rh = value; }
		}


		public uint ruid
		{
			get { return _ruid; }
			set { _ruid = value; }
		}


		public uint spid
		{
			get { return _spid; }
			set { _spid = value; }
		}

		#endregion

		#region OfficeArtRecord Members

		public OfficeArtRecordType OfficeDrawingType
		{
			get { return OfficeArtRecordType.CalloutRule; }
		}

		public void Read(BinaryReader reader)
		{
			this.rh = new OfficeArtRecordHeader();
			this.rh.Read(reader);
			this.ruid = reader.ReadUInt32();
			this.spid = reader.ReadUInt32();
		}

		int IBiff8StructureOptimizedSupport.Read(byte[] buffer, int offset)
		{
			this.rh = new OfficeArtRecordHeader();
			offset = this.rh.Read(buffer, offset);
			// Bytes are combined little-endian, the same order in which Write emits them through
			// BinaryWriter, e.g. bytes 05 00 00 00 give 5.
			this.ruid = (uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16 | buffer[offset++] << 24);
			this.spid = (uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16 | buffer[offset++] << 24);

			return offset;
		}

		int IBiff8StructureOptimizedSupport.Write(byte[] buffer, int offset)
		{
			// Callers have to use the BinaryWriter overload to write this record.
			throw new System.NotSupportedException();
		}

		public void Write(BinaryWriter writer)
		{
			this.rh.recType = this.OfficeDrawingType;
			// The length counts only ruid and spid, not the header, and rh must not be null here.
			this.rh.recLen = 8;
			this.rh.Write(writer);
			writer.Write(this.ruid);
			writer.Write(this.spid);
		}

		#endregion

		#region IBiff8Structure Members

		public BiffRec Type
		{
			get { return BiffRec.NOTAVAILABLE; }
		}

		public int Size
		{
			// The header plus that 8-byte body.
			get { return 16; }
		}

		#endregion
	}
}
