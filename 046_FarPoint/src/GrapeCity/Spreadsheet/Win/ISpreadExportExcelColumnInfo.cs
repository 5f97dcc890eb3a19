namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// A column of the grid's custom header area as it is saved: index, workbook style index
    /// (int.MinValue for no style), width and visibility.
    /// </summary>
    internal interface ISpreadExportExcelColumnInfo
    {
        int ColumnIndex { get; }

        int StyleIndex { get; }

        int Width { get; }

        bool IsHidden { get; }

        bool IsZeroWidth { get; }
    }
}
