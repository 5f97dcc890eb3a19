/*
 * Builds a worksheet reference from this range's bounds, passing -1 on any axis whose start index
 * is -1 so whole rows, columns or the sheet stay unbounded there.
 */
using GrapeCity.Spreadsheet;

using IWorksheet = GrapeCity.Spreadsheet.IWorksheet;
using Reference = GrapeCity.Spreadsheet.Reference;

namespace FarPoint.Win.Spread.Model
{
    partial class CellRange
    {
        internal WorksheetReference ToWorksheetReference(Worksheet ws)
        {
            // Row2 is not used when Row is -1: with RowCount -1 it would give -3, not -1.
            if (this.Row == -1)
            {
                if (this.Column != -1)
                    return new WorksheetReference(ws, -1, this.Column, -1, this.Column2);
                else
                    return new WorksheetReference(ws, -1,-1, -1,-1);
            }
            else
            {
                // Row2 and Column2 are inclusive ends, so Row 2 with RowCount 3 gives Row2 4.
                if (this.Column == -1)
                    return new WorksheetReference(ws, this.Row, -1, this.Row2, -1);
                else
                    return new WorksheetReference(ws, this.Row, this.Column, this.Row2, this.Column2);
            }
        }
    }
}
