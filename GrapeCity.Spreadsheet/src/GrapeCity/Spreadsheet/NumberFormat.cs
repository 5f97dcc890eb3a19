using System;
using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A number format code such as "0.00", "#,##0", "0%", "yyyy-mm-dd" or "General".</summary>
    [Serializable]
    public sealed class NumberFormat : IEquatable<NumberFormat>
    {
        public NumberFormat(string formatCode)
        {
            FormatCode = formatCode ?? string.Empty;
        }

        public string FormatCode { get; }

        public bool IsEmpty() => FormatCode.Length == 0;

        public bool IsGeneral => IsEmpty() || string.Equals(FormatCode, "General", StringComparison.OrdinalIgnoreCase);

        public IFormatter GetFormatter(CultureInfo culture) => new NumberFormatter(FormatCode, culture ?? CultureInfo.CurrentCulture);

        public NumberFormat Clone() => new NumberFormat(FormatCode);

        public bool Equals(NumberFormat other) => other != null && string.Equals(other.FormatCode, FormatCode, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as NumberFormat);

        public override int GetHashCode() => FormatCode.GetHashCode();

        public override string ToString() => FormatCode;
    }
}
