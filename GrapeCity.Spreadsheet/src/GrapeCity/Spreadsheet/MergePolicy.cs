namespace GrapeCity.Spreadsheet
{
    /// <summary>MergePolicy values as the callers name them.</summary>
    public enum MergePolicy
    {
        None = 0,
        Always = 1,
        Never = 2,
        Restricted = 3,
    }
}
