using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A criterion of one column of an auto filter: a row shows only when its cell in the column matches.</summary>
    public abstract class Filter
    {
        /// <summary>True when the cell (row, column) of <paramref name="sheet"/> passes; <paramref name="column"/> holds the column's values when the filter needs all of them.</summary>
        internal abstract bool IsMatch(Worksheet sheet, int row, int column, AutoFilterColumn columnFilters);

        protected static object ValueOf(Worksheet sheet, int row, int column) => CellValue.Normalize(sheet.GetValue(row, column));

        public virtual Filter Clone() => (Filter)MemberwiseClone();
    }
}
