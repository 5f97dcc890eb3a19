namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The DataFormat record specifies the identifier of a series or data point that is formatted.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class DataFormat : IBiff8Structure
    {
        /// <summary>
        /// Three 16-bit indexes followed by a 16-bit field that is not kept, giving 8 bytes.
        /// </summary>
        private ushort _xi;
        private ushort _yi;
        private ushort _iss;

        ///<summary>Specifies the index of the category of the data point to format.</summary>
        public ushort XiField { get { return _xi; } set { _xi = value; } }
        ///<summary>Specifies the index of the series that includes the data point to format.</summary>
        public ushort YiField { get { return _yi; } set { _yi = value; } }
        ///<summary>Specifies the data point to be formatted.</summary>
        public ushort IssField { get { return _iss; } set { _iss = value; } }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _xi = reader.ReadUInt16();
            _yi = reader.ReadUInt16();
            _iss = reader.ReadUInt16();
            // Discarded on read and written back as zero.
            reader.ReadUInt16();//not used
        }
        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_xi);
            writer.Write(_yi);
            writer.Write(_iss);
            writer.Write(ushort.MinValue); //not used
        }
        public BiffRec Type
        {
            get { return BiffRec.DATAFORMAT; }
        }
        public int Size
        {
            get { return 8; }
        }
    }
}
