/// <summary>
/// A sheet of another workbook a binary formula refers to: the book part (empty for a sheet of the
/// same file) and the sheet name, written as [Book]Sheet!A1.
/// </summary>
internal class ExternalSheetRef
{
    /// <summary>The name of the other workbook, or null.</summary>
    internal string BookName;

    /// <summary>The sheet name.</summary>
    internal string SheetName;
}
