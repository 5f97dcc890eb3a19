namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The Chart3dBarShape record specifies the shape of the bars or columns in a three-dimensional chart.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Chart3DBarShape : IBiff8Structure
    {
        /// <summary>
        /// Two single-byte fields, giving the 2 bytes in Size.
        /// </summary>
        private byte _riser;
        private byte _taperField;
        /// <summary>
        /// Specifies the shape of the data points in a three-dimensional chart.
        /// </summary>
        public byte riser { get { return _riser; } set { _riser = value; } }
        /// <summary>
        /// Specifies the shape of the top of a data point when chart3dBarShape is set to 0x01.
        /// </summary>
        public byte TaperField { get { return _taperField; } set { _taperField = value; } }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _riser = reader.ReadByte();
            _taperField = reader.ReadByte();
        }
        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_riser);
            writer.Write(_taperField);
        }
        public BiffRec Type
        {
            get { return BiffRec.CHART3DBARSHAPE; }
        }
        public int Size
        {
            get { return 2; }
        }
    }
}
