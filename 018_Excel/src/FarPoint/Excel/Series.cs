namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The Series record specifies the type of data in a series or in a category. The type of data can be text, numeric, or an error code. A category is a data axis.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Series : IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// Six 16-bit fields stored in this order; the 12 bytes match Size and both Read overloads.
        /// </summary>
        private ushort _sdtX;
        private ushort _sdtY;
        private ushort _cValx;
        private ushort _cValy;
        private ushort _sdtBSize;
        private ushort _cValBSize;
        /// <summary>
        /// Type of data in the category.
        /// </summary>
        public ushort sdtX { get { return _sdtX; } set { _sdtX = value; } }
        /// <summary>
        /// Type of data in the series.
        /// </summary>
        public ushort sdtY { get { return _sdtY; } set { _sdtY = value; } }
        /// <summary>
        /// Type of reference to use in the category source data.
        /// </summary>
        public ushort cValx { get { return _cValx; } set { _cValx = value; } }
        /// <summary>
        /// Type of reference to use in the series source data.
        ///<remarks> Note that for a bubble chart,cValy is not meaningful and MUST be ignored. Instead, the type of reference used for a bubble chart MUST be specified in cValBSize.</remarks>
        /// </summary>
        public ushort cValy { get { return _cValy; } set { _cValy = value; } }
        /// <summary>
        /// Type of data in the size subseries for the series. If the chart subtype used does not include a bubble size subseries,cValBSize SHOULD be ignored.
        /// </summary>
        public ushort sdtBSize { get { return _sdtBSize; } set { _sdtBSize = value; } }
        /// <summary>
        /// Type of reference to use in the size subseries source data for the series. If the chart subtype used does not include a bubble size subseries, cValBSize MUST be ignored.
        /// </summary>
        public ushort cValBSize { get { return _cValBSize; } set { _cValBSize = value; } }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _sdtX = reader.ReadUInt16();
            _sdtY = reader.ReadUInt16();
            _cValx = reader.ReadUInt16();
            _cValy = reader.ReadUInt16();
            _sdtBSize = reader.ReadUInt16();
            _cValBSize = reader.ReadUInt16();
        }
        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_sdtX);
            writer.Write(_sdtY);
            writer.Write(_cValx);
            writer.Write(_cValy);
            writer.Write(_sdtBSize);
            writer.Write(_cValBSize);
        }
        public int Read(byte[] buffer, int offset)
        {
            // Little-endian pairs, low byte first; bytes 0x01, 0x00 give 1.
            _sdtX = (ushort)(buffer[offset++] | (buffer[offset++] << 8));
            _sdtY = (ushort)(buffer[offset++] | (buffer[offset++] << 8));
            _cValx = (ushort)(buffer[offset++] | (buffer[offset++] << 8));
            _cValy = (ushort)(buffer[offset++] | (buffer[offset++] << 8));
            _sdtBSize = (ushort)(buffer[offset++] | (buffer[offset++] << 8));
            _cValBSize = (ushort)(buffer[offset++] | (buffer[offset++] << 8));

            // Returns the offset just past the twelve consumed bytes.
            return offset;
        }
        public int Write(byte[] buffer, int offset)
        {
            // Buffer writing is not supported; the BinaryWriter overload is the only writer.
            throw new NotSupportedException();
        }

        #region Method

        /// <summary>
        /// Gets type of this structure.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.SERIES; }
        }
        /// <summary>
        /// Returns current size of this structure.
        /// </summary>
        public int Size
        {
            get { return 12; }
        }
        #endregion
    }
}
