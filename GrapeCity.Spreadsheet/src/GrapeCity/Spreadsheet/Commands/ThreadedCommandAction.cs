namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>ThreadedCommandAction values as the callers name them.</summary>
    public enum ThreadedCommandAction
    {
        Add = 0,
        Delete = 1,
        DeleteComment = 2,
        Edit = 3,
        EditComment = 4,
        Resolve = 5,
        ResolveThread = 6,
    }
}
