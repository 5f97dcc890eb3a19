namespace GrapeCity.Spreadsheet
{
    /// <summary>Which area of a sheet a (sub) worksheet is: the sheet itself or one of its header and footer areas.</summary>
    public enum WorksheetSubType
    {
        /// <summary>The sheet's own cells.</summary>
        None = 0,
        ColumnHeader = 1,
        RowHeader = 2,
        ColumnFooter = 3,
        CornerHeader = 4,
        CornerFooter = 5,
    }
}
