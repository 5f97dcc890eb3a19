namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// A cell of the grid's custom header area as it is saved: its place, value and the workbook
    /// style index (int.MinValue for no style).
    /// </summary>
    internal interface ISpreadExportExcelCellInfo
    {
        int RowIndex { get; }

        int ColumnIndex { get; }

        object CellValue { get; }

        int StyleIndex { get; }
    }
}
