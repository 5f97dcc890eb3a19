using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A cell value that carries its own number format (shown so whatever the cell's style says).</summary>
    public sealed class FormattedCellValue
    {
        private FormattedCellValue(object value, NumberFormat format, IFormatter formatter)
        {
            BasicValue = new CellValue(value);
            Format = format;
            Formatter = formatter;
        }

        /// <summary>A value with a number format, formatted for the workbook's culture.</summary>
        public static FormattedCellValue Create(IWorkbook workbook, object value, NumberFormat format)
        {
            if (value is FormattedCellValue inner) value = inner.BasicValue.GetObject(null, false);
            return new FormattedCellValue(value, format, format?.GetFormatter(workbook, null));
        }

        /// <summary>The value itself.</summary>
        public IReadonlyPrimitiveValue BasicValue { get; }

        public NumberFormat Format { get; }

        /// <summary>The formatter of <see cref="Format"/> (null without a format).</summary>
        public IFormatter Formatter { get; }
    }
}
