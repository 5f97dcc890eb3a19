namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The MsoDrawingGroup structure specifies drawing group object data stored in an array of Escher records.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class MsoDrawingGroup : IBiff8Structure
    {
        /// <summary>
        /// Raw Escher bytes are kept opaque and written back unchanged, so drawing group data
        /// survives a load and save without being parsed.
        /// </summary>
        private byte[] _rgChildRec;
        /// <summary>
        /// Starts at -1 until the constructor supplies the byte count; every instance is built
        /// through the sized constructor, so Read always uses that count.
        /// </summary>
        private int _size = -1;

        /// <summary>
        /// Gets or sets A byte array that contains zero or more drawing group Escher records.
        /// </summary>
        public byte[] rgChildRec { get { return _rgChildRec; } set { _rgChildRec = value; } }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="size">Specifies byte size of this structure.</param>
        public MsoDrawingGroup(int size)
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
            // Reads exactly the size given at construction; ReadBytes returns fewer bytes if the
            // stream ends early, so the array can be shorter than Size.
            _rgChildRec = reader.ReadBytes(_size);
        }


        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            // A null array writes nothing; a shorter array read from a truncated stream writes
            // fewer bytes than Size reports.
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
            get { return BiffRec.MSODRAWINGGROUP; }
        }

        /// <summary>
        /// Gets byte size of this structure.
        /// </summary>
        public int Size
        {
            get { return _size; }
            // Only subclasses can change the size, so code replacing rgChildRec from outside must
            // keep its length equal to the constructed size.
            protected set { _size = value; }
        }
        #endregion
    }
}
