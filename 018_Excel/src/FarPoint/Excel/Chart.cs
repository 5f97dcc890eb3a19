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
        private int _x;
        /// <summary>
        /// The y-coordinate of the top left of the chart.
        /// </summary>
        private int _y;
        /// <summary>
        /// Horizontal size of the chart.
        /// </summary>
        private int _dx;
        /// <summary>
        /// Vertical size of the chart.
        /// </summary>
        private int _dy;
        /// <summary>
        /// Gets or sets the x-coordinate of the top left of the chart.
        /// </summary>
        public int x
        {
            get { return _x; }
            set { _x = value; }
        }
        /// <summary>
        /// Gets or sets the y-coordinate of the top left of the chart.
        /// </summary>
        public int y
        {
            get { return _y; }
            set { _y = value; }
        }
        /// <summary>
        /// Gets or sets Horizontal size of the chart.
        /// </summary>
        public int dx
        {
            get { return _dx; }
            set { _dx = value; }
        }
        /// <summary>
        /// Gets or sets Vertical size of the chart.
        /// </summary>
        public int dy
        {
            get { return _dy; }
            set { _dy = value; }
        }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _x = reader.ReadInt32();
            _y = reader.ReadInt32();
            _dx = reader.ReadInt32();
            _dy = reader.ReadInt32();
        }
        public int Read(byte[] buffer, int offset)
        {
            // Little-endian 32-bit values, low byte first, as ReadInt32 reads them.
            _x = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            _y = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            _dx = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            _dy = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);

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
            writer.Write(_x);
            writer.Write(_y);
            writer.Write(_dx);
            writer.Write(_dy);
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
