using System;
using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The formatting of a cell: number format, font, fill, alignment, borders and protection. Each part applies only
    /// where set; <see cref="Empty"/> sets nothing, and combining styles fills the unset parts from the style below.
    /// </summary>
    [Serializable]
    public struct StyleFormat : IEquatable<StyleFormat>
    {
        private NumberFormat numberFormat;

        public static readonly StyleFormat Empty = default(StyleFormat);

        /// <summary>The number format; <see cref="GrapeCity.Spreadsheet.NumberFormat.Empty"/> when not set.</summary>
        public NumberFormat NumberFormat
        {
            get => numberFormat ?? NumberFormat.Empty;
            set => numberFormat = value;
        }

        public string NumberFormatCode => NumberFormat.FormatCode;

        public Font Font;

        public Fill Fill;

        /// <summary>The gradient the fill paints, when the fill refers to one (read out of the workbook's styles; travels with <see cref="Fill"/>).</summary>
        public GradientFillEffect GradientFillEffect;

        public Alignment Alignment;

        public Border Border;

        public CellProtection Protection;

        /// <summary>Text typed with a leading apostrophe keeps it as text.</summary>
        public bool QuotePrefix;

        /// <summary>Which groups a named style applies.</summary>
        public StyleFormatApplyment Applyment;

        /// <summary>Data a host keeps with the style (combined with the style below by the host).</summary>
        public ICompositeExtendData Extended;

        /// <summary>Set on the style of a cell whose text spills over its neighbours.</summary>
        public bool IsOverflowCell { get; private set; }

        public void MarkAsOverflowCell() => IsOverflowCell = true;

        public bool IsEmpty() => (numberFormat == null || numberFormat.IsEmpty()) && Font.IsEmpty() && Fill.IsEmpty() && Alignment.IsEmpty()
            && Border.IsEmpty() && Protection.IsEmpty() && !QuotePrefix && Extended == null;

        /// <summary>True when the format has no fill and an automatic font colour (cells of the Normal style look so).</summary>
        public bool IsNormalStyle() => Fill.IsEmpty() && (Font.Color.IsEmpty() || Font.Color.IsAutoColor());

        /// <summary>Scales the font size by a zoom (a format drawn zoomed).</summary>
        public void ScaleFont(double zoom)
        {
            if (zoom <= 0 || zoom == 1 || Font.Size <= 0) return;
            var f = Font;
            f.Size = f.Size * zoom;
            Font = f;
        }

        /// <summary>Takes the parts <paramref name="other"/> sets: all when <paramref name="overwrite"/>, else only those unset here.</summary>
        public void Merge(StyleFormat other, bool overwrite)
        {
            if (other.numberFormat != null && !other.numberFormat.IsEmpty() && (overwrite || numberFormat == null || numberFormat.IsEmpty()))
                numberFormat = other.numberFormat;
            Font.Merge(other.Font, overwrite);
            if (!other.Fill.IsEmpty() && (overwrite || Fill.IsEmpty()))
            {
                Fill = other.Fill;
                GradientFillEffect = other.GradientFillEffect;
            }
            Alignment.Merge(other.Alignment, overwrite);
            Border.Merge(other.Border, overwrite);
            Protection.Merge(other.Protection, overwrite);
            if (other.QuotePrefix && overwrite) QuotePrefix = true;
            if (other.Extended != null && (overwrite || Extended == null)) Extended = other.Extended;
        }

        /// <summary>The formatter of this style's number format, for the workbook's culture (or <paramref name="culture"/>).</summary>
        public IFormatter GetFormatter(IWorkbook workbook, CultureInfo culture) => NumberFormat.GetFormatter(workbook, culture);

        public IFormatter GetFormatter(Workbook workbook, CultureInfo culture) => NumberFormat.GetFormatter(workbook, culture);

        public bool Equals(StyleFormat other) => Equals(NumberFormat, other.NumberFormat) && Font == other.Font && Fill == other.Fill
            && Alignment.Equals(other.Alignment) && Border.Equals(other.Border) && Protection.Equals(other.Protection)
            && QuotePrefix == other.QuotePrefix && Applyment == other.Applyment && Equals(Extended, other.Extended);

        public override bool Equals(object obj) => obj is StyleFormat s && Equals(s);

        public override int GetHashCode() => NumberFormat.GetHashCode() ^ Font.GetHashCode() ^ (Fill.GetHashCode() << 1) ^ (Alignment.GetHashCode() << 2);

        public static bool operator ==(StyleFormat a, StyleFormat b) => a.Equals(b);

        public static bool operator !=(StyleFormat a, StyleFormat b) => !a.Equals(b);
    }
}
