namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The SeriesText record specifies the caption text of the entry for a series in legends.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class SeriesText : IBiff8Structure
    {
        /// <summary>
        /// The text follows a 16-bit id field that this class does not keep.
        /// </summary>
        private ShortXLUnicodeString _stText;
        /// <summary>
        /// Shorthand XLUnicode text.The number of bytes assigned to cch MUST NOT be greater than 2,048 (0x0800).
        /// </summary>
        public ShortXLUnicodeString stText { get { return _stText; } set { _stText = value; } }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            // The id is read and discarded; Write always emits 0.
            short tmp = reader.ReadInt16();//id
            _stText = new ShortXLUnicodeString();
            _stText.Read(reader);
        }
        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write((short)0);//id
            if (_stText != null) { _stText.Write(writer); }
        }
        /// <summary>
        /// Gets type of this structure.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.SERIESTEXT; }
        }
        /// <summary>
        /// Returns current size of this structure.
        /// </summary>
        public int Size
        {
            // Two id bytes plus the string; throws when stText is null.
            get { return 2 + _stText.Size; }
        }
    }
}
