namespace GrapeCity.Spreadsheet
{
    /// <summary>AxisProperty values as the callers name them.</summary>
    public enum AxisProperty
    {
        ColumnMergePolicy = 0,
        ColumnResizable = 1,
        ColumnSize = 2,
        ColumnVisible = 3,
        RowMergePolicy = 4,
        RowResizable = 5,
        RowSize = 6,
        RowVisible = 7,
        Size = 8,
    }
}
