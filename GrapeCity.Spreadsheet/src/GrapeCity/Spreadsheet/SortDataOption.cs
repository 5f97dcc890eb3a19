namespace GrapeCity.Spreadsheet
{
    /// <summary>How text that looks like a number sorts.</summary>
    public enum SortDataOption
    {
        Normal = 0,
        TextAsNumbers = 1,
    }
}
