namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The ContinueFrt12 record specifies the contents of the OfficeArtDgContainer record that is divided across multiple record boundaries.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class ContinueFrt12 : IBiff8Structure
    {
        /// <summary>
        /// Whole record body length including the FrtRefHeader; Read subtracts the header size to
        /// get the data length.
        /// </summary>
        private int _size;
        private FrtRefHeader _frtRefHeader;
        private byte[] _rgb;

        /// <summary>
        /// Gets or sets FrtRefHeader structure that specifies the option flags for the record.
        /// </summary>
        public FrtRefHeader frtRefHeader { get { return _frtRefHeader; } set { _frtRefHeader = value; } }

        /// <summary>
        /// Gets or sets A byte array that contains bytes of the OfficeArtDgContainer recordf.
        /// </summary>
        public byte[] rgb { get { return _rgb; } set { _rgb = value; } }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="size">Specifies byte size of this structure. The FrtRefHeader structure is not included.</param>
        public ContinueFrt12(int size)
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
            _frtRefHeader = new FrtRefHeader();
            _frtRefHeader.Read(reader);
            // Data length is the body length less the header; a body shorter than the header gives
            // a negative count, and ReadBytes throws on that.
            _rgb = reader.ReadBytes(_size - _frtRefHeader.Size);
        }


        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            if (_frtRefHeader != null)
            {
                _frtRefHeader.Write(writer);
            }
            // Writes without a null check, so rgb must be set before writing.
            writer.Write(_rgb);
        }

        #region Method

        /// <summary>
        /// Gets type of this structure.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.CONTINUEFRT12; }
        }
        /// <summary>
        /// Gets byte size of this structure. The FrtRefHeader structure is not included.
        /// </summary>
        public int Size
        {
            // Returns the constructed length, which, as read, already counts the header despite
            // the summary.
            get { return _size; }
        }
        #endregion
    }
}
