namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The SBaseRef record specifies a reference base for that worksheet in an external cell reference in a formula.
    /// </summary>
    [CLSCompliant(false), EditorBrowsable(EditorBrowsableState.Never)]
    public class SBaseRef : IBiff8Structure
    {
        /// <summary>
        /// Holds the only field of the record; the record body is exactly one Ref8U, so the
        /// structure adds no header or padding of its own.
        /// </summary>
        private Ref8U _ref;

        /// <summary>
        /// Gets or sets RefU structure that specifies a range of cells on another worksheet in the workbook in the external cell reference.
        /// </summary>
        public Ref8U Ref { get { return _ref; } set { _ref = value; } }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            // A fresh Ref8U is created on every read, so a previously assigned instance is
            // replaced rather than filled in place.
            _ref = new Ref8U(); _ref.Read(reader);
        }

        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            // When no reference was read or assigned, nothing is written, and the emitted bytes
            // then fall short of the fixed Size reported below.
            if (_ref != null)
            {
                _ref.Write(writer);
            }
        }

        # region Method

        /// <summary>
        /// Gets type of this structure.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.SBASEREF; }
        }

        /// <summary>
        /// Returns current size of this structure.
        /// </summary>
        public int Size
        {
            // Size comes from a new Ref8U rather than from the held one, so it stays constant and
            // is reported even when no reference is set.
            get { return new Ref8U().Size; }
        }

        #endregion
    }
}
