using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Excel
{
    /// <summary>
    /// One cell format (XF) of a workbook: font, number format, alignment, protection, borders and
    /// fill. The readers hand these to the host, and the host hands them back for writing.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExcelXFormat : JalneFenXF, JalneFenSupportFontStyle
    {
        private int[] borderStyle = new int[5];
        private Color[] borderColor = new Color[5];

        public ExcelXFormat()
        {
            Locked = true;
        }

        public short FontID { get; set; }

        public Font Font { get; set; }

        public short FormatID { get; set; }

        public string Format { get; set; }

        public bool IsLockedOrHiddenSet { get; set; }

        public bool Locked { get; set; }

        public bool Hidden { get; set; }

        public bool Style { get; set; }

        public bool L123Prefix { get; set; }

        public byte AlignHorz { get; set; }

        /// <summary>0 top, 1 center, 2 bottom (the default of a new format), 3 justify.</summary>
        public byte AlignVert { get; set; } = 2;

        public bool JustLast { get; set; }

        public bool Wrap { get; set; }

        public byte Rotation { get; set; }

        public byte Indent { get; set; }

        public bool ShrinkToFit { get; set; }

        public bool MergeCell { get; set; }

        public byte ReadingOrder { get; set; }

        public bool BorderSet { get; set; }

        /// <summary>Bit 2 a diagonal going down, bit 1 one going up.</summary>
        public byte DiagonalStyle { get; set; }

        /// <summary>The pattern background color.</summary>
        public Color BackBackColor { get; set; }

        /// <summary>The pattern foreground color; for a solid fill, the fill color.</summary>
        public Color BackForeColor { get; set; }

        public bool IsBackSet { get; set; }

        public bool IsFontSet { get; set; }

        public Color ForeColor { get; set; }

        public FormatType CellType { get; set; }

        /// <summary>The fill pattern of the cell; a format read from a file without a fill has None.</summary>
        public FillPattern FillPattern { get; set; }

        /// <summary>
        /// Set on the format of a conditional rule: the font style flags below replace the font
        /// (a differential format carries only the styles it changes).
        /// </summary>
        public bool UseFontStyle { get; set; }

        public bool IsRegularFontStyleSet { get; set; }

        public bool IsBoldFontStyleSet { get; set; }

        public bool IsItalicFontStyleSet { get; set; }

        public bool IsUnderlineFontStyleSet { get; set; }

        public bool IsNoUnderlineFontStyleSet { get; set; }

        public bool IsStrikeoutFontStyleSet { get; set; }

        public bool IsNoStrikeoutFontStyle { get; set; }

        /// <summary>The BIFF8 line styles of the left, top, right, bottom and diagonal borders.</summary>
        public int[] GetBorderStyle()
        {
            return borderStyle;
        }

        public void SetBorderStyle(int[] styles)
        {
            borderStyle = styles;
        }

        public Color[] GetBorderColor()
        {
            return borderColor;
        }

        public void SetBorderColor(Color[] colors)
        {
            borderColor = colors;
        }
    }
}
