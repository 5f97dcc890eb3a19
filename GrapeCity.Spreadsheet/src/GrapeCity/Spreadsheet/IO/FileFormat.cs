namespace GrapeCity.Spreadsheet.IO
{
    /// <summary>The file formats a workbook saves to.</summary>
    public enum FileFormat
    {
        OpenXMLWorkbook = 0,
        OpenXMLWorkbookMacroEnabled = 1,
        StrictOpenXml = 2,
    }
}
