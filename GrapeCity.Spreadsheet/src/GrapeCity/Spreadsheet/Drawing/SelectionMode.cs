namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>SelectionMode values as the callers name them.</summary>
    public enum SelectionMode
    {
        None = 0,
        MultiExtended = 1,
        MultiSimple = 2,
        One = 3,
    }
}
