namespace GrapeCity.Spreadsheet
{
    /// <summary>Calculation values as the callers name them.</summary>
    public enum Calculation
    {
        Automatic = 0,
        Manual = 1,
    }
}
