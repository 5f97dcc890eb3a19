namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>How a command can be undone.</summary>
    public enum UndoSupport
    {
        None = 0,
        Supported = 1,
        NotSupported = 2,
        Complex = 3,
    }
}
