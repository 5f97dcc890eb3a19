/*
 * Reads and writes the 8-byte header that precedes each drawing record. It holds a 16-bit word
 * packing version and instance, a 16-bit record type and a 32-bit length of the data after the
 * header. The BinaryReader and byte-array readers decode the same layout; writing into a byte
 * array is not supported.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [CLSCompliant(false)]
    public class OfficeArtRecordHeader : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        private byte version;
        private ushort instance;
        private OfficeArtRecordType recordType;
        private uint length;

        public byte recVer
        {
            get => this.version;
            set => this.version = value;
        }

        public ushort recInstance
        {
            get => this.instance;
            set => this.instance = value;
        }

        public OfficeArtRecordType recType
        {
            get => this.recordType;
            set => this.recordType = value;
        }

        public uint recLen
        {
            get => this.length;
            set => this.length = value;
        }

        public void Read(BinaryReader reader)
        {
            // The low four bits are the version, and the value shifted down by four is the
            // instance. Example: 0x0231 gives recVer 1 and recInstance 0x23.
            short options = reader.ReadInt16();
            this.recVer = (byte)(options & 15);
            this.recInstance = (ushort)(options >> 4);
            this.recType = (OfficeArtRecordType)((int)reader.ReadUInt16());
            this.recLen = reader.ReadUInt32();
        }

        public int Read(byte[] buffer, int offset)
        {
            short options = (short)(buffer[offset++] | buffer[offset++] << 8);
            this.recVer = (byte)(options & 15);
            this.recInstance = (ushort)(options >> 4);
            this.recType = (OfficeArtRecordType)((ushort)(buffer[offset++] | buffer[offset++] << 8));
            // Little-endian 32-bit length; the returned offset is 8 past where it started.
            this.recLen = ((uint)(buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16) | ((uint)buffer[offset++] << 24));
            return offset;
        }

        public int Write(byte[] buffer, int offset) => throw new NotSupportedException();

        public void Write(BinaryWriter writer)
        {
            // Packs the two fields back the way Read splits them.
            writer.Write((ushort)(this.recInstance << 4 | this.recVer));
            writer.Write((ushort)this.recType);
            writer.Write(this.recLen);
        }

        public BiffRec Type => BiffRec.NOTAVAILABLE;

        public int Size => 8;

        public OfficeArtRecordType OfficeDrawingType => OfficeArtRecordType.Unknown;
    }
}
