namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The Chart record specifies the size and location of the embedded chart in a worksheet, as well as the size of the chart itself.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Chart : IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// x-coordinate of the top left of the chart.
        /// </summary>
        private int _a;
        /// <summary>
        /// The y-coordinate of the top left of the chart.
        /// </summary>
        private int _b;
        /// <summary>
        /// Horizontal size of the chart.
        /// </summary>
        private int _c;
        /// <summary>
        /// Vertical size of the chart.
        /// </summary>
        private int _d;
        /// <summary>
        /// Gets or sets the x-coordinate of the top left of the chart.
        /// </summary>
        public int x
        {
            get { return _a; }
            set { _a = value; }
        }
        /// <summary>
        /// Gets or sets the y-coordinate of the top left of the chart.
        /// </summary>
        public int y
        {
            get { return _b; }
            set { _b = value; }
        }
        /// <summary>
        /// Gets or sets Horizontal size of the chart.
        /// </summary>
        public int dx
        {
            get { return _c; }
            set { _c = value; }
        }
        /// <summary>
        /// Gets or sets Vertical size of the chart.
        /// </summary>
        public int dy
        {
            get { return _d; }
            set { _d = value; }
        }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _a = reader.ReadInt32();
            _b = reader.ReadInt32();
            _c = reader.ReadInt32();
            _d = reader.ReadInt32();
        }
        public int Read(byte[] buffer, int offset)
        {
            // Little-endian 32-bit values, low byte first, as ReadInt32 reads them.
            _a = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            _b = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            _c = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            _d = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);

            // Returns the offset just past the sixteen consumed bytes.
            return offset;
        }
        public int Write(byte[] buffer, int offset)
        {
            // Buffer writing is not supported; records are written through the BinaryWriter
            // overload.
            throw new NotSupportedException();
        }
        public void Write(BinaryWriter writer)
        {
            // Written in the same order as read: position, then size.
            writer.Write(_a);
            writer.Write(_b);
            writer.Write(_c);
            writer.Write(_d);
        }
        public BiffRec Type
        {
            get { return BiffRec.CHART; }
        }
        public int Size
        {
            get { return 16; }
        }
    }
}
