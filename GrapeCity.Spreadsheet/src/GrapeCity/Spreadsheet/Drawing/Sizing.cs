namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Sizing values as the callers name them.</summary>
    public enum Sizing
    {
        None = 0,
        Height = 1,
        HeightAndWidth = 2,
        Width = 3,
    }
}
