namespace GrapeCity.Spreadsheet.API.PivotTables
{
    /// <summary>What a cell of a pivot table is.</summary>
    public enum PivotCellType
    {
        /// <summary>A value of the data area.</summary>
        Value = 0,
        PivotItem = 1,
        Subtotal = 2,
        GrandTotal = 3,
        DataField = 4,
        PivotField = 5,
        CustomSubtotal = 6,
        /// <summary>The "Values" field (two data fields or more).</summary>
        DataPivotField = 7,
        BlankCell = 8,
        /// <summary>The "Column Labels" caption over the column fields.</summary>
        ColumnLabel = 9,
        /// <summary>The "Row Labels" caption over the row fields.</summary>
        RowLabel = 10,
    }
}
