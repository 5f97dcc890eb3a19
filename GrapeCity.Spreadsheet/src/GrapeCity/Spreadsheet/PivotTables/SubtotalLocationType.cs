namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>Where a pivot field shows its subtotals.</summary>
    public enum SubtotalLocationType
    {
        AtTop = 0,
        AtBottom = 1,
    }
}
