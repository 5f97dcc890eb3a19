namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The Units record specifies the units that are used in the display of a chart. 
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Units : IBiff8Structure
    {
        /// <summary>
        /// Read and written back as is so the 2-byte record round-trips.
        /// </summary>
        private short _reserved;
        /// <summary>
        /// Not used. MUST be ignored.
        /// </summary>
        public short reserved { get { return _reserved; } set { _reserved = value; } }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _reserved = reader.ReadInt16();
        }
        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_reserved);
        }
        public BiffRec Type
        {
            get { return BiffRec.UNITS; }
        }
        public int Size
        {
            get { return 2; }
        }
    }
}
