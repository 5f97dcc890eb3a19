using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// What a sheet keeps while an Excel file is read into it or written from it: the active pane,
/// the default styles of rows and columns, the stores the optimized import fills (cell data,
/// style names, formulas) before they are handed to the sheet's models, and the importing state
/// the import replaces.
/// </summary>
internal sealed class ExcelDataHelper
{
    private readonly SheetView sheet;

    internal ExcelDataHelper(SheetView sheet)
    {
        this.sheet = sheet;
    }

    /// <summary>The sheet the data is kept for.</summary>
    internal SheetView Sheet
    {
        get { return sheet; }
    }

    /// <summary>The active pane of the sheet's window (3: the lower right, the one of an unsplit window).</summary>
    internal int ActivePane = 3;

    /// <summary>
    /// True while the optimized import fills the stores: merged ranges and note styles are then
    /// collected and applied when the import stops.
    /// </summary>
    internal bool IsOptimizing;

    /// <summary>True when the sheet was importing before the import began (put back when it stops).</summary>
    internal bool WasImporting;

    /// <summary>The number of rows and columns the stores are sized for.</summary>
    internal int RowCount;

    internal int ColumnCount;

    /// <summary>The default style index of each column that has one (column, style index).</summary>
    internal Dictionary<int, int> ColumnStyleIndexes = new Dictionary<int, int>();

    /// <summary>The default style index of each row that has one (row, style index).</summary>
    internal Dictionary<int, int> RowStyleIndexes = new Dictionary<int, int>();

    /// <summary>The frozen rows and columns read (the first row and column below and right of them).</summary>
    internal int FrozenTopRow;

    internal int FrozenLeftColumn;

    /// <summary>The selections read for the sheet's window, as the worksheet hands them on.</summary>
    internal object SelectionReference;

    /// <summary>The data model the cell values go to, and the store the optimized import fills for it.</summary>
    internal DefaultSheetDataModel DataModel;

    internal SparseMatrix DataStore;

    /// <summary>The style model the style names go to, and the store of the style names of the cells.</summary>
    internal DefaultSheetStyleModel StyleModel;

    internal SparseMatrix StyleStore;

    /// <summary>
    /// The data model the formulas go to while they are imported (null otherwise), and the store of
    /// the formulas of the cells handed to it when the formula import stops.
    /// </summary>
    internal DefaultSheetDataModel FormulaModel;

    internal SparseMatrix FormulaStore;

    /// <summary>The grid's worksheet values are imported into when the sheet's model is a worksheet model.</summary>
    internal SpreadWorksheet2 Worksheet;

    /// <summary>
    /// The value of a cell as read so far: from the store of the optimized import while it runs,
    /// else the sheet's.
    /// </summary>
    internal object GetValue(int row, int column)
    {
        if (IsOptimizing && DataStore != null && row < DataStore.RowCount && column < DataStore.ColumnCount)
        {
            object value = DataStore[row, column];
            if (value != null)
                return value;
        }
        return sheet.GetValue(row, column);
    }
}
