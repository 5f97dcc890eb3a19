namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>PresetGradientType values as the callers name them.</summary>
    public enum PresetGradientType
    {
        EarlySunset = 0,
        Mixed = 1,
    }
}
