namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>CheckState values as the callers name them.</summary>
    public enum CheckState
    {
        Checked = 0,
        Indeterminate = 1,
        Unchecked = 2,
    }
}
