using System;
using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A number format code such as "0.00", "#,##0", "0%", "yyyy-mm-dd" or "General", with its built-in id when it is
    /// one of the spreadsheet's built-in formats, or a cell type that formats for itself.
    /// </summary>
    [Serializable]
    public sealed class NumberFormat : IEquatable<NumberFormat>
    {
        public NumberFormat(string formatCode)
            : this(-1, formatCode)
        {
        }

        public NumberFormat(int builtInId, string formatCode)
        {
            FormatCode = formatCode ?? string.Empty;
            BuiltInID = builtInId >= 0 ? builtInId : BuiltInNumberFormats.GetBuiltInId(FormatCode);
        }

        /// <summary>A format given by a cell type; the cell type formats when it is a formatter.</summary>
        public NumberFormat(string formatCode, ICellType cellType)
            : this(formatCode)
        {
            CellType = cellType;
        }

        /// <summary>No format set.</summary>
        public static readonly NumberFormat Empty = new NumberFormat(-1, string.Empty);

        public static readonly NumberFormat General = new NumberFormat(0, "General");

        public string FormatCode { get; }

        /// <summary>The built-in id (0 for General), or -1.</summary>
        public int BuiltInID { get; }

        public ICellType CellType { get; }

        public bool IsEmpty() => FormatCode.Length == 0 && CellType == null;

        public bool IsGeneral => FormatCode.Length == 0 || string.Equals(FormatCode, "General", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// True when a value typed with <paramref name="hinted"/> (the format its text implies: a date, a percentage, a currency...)
        /// may take that format in place of this one: this is General, or the hint is of another kind than this format (a
        /// date typed over a number format). A text format keeps typed values as text and is never replaced.
        /// </summary>
        public bool CanBeOverridden(ref NumberFormat hinted)
        {
            if (hinted == null || hinted.IsGeneral) return false;
            if (IsGeneral) return true;
            if (FormatCode == "@") return false;
            return Kind(GetFormatter(CultureInfo.InvariantCulture)) != Kind(hinted.GetFormatter(CultureInfo.InvariantCulture));
        }

        // The kind of a format for CanBeOverridden: 1 date/time, 2 percentage, 3 scientific, 4 fraction, 5 currency, 0 other numbers.
        private static int Kind(IFormatter f)
        {
            if (f == null) return 0;
            if (f.ContainsDateTimeFormat()) return 1;
            if (f.ContainsPercentage(0)) return 2;
            if (f.ContainsScientificFormat(0)) return 3;
            if (f.ContainsFraction()) return 4;
            return f.ContainsCurrencyFormat(0) ? 5 : 0;
        }

        public IFormatter GetFormatter(CultureInfo culture)
        {
            if (CellType is IFormatter f) return f;
            return new NumberFormatter(FormatCode, culture ?? CultureInfo.CurrentCulture);
        }

        public IFormatter GetFormatter(IWorkbook workbook, CultureInfo culture) => GetFormatter(culture ?? workbook?.WorkbookSet?.Culture);

        public IFormatter GetFormatter(Workbook workbook, CultureInfo culture) => GetFormatter(culture ?? workbook?.WorkbookSet?.Culture);

        public NumberFormat Clone() => (NumberFormat)MemberwiseClone();

        public bool Equals(NumberFormat other) => other != null && string.Equals(other.FormatCode, FormatCode, StringComparison.Ordinal) && Equals(other.CellType, CellType);

        public override bool Equals(object obj) => Equals(obj as NumberFormat);

        public override int GetHashCode() => FormatCode.GetHashCode();

        public override string ToString() => FormatCode;
    }
}
