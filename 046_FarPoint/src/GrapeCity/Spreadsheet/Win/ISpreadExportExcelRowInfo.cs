namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// A row of the grid's custom header area as it is saved: index, workbook style index
    /// (int.MinValue for no style), height, visibility and its cells.
    /// </summary>
    internal interface ISpreadExportExcelRowInfo
    {
        int RowIndex { get; }

        int StyleIndex { get; }

        int Height { get; }

        bool IsHidden { get; }

        bool IsZeroHeight { get; }

        /// <summary>The number of cells of the row.</summary>
        int Count { get; }

        /// <summary>The cell at position <paramref name="cellIndex"/> (0 to Count - 1).</summary>
        ISpreadExportExcelCellInfo GetExportCells(int cellIndex);
    }
}
