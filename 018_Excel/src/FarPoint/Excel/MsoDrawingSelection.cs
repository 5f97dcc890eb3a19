namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The MsoDrawingSelection structure specifies current selections in the opened window.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class MsoDrawingSelection : IBiff8Structure
    {
        /// <summary>
        /// Byte count of the record body, fixed at construction and used both for reading and for
        /// the reported Size.
        /// </summary>
        private int _size;
        /// <summary>
        /// Selection data is kept as raw bytes and round-tripped without interpretation.
        /// </summary>
        private byte[] _selection;

        /// <summary>
        /// Gets or sets A byte array that contains zero or more drawing Escher records.
        /// </summary>
        public byte[] selection
        {
            get { return _selection; }
            set { _selection = value; }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="size">Specifies byte size of this structure.</param>
        public MsoDrawingSelection(int size)
        {
            // The size must be the record body length from the record header, since Read consumes
            // exactly this many bytes.
            _size = size;
        }

        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            // A truncated stream gives a shorter array here rather than throwing.
            _selection = reader.ReadBytes(_size); 
        }
        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            // Nothing is written when no selection bytes are held, even though Size still reports
            // the constructed length.
            if (_selection != null)
            {
                writer.Write(_selection);
            }
        }

        #region Method
        /// <summary>
        /// Gets type of this structure.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.MSODRAWINGSELECTION; }
        }
        /// <summary>
        /// Gets byte size of this structure.
        /// </summary>
        public int Size
        {
            get { return _size; }

        }
        #endregion
    }
}
