namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The kind of segment ending at a node of a free-form path.</summary>
    public enum SegmentType
    {
        Line = 0,
        Curve = 1,
    }
}
