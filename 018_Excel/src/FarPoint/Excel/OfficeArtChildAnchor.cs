using System;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// Represents a part of all drawing structures.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OfficeArtChildAnchor : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// Header for the anchor of a shape inside a group. Write reuses it and requires it to be
        /// assigned first.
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
        private int _xLeft;
        /// <summary>
        /// Gets or sets the xLeft value.
        /// </summary>
        public int xLeft
        {
            get { return _xLeft; }
            set { _xLeft = value; }
        }
        private int _yTop;
        /// <summary>
        /// Gets or sets the yTop value.
        /// </summary>
        public int yTop
        {
            get { return _yTop; }
            set { _yTop = value; }
        }
        private int _xRight;
        /// <summary>
        /// Gets or sets the xRight value.
        /// </summary>
        public int xRight
        {
            get { return _xRight; }
            set { _xRight = value; }
        }
        private int _yBottom;
        /// <summary>
        /// Gets or sets the yBottom value.
        /// </summary>
        public int yBottom
        {
            get { return _yBottom; }
            set { _yBottom = value; }
        }
        /// <summary>
        /// Gets the OfficeDrawingStructureType value.
        /// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get { return OfficeArtRecordType.ChildAnchor; }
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

            // Four signed 32-bit coordinates in the order left, top, right, bottom. Write emits
            // them in the same order, and the order must match.
            xLeft = reader.ReadInt32();
            yTop = reader.ReadInt32();
            xRight = reader.ReadInt32();
            yBottom = reader.ReadInt32();
        }
        #region IBiff8StructureOptimizedSupport Members

        /// <summary>
        /// Reads the structure from a buffer.
        /// </summary>
        /// <param name="buffer">Data buffer.</param>
        /// <param name="offset">Offset in the buffer.</param>
        /// <returns>The new offset within the buffer.</returns>
        public int Read(byte[] buffer, int offset)
        {
            rh = new OfficeArtRecordHeader();
            offset = rh.Read(buffer, offset);

            // Little-endian assembly into int. A high byte of 0x80 or more sets the sign bit, so
            // negative coordinates survive. For example, FF FF FF FF gives -1.
            xLeft = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            yTop = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            xRight = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            yBottom = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);

            return offset;
        }

        /// <summary>
        /// Writing to a buffer is not supported.
        /// </summary>
        /// <param name="buffer">Data buffer.</param>
        /// <param name="offset">Offset in the buffer.</param>
        /// <returns>Never returns.</returns>
        public int Write(byte[] buffer, int offset)
        {
            throw new System.NotSupportedException();
        }
        #endregion


        /// <summary>
        /// Write function.
        /// </summary>
        /// <param name="writer">Writer in charge of writing data.</param>
        public void Write(BinaryWriter writer)
        {
            rh.recType = OfficeDrawingType;
            // Four 4-byte coordinates: 4 × 4 = 16 bytes of body.
            rh.recLen = 16;
            rh.Write(writer);

            writer.Write(xLeft);
            writer.Write(yTop);
            writer.Write(xRight);
            writer.Write(yBottom);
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
                // 8-byte header plus 16 bytes of coordinates.
                return 24;
            }
        }

        #endregion
    }
}
