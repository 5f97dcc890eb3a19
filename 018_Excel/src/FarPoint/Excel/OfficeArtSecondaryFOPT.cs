using System;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// Represents a part of all drawing structures.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OfficeArtSecondaryFOPT : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// Header whose instance field carries the property count and whose length field carries
        /// the byte size of the property table.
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
            get { return OfficeArtRecordType.ShapeSecondaryProperties; }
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
            // Count and table size must be set before fopt reads, because they bound how much of
            // the stream it consumes.
            fopt.PropertyCount = rh.recInstance;
            fopt.PropertyTableSize = rh.recLen;
            // Everything after the header belongs to fopt. This record adds no fields of its own.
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
            // Same preconditions as the stream reader: count and byte size come from the header
            // before the table is parsed.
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
            // Only buffer reads are supported. Output goes through Write(BinaryWriter).
            throw new System.NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Write function.
        /// </summary>
        /// <param name="writer">Writer in charge of writing data.</param>
        public void Write(BinaryWriter writer)
        {
            // Count and length are recomputed from the current table. The count is truncated to 16
            // bits by the cast, so the table must stay within the range the header can hold.
            rh.recInstance = (ushort)fopt.rgfopte.Length;
            rh.recType = OfficeDrawingType;
            // recLen is the table size alone, without the 8-byte header, which Size adds back.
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
                // Requires both rh and fopt to be assigned. Unlike the fixed-size records, this
                // depends on the table contents.
                return rh.Size + fopt.Size;
            }
        }

        #endregion
    }
}
