using System;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Tells which cells of a style model changed and how (the range the view refreshes its input
/// method settings for). Row and column are -1 for the whole sheet.
/// </summary>
internal class CellRangeEventArgs : EventArgs
{
    private readonly int row;
    private readonly int column;
    private readonly int rowCount;
    private readonly int columnCount;
    private readonly SheetStyleModelEventType type;

    public CellRangeEventArgs(int row, int column, int rowCount, int columnCount, SheetStyleModelEventType type)
    {
        this.row = row;
        this.column = column;
        this.rowCount = rowCount;
        this.columnCount = columnCount;
        this.type = type;
    }

    public int Row { get { return row; } }
    public int Column { get { return column; } }
    public int RowCount { get { return rowCount; } }
    public int ColumnCount { get { return columnCount; } }
    public SheetStyleModelEventType Type { get { return type; } }
}
