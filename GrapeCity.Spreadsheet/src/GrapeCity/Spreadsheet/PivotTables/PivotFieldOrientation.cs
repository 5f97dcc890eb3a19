namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>Where a pivot field is placed.</summary>
    public enum PivotFieldOrientation
    {
        Hidden = 0,
        Row = 1,
        Column = 2,
        Page = 3,
        Data = 4,
    }
}
