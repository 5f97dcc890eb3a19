namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// The LineFormat record specifies the appearance of a line.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class LineFormat : IBiff8Structure
    {
        /// <summary>
        /// Field order follows the record layout: color, pattern, weight, flags and palette index.
        /// </summary>
        private LongRGB _a;
        private LineStyle _b;
        private short _c;
        private bool _d;
        private bool _e;
        private bool _f;
        private short _g;

        /// <summary>
        /// Gets or sets the color of the line.
        /// </summary>
        public LongRGB rgb { get { return _a; } set { _a = value; } }
        /// <summary>
        /// Gets or sets the style of the line.
        /// </summary>
        public LineStyle lns { get { return _b; } set { _b = value; } }
        /// <summary>
        /// Gets or sets the thickness of the line.
        /// </summary>
        public short we { get { return _c; } set { _c = value; } }
        /// <summary>
        /// Gets or sets whether the line has default formatting.
        /// </summary>
        public bool fAuto { get { return _d; } set { _d = value; } }
        /// <summary>
        /// Gets or sets whether the axis line is displayed.
        /// </summary>
        public bool fAxisOn { get { return _e; } set { _e = value; } }
        /// <summary>
        /// Gets or sets whether the line color is automatic.
        /// </summary>
        public bool fAutoCo { get { return _f; } set { _f = value; } }
        /// <summary>
        /// Gets or sets the palette color of the line.
        /// </summary>
        public Color icvLineColor
        {
            get { return ColorPalette.GetColor(_g); }
            // Colors with no matching palette entry fall back to the index given as the second
            // argument of GetColorIndex.
            set { _g = (short)ColorPalette.GetColorIndex(value, 77); }
        }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _a = new LongRGB();
            _a.Read(reader);
            // The 16-bit value is cast to the enum unchecked, so values outside the enum are kept
            // and written back as read.
            _b = (LineStyle)(short)reader.ReadUInt16();
            _c = reader.ReadInt16();
            // Flag word: bit 0 is fAuto, bit 2 fAxisOn, bit 3 fAutoCo; bit 1 and the higher bits
            // are dropped.
            short tmp = reader.ReadInt16();
            _d = ((tmp & 1) == 1);
            _e = ((tmp & 4) == 4);
            _f = ((tmp & 8) == 8);
            _g = reader.ReadInt16();
        }
        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            if (_a != null)
            {
                _a.Write(writer);
            }
            else
            {
                new LongRGB().Write(writer);
            }
            // Written back through short and ushort so the 16-bit value is kept unchanged,
            // including values outside the enum.
            writer.Write((ushort)(short)_b);
            writer.Write(_c);
            // Only the three known flags are rebuilt; a value of 13 means all three are set.
            short tmp = 0;
            if (_d) tmp |= 1;
            if (_e) tmp |= 4;
            if (_f) tmp |= 8;
            writer.Write(tmp);
            writer.Write(_g);
        }
        /// <summary>
        /// Gets type of this record.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.LINEFORMAT; }
        }
        /// <summary>
        /// Returns current size of this structure.
        /// </summary>
        public int Size
        {
            // The color plus four 16-bit fields; eight bytes follow the LongRGB.
            get { return new LongRGB().Size + 2 + 2 + 2 + 2; }
        }
    }
}
