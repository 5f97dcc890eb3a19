using System;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// Represents a part of all drawing structures.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OfficeArtClientAnchorChart : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// Header for a chart client anchor. Write reuses it, so it must be assigned before
        /// writing.
        /// </summary>
        private OfficeArtRecordHeader _rh;
        /// <summary>
        /// Gets or sets the rh value.
        /// </summary>
        public OfficeArtRecordHeader rh
        {
            get { return _rh; }
            set { _rh = value; }
        }
        private bool _fMove;
        /// <summary>
        /// Gets or sets the fMove value.
        /// </summary>
        public bool fMove
        {
            get { return _fMove; }
            set { _fMove = value; }
        }

        private bool _fSize;
        /// <summary>
        /// Gets or sets the fSize value.
        /// </summary>
        public bool fSize
        {
            get { return _fSize; }
            set { _fSize = value; }
        }
        private int _lx1;
        /// <summary>
        /// Gets or sets the lx1 value.
        /// </summary>
        public int lx1
        {
            get { return _lx1; }
            set { _lx1 = value; }
        }
        private int _ly1;
        /// <summary>
        /// Gets or sets the ly1 value.
        /// </summary>
        public int ly1
        {
            get { return _ly1; }
            set { _ly1 = value; }
        }
        private int _lx2;
        /// <summary>
        /// Gets or sets the lx2 value.
        /// </summary>
        public int lx2
        {
            get { return _lx2; }
            set { _lx2 = value; }
        }
        private int _ly2;
        /// <summary>
        /// Gets or sets the ly2 value.
        /// </summary>
        public int ly2
        {
            get { return _ly2; }
            set { _ly2 = value; }
        }
        /// <summary>
        /// Gets the OfficeDrawingStructureType value.
        /// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get { return OfficeArtRecordType.ClientAnchor; }
        }

        #region IBiff8 members

        /// <summary>
        /// Read function.
        /// </summary>
        /// <param name="reader">This is an instance that formats the format of the data from the specifiled stream.</param>
        public void Read(BinaryReader reader)
        {
            rh = new OfficeArtRecordHeader();
            rh.Read(reader);

            // A 2-byte flag word comes before the coordinates. Bit 0 is fMove and bit 1 is fSize,
            // and the other bits are not kept.
            ushort grbit = reader.ReadUInt16();
            fMove = (grbit & 0x0001) == 1;
            fSize = (grbit & 0x0002) == 2;
            // Four signed 32-bit values follow the flag word, in the order lx1, ly1, lx2, ly2.
            lx1 = reader.ReadInt32();
            ly1 = reader.ReadInt32();
            lx2 = reader.ReadInt32();
            ly2 = reader.ReadInt32();
        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through
        /// IBiff8StructureOptimizedSupport. It decodes the same layout from a byte array.
        /// </summary>
        int IBiff8StructureOptimizedSupport.Read(byte[] buffer, int offset)
        {
            rh = new OfficeArtRecordHeader();
            offset = rh.Read(buffer, offset);

            ushort grbit = (ushort)(buffer[offset++] | (buffer[offset++] << 8));
            fMove = (grbit & 0x0001) == 1;
            fSize = (grbit & 0x0002) == 2;
            // Little-endian int assembly. The top byte's shift into bit 31 keeps negative values
            // negative.
            lx1 = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            ly1 = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            lx2 = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            ly2 = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);

            return offset;
        }

        /// <summary>
        /// Reachable only through the interface. Writing to a buffer is not supported.
        /// </summary>
        int IBiff8StructureOptimizedSupport.Write(byte[] buffer, int offset)
        {
            throw new System.NotSupportedException();
        }


        /// <summary>
        /// Write function.
        /// </summary>
        /// <param name="writer">Writer in charge of writing data.</param>
        public void Write(BinaryWriter writer)
        {
            rh.recType = OfficeDrawingType;
            // Body size is 2 bytes of flags plus 4 × 4 bytes of coordinates, giving 18.
            rh.recLen = 18;
            rh.Write(writer);

            // Rebuilt from the two booleans, so only bits 0 and 1 are ever written.
            ushort grbit =0;
            if (fMove)
            {
                grbit |= 0x0001;
            }
            if (fSize)
            {
                grbit |= 0x0002;
            }
            writer.Write(grbit);
            writer.Write(lx1);
            writer.Write(ly1);
            writer.Write(lx2);
            writer.Write(ly2);
        }

        /// <summary>
        /// Gets the BIFF data type.
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.NOTAVAILABLE;
            }
        }

        /// <summary>
        /// Gets the biff data size.
        /// </summary>
        public int Size
        {
            get
            {
                // 8-byte header plus the 18-byte body.
                return 26;
            }
        }

        #endregion
    }
}
