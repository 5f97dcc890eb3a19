namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>GeometryFillMode values as the callers name them.</summary>
    public enum GeometryFillMode
    {
        NoFill = 0,
    }
}
