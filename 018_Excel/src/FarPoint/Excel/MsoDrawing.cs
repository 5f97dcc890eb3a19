namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The MsoDrawing structure specifies drawing object data stored in an array of Escher records.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class MsoDrawing : IBiff8Structure
    {
        /// <summary>
        /// Drawing Escher records are kept as an uninterpreted byte block and written back
        /// verbatim.
        /// </summary>
        private byte[] _rgChildRec;
        /// <summary>
        /// Set by the constructor to the record body length; Read takes exactly this many bytes.
        /// </summary>
        private int _size = -1;

        /// <summary>
        /// Gets or sets A byte array that contains zero or more drawing Escher records.
        /// </summary>
        public byte[] rgChildRec { get { return _rgChildRec; } set { _rgChildRec = value; } }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="size">Specifies byte size of this structure.</param>
        public MsoDrawing(int size)
        {
            _size = size;
        }

        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            // Consumes the full record body as given by the size; a short stream yields a shorter
            // array instead of an exception.
            _rgChildRec = reader.ReadBytes(_size);
        }


        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            // Writes only what is held, so if rgChildRec is replaced with an array of another
            // length, Size no longer matches the written bytes.
            if (_rgChildRec != null)
            {
                writer.Write(_rgChildRec);
            }
        }

        #region Method

        /// <summary>
        /// Gets type of this structure.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.MSODRAWING; }
        }
        /// <summary>
        /// Gets byte size of this structure.
        /// </summary>
        public int Size
        {
            // Returns the constructed length, not the current array length.
            get { return _size; }

        }

        #endregion

    }
}
