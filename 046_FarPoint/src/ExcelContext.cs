/// <summary>
/// State the control keeps while a workbook file is read into it: the tab that was active in the
/// file's window settings (set by the workbook reader, applied once the sheets are added).
/// </summary>
internal sealed class ExcelContext
{
    /// <summary>The index of the active sheet tab read from the file.</summary>
    internal int ActiveTabIndex;
}
