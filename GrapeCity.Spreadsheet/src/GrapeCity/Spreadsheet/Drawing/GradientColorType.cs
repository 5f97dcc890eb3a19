namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>GradientColorType values as the callers name them.</summary>
    public enum GradientColorType
    {
        Mixed = 0,
        OneColor = 1,
        Preset = 2,
        TwoColor = 3,
    }
}
