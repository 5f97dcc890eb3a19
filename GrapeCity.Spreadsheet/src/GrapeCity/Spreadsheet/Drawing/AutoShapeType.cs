namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The preset geometry of a shape.</summary>
    public enum AutoShapeType
    {
        Unknown = 0,
        Rectangle = 1,
        RoundedRectangle = 2,
        Line = 3,
    }
}
