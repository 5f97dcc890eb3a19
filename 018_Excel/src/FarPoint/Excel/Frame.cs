namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The Frame record specifies whether a displayed text box has a shadow and defines the offset between the display of the text box and the display of the entire chart.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Frame : IBiff8Structure
    {
        /// <summary>
        /// Two 16-bit fields, the frame type and a flag word, giving the 4 bytes in Size.
        /// </summary>
        private ushort _frt;
        private bool _fAutoSize;
        private bool _fAutoPosition;

        ///<summary>Specifies the record identifier.</summary>
        public ushort frt
        {
            get { return _frt; }
            set { _frt = value; }
        }

        /// <summary>
        /// When true both the width and height of the frame is calculated automatically. If fAutoSize is false, then fAutoPosition shall be false.
        /// </summary>
        public bool fAutoSize
        {
            get { return _fAutoSize; }
            set { _fAutoSize = value; }
        }
        /// <summary>
        ///  When set the top left corner of the frame is calculated automatically.
        /// </summary>
        public bool fAutoPosition
        {
            get { return _fAutoPosition; }
            set { _fAutoPosition = value; }
        }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _frt = reader.ReadUInt16();
            // The flag word carries fAutoSize in bit 0 and fAutoPosition in bit 1; any other bits
            // are not kept.
            short tmp = reader.ReadInt16();

            // Tests one bit each; a flag word of 3 sets both properties and 2 sets only
            // fAutoPosition.
            _fAutoSize = ((tmp & 1) == 1);
            _fAutoPosition = ((tmp & 2) == 2);
        }


        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_frt);
            // Rebuilt from the two flags alone, so any other bits read from the file are written
            // back as zero.
            short tmp = 0;
            if (_fAutoSize) tmp |= 1;
            if (_fAutoPosition) tmp |= 2;

            // Flags follow the frame type, matching the order Read expects.
            writer.Write(tmp);
        }

        /// <summary>
        /// Gets type of this record.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.FRAME; }
        }
        /// <summary>
        /// Returns current size of this structure.
        /// </summary>
        public int Size
        {
            get { return 4; }
        }
    }
}
