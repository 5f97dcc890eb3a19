using System;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// Represents a part of all drawing structures.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OfficeArtClientAnchorHF : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// Header for a header or footer anchor. It shares the ClientAnchor record type with the
        /// chart anchor and is told apart only by its body length (8 bytes here, 18 there). Write
        /// requires rh to be assigned.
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
        private int _width;
        /// <summary>
        /// Gets or sets the width value.
        /// </summary>
        public int width
        {
            get { return _width; }
            set { _width = value; }
        }
        private int _height;
        /// <summary>
        /// Gets or sets the height value.
        /// </summary>
        public int height
        {
            get { return _height; }
            set { _height = value; }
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

            // The body is two signed 32-bit values: width, then height.
            width = reader.ReadInt32();
            height = reader.ReadInt32();
        }

        /// <summary>
        /// Explicit interface implementation that reads the same 8-byte body from a byte array.
        /// </summary>
        int IBiff8StructureOptimizedSupport.Read(byte[] buffer, int offset)
        {
            rh = new OfficeArtRecordHeader();
            offset = rh.Read(buffer, offset);

            // Little-endian assembly into int. A top byte of 0x80 or more yields a negative value.
            width = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            height = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            return offset;
        }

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
            // Two 4-byte values make an 8-byte body.
            rh.recLen = 8;
            rh.Write(writer);

            writer.Write(width);
            writer.Write(height);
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
                // 8-byte header plus the 8-byte body.
                return 16;
            }
        }

        #endregion
    }
}
