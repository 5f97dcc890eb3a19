using GrapeCity.Spreadsheet.PivotTables;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The filter button of the cells of a pivot table: the part of the cell a press on which opens
    /// the filter menu of the pivot fields there (SpreadView.ShowPivotFilterMenu). The menu shown
    /// last is kept, so that a second press on the button closes it instead of opening another.
    /// </summary>
    internal sealed class PivotFilterMenuState : IPivotTableCellType
    {
        internal PivotFilterMenuState(IPivotTable pivotTable)
        {
            PivotTable = pivotTable;
        }

        /// <summary>The pivot table whose cell the button is on.</summary>
        public IPivotTable PivotTable { get; }

        /// <summary>The pivot filter menu shown last (visible or closed), or null before the first.</summary>
        internal static PivotFieldMenu ActiveMenu { get; set; }
    }
}
