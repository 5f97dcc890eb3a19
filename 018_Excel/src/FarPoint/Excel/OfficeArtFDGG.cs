/*
 * Holds the four unsigned 32-bit counters that follow a drawing group's record header. They are
 * read and written in declaration order as 16 little-endian bytes, through a BinaryReader or
 * BinaryWriter, or read from a byte array; writing into a byte array is not supported.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[CLSCompliant(false)]
	public class OfficeArtFDGG : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		private uint maxShapeId;
		private uint clusterCount;
		private uint savedShapeCount;
		private uint savedDrawingCount;

		public uint spidmax
		{
			get => this.maxShapeId;
			set => this.maxShapeId = value;
		}

		public uint cidcl
		{
			get => this.clusterCount;
			set => this.clusterCount = value;
		}

		public uint cspSaved
		{
			get => this.savedShapeCount;
			set => this.savedShapeCount = value;
		}

		public uint cdgSaved
		{
			get => this.savedDrawingCount;
			set => this.savedDrawingCount = value;
		}

		public void Read(BinaryReader reader)
		{
			this.spidmax = reader.ReadUInt32();
			this.cidcl = reader.ReadUInt32();
			this.cspSaved = reader.ReadUInt32();
			this.cdgSaved = reader.ReadUInt32();
		}

		public int Read(byte[] buffer, int offset)
		{
			// Each value is assembled little-endian. The top byte is cast to uint before the
			// 24-bit shift so the result stays unsigned. The returned offset is 16 past the input.
			this.spidmax = ((uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16) | ((uint)buffer[offset++] << 24));
			this.cidcl = ((uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16) | ((uint)buffer[offset++] << 24));
			this.cspSaved = ((uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16) | ((uint)buffer[offset++] << 24));
			this.cdgSaved = ((uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16) | ((uint)buffer[offset++] << 24));
			return offset;
		}

		/// <summary>
		/// Only the BinaryWriter overload writes; this one always throws NotSupportedException.
		/// </summary>
		public int Write(byte[] buffer, int offset) => throw new NotSupportedException();

		public void Write(BinaryWriter writer)
		{
			writer.Write(this.spidmax);
			writer.Write(this.cidcl);
			writer.Write(this.cspSaved);
			writer.Write(this.cdgSaved);
		}

		public BiffRec Type => BiffRec.NOTAVAILABLE;

		public int Size => 16;

		public OfficeArtRecordType OfficeDrawingType => OfficeArtRecordType.Unknown;
	}
}
