namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>How a node of a free-form path keeps its curve handles when moved (Excel's point types).</summary>
    public enum EditingType
    {
        Auto = 0,
        Corner = 1,
        Smooth = 2,
        Straight = 3,
    }
}
