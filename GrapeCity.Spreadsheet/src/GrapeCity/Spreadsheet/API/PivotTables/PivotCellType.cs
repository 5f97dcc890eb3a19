namespace GrapeCity.Spreadsheet.API.PivotTables
{
    /// <summary>PivotCellType values as the callers name them.</summary>
    public enum PivotCellType
    {
        BlankCell = 0,
        ColumnField = 1,
        ColumnLabel = 2,
        CustomSubtotal = 3,
        Data = 4,
        DataField = 5,
        DataPivotField = 6,
        Field = 7,
        GrandTotal = 8,
        GrandTotalRow = 9,
        PivotField = 10,
        PivotItem = 11,
        RowLabel = 12,
        Subtotal = 13,
        Value = 14,
        WhitespaceStubCell = 15,
    }
}
