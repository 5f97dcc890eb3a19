namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The BRAI record specifies a reference to the source data for all attributes of a chart.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class BRAI : IBiff8Structure
    {
        /// <summary>
        /// Layout: two single bytes, a flag word, the number format and then the variable-length
        /// formula.
        /// </summary>
        private byte _id;
        private byte _rt;
        private byte _fUnlinkedIfmt;
        private ushort _ifmt;
        private ChartParsedFormula _formula;

        /// <summary>
        /// Gets or sets A value that specifies the type of linking or reference to the source data.
        /// </summary>
        public byte id { get { return _id; } set { _id = value; } }

        /// <summary>
        ///Gets or sets A value that specifies the type of source data that is referenced
        /// </summary>
        public byte rt { get { return _rt; } set { _rt = value; } }

        /// <summary>
        /// Gets or sets A flag that has no meaning if the type of source data is unlinked text.
        /// </summary>
        public byte fUnlinkedIfmt { get { return _fUnlinkedIfmt; } set { _fUnlinkedIfmt = value; } }

        /// <summary>
        /// Gets or sets A value that specifies a number format to use when displaying the source data values.
        /// </summary>
        public ushort ifmt { get { return _ifmt; } set { _ifmt = value; } }

        /// <summary>
        /// Gets or sets ChartFormulaValue structure that specifies a formula expression used to obtain the source data.
        /// </summary>
        public ChartParsedFormula Formula { get { return _formula; } set { _formula = value; } }

        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _id = reader.ReadByte();
            _rt = reader.ReadByte();
            // Only bit 0 of the flag word is kept; other bits are written back as zero.
            short tmp = reader.ReadInt16();
            _fUnlinkedIfmt = (byte)(tmp & 1);
            _ifmt = reader.ReadUInt16();
            // The formula is last and variable-length, so it must be read after the fixed six
            // bytes.
            _formula = new ChartParsedFormula();
            _formula.Read(reader);
        }


        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_id);
            writer.Write(_rt);
            // The flag byte is widened into the 16-bit flag word; a value above 1 sets extra bits
            // that Read would not keep.
            int tmp = 0;
            tmp |= _fUnlinkedIfmt;
            writer.Write((ushort)tmp);
            writer.Write(_ifmt);
            if (_formula != null)
            {
                _formula.Write(writer);
            }
            else
            {
                writer.Write((ushort)0);
            }
        }
        /// <summary>
        /// Gets type of this structure.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.BRAI; }
        }
        /// <summary>
        /// Returns current size of this structure.
        /// </summary>
        public int Size
        {
            // Six fixed bytes plus the formula; without a formula 2 bytes for an empty formula
            // length are counted and written.
            get { return 6 + (_formula != null ? _formula.Size : 2); }
        }
    }
}
