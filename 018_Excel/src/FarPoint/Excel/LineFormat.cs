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
        private LongRGB _rgb;
        private LineStyle _lns;
        private short _we;
        private bool _fAuto;
        private bool _fAxisOn;
        private bool _fAutoCo;
        private short _icv;

        /// <summary>
        /// Gets or sets the color of the line.
        /// </summary>
        public LongRGB rgb { get { return _rgb; } set { _rgb = value; } }
        /// <summary>
        /// Gets or sets the style of the line.
        /// </summary>
        public LineStyle lns { get { return _lns; } set { _lns = value; } }
        /// <summary>
        /// Gets or sets the thickness of the line.
        /// </summary>
        public short we { get { return _we; } set { _we = value; } }
        /// <summary>
        /// Gets or sets whether the line has default formatting.
        /// </summary>
        public bool fAuto { get { return _fAuto; } set { _fAuto = value; } }
        /// <summary>
        /// Gets or sets whether the axis line is displayed.
        /// </summary>
        public bool fAxisOn { get { return _fAxisOn; } set { _fAxisOn = value; } }
        /// <summary>
        /// Gets or sets whether the line color is automatic.
        /// </summary>
        public bool fAutoCo { get { return _fAutoCo; } set { _fAutoCo = value; } }
        /// <summary>
        /// Gets or sets the palette color of the line.
        /// </summary>
        public Color icvLineColor
        {
            get { return ColorPalette.GetColor(_icv); }
            // Colors with no matching palette entry fall back to the index given as the second
            // argument of GetColorIndex.
            set { _icv = (short)ColorPalette.GetColorIndex(value, 77); }
        }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _rgb = new LongRGB();
            _rgb.Read(reader);
            // The 16-bit value is cast to the enum unchecked, so values outside the enum are kept
            // and written back as read.
            _lns = (LineStyle)(short)reader.ReadUInt16();
            _we = reader.ReadInt16();
            // Flag word: bit 0 is fAuto, bit 2 fAxisOn, bit 3 fAutoCo; bit 1 and the higher bits
            // are dropped.
            short tmp = reader.ReadInt16();
            _fAuto = ((tmp & 1) == 1);
            _fAxisOn = ((tmp & 4) == 4);
            _fAutoCo = ((tmp & 8) == 8);
            _icv = reader.ReadInt16();
        }
        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            if (_rgb != null)
            {
                _rgb.Write(writer);
            }
            else
            {
                new LongRGB().Write(writer);
            }
            // Written back through short and ushort so the 16-bit value is kept unchanged,
            // including values outside the enum.
            writer.Write((ushort)(short)_lns);
            writer.Write(_we);
            // Only the three known flags are rebuilt; a value of 13 means all three are set.
            short tmp = 0;
            if (_fAuto) tmp |= 1;
            if (_fAxisOn) tmp |= 4;
            if (_fAutoCo) tmp |= 8;
            writer.Write(tmp);
            writer.Write(_icv);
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
