/*
 * A table collection whose empty-row check also needs the active sheet view to show no sparklines
 * in the checked span; the base check runs first, so sparklines are looked up only for rows the
 * base considers empty.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using SheetView = FarPoint.Win.Spread.SheetView;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

internal class ViewBoundTables : SpreadTables
{
    public ViewBoundTables(Worksheet worksheet)
        : base(worksheet)
    {
        _worksheet = worksheet;
    }
    Worksheet _worksheet;

    #region IsEmptyRow

    internal override bool IsEmptyRow(int r1, int c1, int r2)
    {
        SheetView sheet = ((SpreadWorksheetAdapter)_worksheet).ActiveView;
        int colCnt = r2 - c1 + 1;
        return base.IsEmptyRow(r1, c1, r2) && !sheet.HasSparklinesInRange(r1, c1, 1, colCnt);
    }

    #endregion
}
