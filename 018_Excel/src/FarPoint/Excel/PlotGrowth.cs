namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The PlotGrowth record specifies the amount by which the embedded chart in a workbook has been scaled up or down from the original operation.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class PlotGrowth : IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// Both factors are stored as signed 32-bit values and round-trip unchanged; the eight
        /// bytes match Size.
        /// </summary>
        private int _dxPlotGrowth;
        private int _dyPlotGrowth;
        /// <summary>
        /// Horizontal scaling factor.
        /// </summary>
        public int dxPlotGrowth { get { return _dxPlotGrowth; } set { _dxPlotGrowth = value; } }
        /// <summary>
        /// Vertical scaling factor.
        /// </summary>
        public int dyPlotGrowth { get { return _dyPlotGrowth; } set { _dyPlotGrowth = value; } }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _dxPlotGrowth = reader.ReadInt32();
            _dyPlotGrowth = reader.ReadInt32();
        }

        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_dxPlotGrowth);
            writer.Write(_dyPlotGrowth);
        }
        public int Read(byte[] buffer, int offset)
        {
            // Assembles a little-endian 32-bit value; bytes 00 00 01 00 give 0x00010000. Shifting
            // into bit 31 makes high values negative, as in ReadInt32.
            _dxPlotGrowth = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            _dyPlotGrowth = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);

            // Returns the offset just past the eight consumed bytes.
            return offset;
        }
        public int Write(byte[] buffer, int offset)
        {
            // Serialization into a buffer is not supported; the BinaryWriter overload must be
            // used.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Gets type of this record.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.PLOTGROWTH; }
        }
        /// <summary>
        /// Returns current size of this structure.
        /// </summary>
        public int Size
        {
            get { return 8; }
        }
    }
}
