namespace GrapeCity.Spreadsheet
{
    /// <summary>What to do when pasted values run past the end of the sheet.</summary>
    public enum PastingExceededValues
    {
        Cancel = 0,
        Truncate = 1,
    }
}
