/*
 * Row-indexed access: read or write a row's value, get its location as a Point, and read the row
 * count.
 */
using FarPoint.Win.Spread.UI;
using GrapeCity.Spreadsheet;
using System.Drawing;

internal interface IRowLayout
{
    object GetRowValue(int row);

    void SetRowValue(int row, int first, int second, ModifierFlags modifiers);

    Point GetRowLocation(int row);

    int RowCount { get; }
}
