/*
 * Serializes a connector-rule drawing record: a header and six unsigned 32-bit values. ruid comes
 * first, then spidA, spidB and spidC, then cptiA and cptiB. That order is shared by the stream
 * Read, the buffer Read and Write, so a change to one must be made to all three. The buffer Read
 * returns the offset after the last value, and buffer-based writing throws NotSupportedException.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
	[CLSCompliant(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OfficeArtFConnectorRule : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		#region fields

		private OfficeArtRecordHeader _rh;
		private uint _ruid;
		private uint _spidA;
		private uint _spidB;
		private uint _spidC;
		private uint _cptiA;
		private uint _cptiB;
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
		
		
		public uint spidA
		{
			get { return _spidA; }
			set { _spidA = value; }
		}

		
		public uint spidB
		{
			get { return _spidB; }
			set { _spidB = value; }
		}

		
		public uint spidC
		{
			get { return _spidC; }
			set { _spidC = value; }
		}

		
		public uint cptiA
		{
			get { return _cptiA; }
			set { _cptiA = value; }
		}

		
		public uint cptiB
		{
			get { return _cptiB; }
			set { _cptiB = value; }
		}
		

		#endregion

		#region OfficeArtRecord Members

		public OfficeArtRecordType OfficeDrawingType
		{
			get { return OfficeArtRecordType.ConnectorRule; }
		}

		public void Read(BinaryReader reader)
		{
			this.rh = new OfficeArtRecordHeader();
			this.rh.Read(reader);
			this.ruid = reader.ReadUInt32();
			this.spidA = reader.ReadUInt32();
			this.spidB = reader.ReadUInt32();
			this.spidC = reader.ReadUInt32();
			this.cptiA = reader.ReadUInt32();
			this.cptiB = reader.ReadUInt32();
		}

		int IBiff8StructureOptimizedSupport.Read(byte[] buffer, int offset)
		{
			this.rh = new OfficeArtRecordHeader();
			offset = this.rh.Read(buffer, offset);
			// Each value is four bytes, least significant first, so the six take 24 bytes past the
			// header.
			this.ruid = (uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16 | buffer[offset++] << 24);
			this.spidA = (uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16 | buffer[offset++] << 24);
			this.spidB = (uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16 | buffer[offset++] << 24);
			this.spidC = (uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16 | buffer[offset++] << 24);
			this.cptiA = (uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16 | buffer[offset++] << 24);
			this.cptiB = (uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16 | buffer[offset++] << 24);

			return offset;
		}

		int IBiff8StructureOptimizedSupport.Write(byte[] buffer, int offset)
		{
			// Callers must write through the BinaryWriter overload.
			throw new System.NotSupportedException();
		}

		public void Write(BinaryWriter writer)
		{
			this.rh.recType = this.OfficeDrawingType;
			// Six four-byte values give 24; the header type is overwritten here whatever Read left
			// in it, and rh must not be null.
			this.rh.recLen = 24;
			this.rh.Write(writer);
			writer.Write(this.ruid);
			writer.Write(this.spidA);
			writer.Write(this.spidB);
			writer.Write(this.spidC);
			writer.Write(this.cptiA);
			writer.Write(this.cptiB);
		}

		#endregion

		#region IBiff8Structure Members

		public BiffRec Type
		{
			get { return BiffRec.NOTAVAILABLE; }
		}

		public int Size
		{
			// The 24-byte body plus the header.
			get { return 32; }
		}

		#endregion
	}
}
