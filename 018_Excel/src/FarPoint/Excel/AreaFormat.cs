namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// The AreaFormat record specifies the pattern and colors used to fill an area.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class AreaFormat : IBiff8Structure
    {
        /// <summary>
        /// Foreground color is read before background color; swapping them would change the fill
        /// colors.
        /// </summary>
        private LongRGB _rgbFore;
        private LongRGB _rgbBack;
        private ushort _fls;
        private bool _fAuto;
        private bool _fInvertNeg;
        private short _icvFore;
        private short _icvBack;

        /// <summary>
        /// Gets or sets the foreground color of the fill pattern.
        /// </summary>
        public LongRGB rgbFore { get { return _rgbFore; } set { _rgbFore = value; } }
        /// <summary>
        /// Gets or sets the background color of the fill pattern.
        /// </summary>
        public LongRGB rgbBack { get { return _rgbBack; } set { _rgbBack = value; } }
        /// <summary>
        /// Gets or sets the fill pattern.
        /// </summary>
        public ushort fls { get { return _fls; } set { _fls = value; } }
        /// <summary>
        /// Gets or sets whether the area has default formatting.
        /// </summary>
        public bool fAuto { get { return _fAuto; } set { _fAuto = value; } }
        /// <summary>
        /// Gets or sets whether the colors are swapped for negative values.
        /// </summary>
        public bool fInvertNeg { get { return _fInvertNeg; } set { _fInvertNeg = value; } }
        /// <summary>
        /// Gets or sets the palette foreground color.
        /// </summary>
        public Color icvForeColor
        {
            get { return ColorPalette.GetColor(_icvFore); }
            // When the color is not in the palette, the foreground index falls back to 78 and the
            // background index to 9.
            set { _icvFore = (short)ColorPalette.GetColorIndex(value, 78); }
        }
        /// <summary>
        /// Gets or sets the palette background color.
        /// </summary>
        public Color icvBackColor
        {
            get { return ColorPalette.GetColor(_icvBack); }
            set { _icvBack = (short)ColorPalette.GetColorIndex(value, 9); }
        }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _rgbFore = new LongRGB();
            _rgbFore.Read(reader);
            _rgbBack = new LongRGB();
            _rgbBack.Read(reader);
            _fls = reader.ReadUInt16();
            // Flag word: bit 0 is fAuto and bit 1 is fInvertNeg; other bits are not preserved.
            short tmp = reader.ReadInt16();
            _fAuto = ((tmp & 1) == 1);
            _fInvertNeg = ((tmp & 2) == 2);
            _icvFore = reader.ReadInt16();
            _icvBack = reader.ReadInt16();
        }
        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            // A null color is skipped, which shortens the written record relative to Size and
            // shifts the following fields.
            if (_rgbFore != null)
            {
                _rgbFore.Write(writer);
            }
            if (_rgbBack != null)
            {
                _rgbBack.Write(writer);
            }
            writer.Write(_fls);
            // A value of 3 sets both fAuto and fInvertNeg.
            short tmp = 0;
            if (_fAuto) tmp |= 1;
            if (_fInvertNeg) tmp |= 2;
            writer.Write(tmp);
            writer.Write(_icvFore);
            writer.Write(_icvBack);
        }
        /// <summary>
        /// Gets type of this record.
        /// </summary>
        public BiffRec Type
        {
            // BiffRec.AREAFORAMT is used with its spelling as it stands.
            get { return BiffRec.AREAFORAMT; }
        }
        /// <summary>
        /// Returns current size of this structure.
        /// </summary>
        public int Size
        {
            // Two colors plus four 16-bit fields; Size is fixed regardless of whether the colors
            // are set.
            get { return 2 * new LongRGB().Size + 2 + 2 + 2 + 2; }
        }
    }
}
