/*
 * Parses and writes the drawing-group record: an 8-byte header, the 16-byte OfficeArtFDGG, then an
 * array of ID clusters. The cluster count is the FDGG's cidcl minus one, and it is checked against
 * the bytes left before any cluster is read. Write derives cidcl and the header length from the
 * array, so the stored counts follow Rgidcl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace FarPoint.Excel
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [CLSCompliant(false)]
    public class OfficeArtFDGGBlock : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        private OfficeArtRecordHeader header;
        private OfficeArtFDGG groupHeader;
        private OfficeArtIDCL[] idClusters;

        public OfficeArtRecordHeader Header
        {
            get => this.header;
            set => this.header = value;
        }

        public OfficeArtFDGG GroupHeader
        {
            get => this.groupHeader;
            set => this.groupHeader = value;
        }

        public OfficeArtIDCL[] Rgidcl
        {
            get => this.idClusters;
            set => this.idClusters = value;
        }

        /// <summary>
        /// Copies the existing array into a list and replaces Rgidcl with a new array one entry
        /// longer. A null Rgidcl starts an array of one.
        /// </summary>
        public void AddIdcl(OfficeArtIDCL idcl)
        {
            List<OfficeArtIDCL> list = new List<OfficeArtIDCL>();
            if (this.Rgidcl != null)
            {
                list.AddRange(this.Rgidcl);
            }
            list.Add(idcl);
            this.Rgidcl = list.ToArray();
        }

        public OfficeArtRecordType OfficeDrawingType => OfficeArtRecordType.DrawingGroup;

        public void Read(BinaryReader reader)
        {
            this.Header = new OfficeArtRecordHeader();
            this.Header.Read(reader);
            this.GroupHeader = new OfficeArtFDGG();
            this.GroupHeader.Read(reader);
            // On a seekable stream the bound is everything left in the stream; otherwise it is the
            // header's length minus the 16 FDGG bytes.
            long available = reader.BaseStream.CanSeek
                ? reader.BaseStream.Length - reader.BaseStream.Position
                : this.Header.recLen - 16L;
            this.Rgidcl = new OfficeArtIDCL[this.GetClusterCount(available)];
            for (int i = 0; i < this.Rgidcl.Length; i++)
            {
                this.Rgidcl[i] = new OfficeArtIDCL();
                this.Rgidcl[i].Read(reader);
            }
        }

        public int Read(byte[] buffer, int offset)
        {
            this.Header = new OfficeArtRecordHeader();
            offset = this.Header.Read(buffer, offset);
            this.GroupHeader = new OfficeArtFDGG();
            offset = this.GroupHeader.Read(buffer, offset);
            // Here the bound is the rest of the buffer from offset.
            this.Rgidcl = new OfficeArtIDCL[this.GetClusterCount((long)buffer.Length - offset)];
            int index = 0;
            int count = this.Rgidcl.Length;
            while (index < count)
            {
                this.Rgidcl[index] = new OfficeArtIDCL();
                offset = this.Rgidcl[index].Read(buffer, offset);
                index++;
            }
            return offset;
        }

        /// <summary>
        /// cidcl is one more than the number of stored clusters, counted as 8 bytes each. Zero is
        /// rejected first, because cidcl - 1 would wrap around as an unsigned value. Example: cidcl
        /// 3 gives 2 clusters needing 16 bytes, and throws InvalidDataException if fewer are
        /// available.
        /// </summary>
        private int GetClusterCount(long availableBytes)
        {
            uint cidcl = this.GroupHeader.cidcl;
            if (cidcl == 0U || (cidcl - 1U) * 8L > availableBytes)
            {
                throw new InvalidDataException();
            }
            return (int)(cidcl - 1U);
        }

        public int Write(byte[] buffer, int offset) => throw new NotSupportedException();

        public void Write(BinaryWriter writer)
        {
            this.Header.recType = this.OfficeDrawingType;
            this.Header.recLen = (uint)(this.Size - 8);
            this.Header.Write(writer);
            // Kept one above the array length so that Read gets back the same count.
            this.GroupHeader.cidcl = (uint)(this.Rgidcl.Length + 1);
            this.GroupHeader.Write(writer);
            for (int i = 0; i < this.Rgidcl.Length; i++)
            {
                this.Rgidcl[i].Write(writer);
            }
        }

        public BiffRec Type => BiffRec.NOTAVAILABLE;

        /// <summary>
        /// 8-byte header plus 16-byte FDGG plus 8 bytes per cluster, so two clusters give 40.
        /// Rgidcl must be non-null here and in Write.
        /// </summary>
        public int Size => 24 + this.Rgidcl.Length * 8;
    }
}
