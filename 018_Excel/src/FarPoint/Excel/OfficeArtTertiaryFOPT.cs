using System;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// Represents a part of all drawing structures.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OfficeArtTertiaryFOPT : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// Header whose instance field holds the property count and whose length field holds the
        /// table's byte size, as in the secondary table.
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
        private OfficeArtRGFOPTE _fopt;
        /// <summary>
        /// Gets or sets the fopt value.
        /// </summary>
        public OfficeArtRGFOPTE fopt
        {
            get { return _fopt; }
            set { _fopt = value; }
        }
        /// <summary>
        /// Gets the OfficeDrawingStructureType value.
        /// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get { return OfficeArtRecordType.ShapeTertiaryProperties; }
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
            fopt = new OfficeArtRGFOPTE();
            // Count and size must be set on fopt before it reads, because they limit what it
            // consumes.
            fopt.PropertyCount = rh.recInstance;
            fopt.PropertyTableSize = rh.recLen;
            // The table fills the rest of the record. No other fields follow.
            fopt.Read(reader);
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
            fopt = new OfficeArtRGFOPTE();
            // Same preconditions as the stream reader. The header values bound the table parse.
            fopt.PropertyCount = rh.recInstance;
            fopt.PropertyTableSize = rh.recLen;
            offset = fopt.Read(buffer, offset);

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
            // Only buffer reads are supported. Serialisation uses Write(BinaryWriter).
            throw new System.NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Write function.
        /// </summary>
        /// <param name="writer">Writer in charge of writing data.</param>
        public void Write(BinaryWriter writer)
        {
            // Recomputed on each write from the live table. The count is truncated to 16 bits by
            // the ushort cast.
            rh.recInstance = (ushort)fopt.rgfopte.Length;
            rh.recType = OfficeDrawingType;
            // Length covers the table only. The 8-byte header is counted separately in Size.
            rh.recLen = (uint)fopt.Size;
            rh.Write(writer);

            fopt.Write(writer);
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
                // Needs rh and fopt assigned. The value varies with the number of properties.
                return rh.Size + fopt.Size;
            }
        }

        #endregion

    }
}
