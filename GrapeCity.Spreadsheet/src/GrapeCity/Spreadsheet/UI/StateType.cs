namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>StateType values as the callers name them.</summary>
    public enum StateType
    {
        Normal = 0,
        All = 1,
        Cell = 2,
        Cells = 3,
        Dirty = 4,
        WorkbookView = 5,
    }
}
