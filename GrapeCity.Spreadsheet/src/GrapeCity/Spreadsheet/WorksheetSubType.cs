namespace GrapeCity.Spreadsheet
{
    /// <summary>WorksheetSubType values as the callers name them.</summary>
    public enum WorksheetSubType
    {
        None = 0,
        Cells = 1,
        CellsArea = 2,
        Column = 3,
        ColumnFooter = 4,
        ColumnHeader = 5,
        Corner = 6,
        CornerFooter = 7,
        CornerHeader = 8,
        DataArea = 9,
        Footer = 10,
        MainPlane = 11,
        Row = 12,
        RowFooter = 13,
        RowHeader = 14,
        Worksheet = 15,
    }
}
