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
        private ushort _a;
        private ushort _b;
        private ushort _c;
        private ushort _d;
        private ushort _e;
        private ushort _f;
        /// <summary>
        /// Type of data in the category.
        /// </summary>
        public ushort sdtX { get { return _a; } set { _a = value; } }
        /// <summary>
        /// Type of data in the series.
        /// </summary>
        public ushort sdtY { get { return _b; } set { _b = value; } }
        /// <summary>
        /// Type of reference to use in the category source data.
        /// </summary>
        public ushort cValx { get { return _c; } set { _c = value; } }
        /// <summary>
        /// Type of reference to use in the series source data.
        ///<remarks> Note that for a bubble chart,cValy is not meaningful and MUST be ignored. Instead, the type of reference used for a bubble chart MUST be specified in cValBSize.</remarks>
        /// </summary>
        public ushort cValy { get { return _d; } set { _d = value; } }
        /// <summary>
        /// Type of data in the size subseries for the series. If the chart subtype used does not include a bubble size subseries,cValBSize SHOULD be ignored.
        /// </summary>
        public ushort sdtBSize { get { return _e; } set { _e = value; } }
        /// <summary>
        /// Type of reference to use in the size subseries source data for the series. If the chart subtype used does not include a bubble size subseries, cValBSize MUST be ignored.
        /// </summary>
        public ushort cValBSize { get { return _f; } set { _f = value; } }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _a = reader.ReadUInt16();
            _b = reader.ReadUInt16();
            _c = reader.ReadUInt16();
            _d = reader.ReadUInt16();
            _e = reader.ReadUInt16();
            _f = reader.ReadUInt16();
        }
        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_a);
            writer.Write(_b);
            writer.Write(_c);
            writer.Write(_d);
            writer.Write(_e);
            writer.Write(_f);
        }
        public int Read(byte[] buffer, int offset)
        {
            // Little-endian pairs, low byte first; bytes 0x01, 0x00 give 1.
            _a = (ushort)(buffer[offset++] | (buffer[offset++] << 8));
            _b = (ushort)(buffer[offset++] | (buffer[offset++] << 8));
            _c = (ushort)(buffer[offset++] | (buffer[offset++] << 8));
            _d = (ushort)(buffer[offset++] | (buffer[offset++] << 8));
            _e = (ushort)(buffer[offset++] | (buffer[offset++] << 8));
            _f = (ushort)(buffer[offset++] | (buffer[offset++] << 8));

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
