namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>PivotFieldDataType values as the callers name them.</summary>
    public enum PivotFieldDataType
    {
        Date = 0,
        Number = 1,
        /// <summary>A field holding texts.</summary>
        Text = 2,
    }
}
