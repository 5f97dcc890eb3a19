using System;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>Options of writing a workbook to a spreadsheet file.</summary>
    [Flags]
    public enum ExportOptions
    {
        None = 0,
        ColumnHeaders = 1,
        RowHeaders = 2,
        AutoFitPerformance = 32,
        StringNumberAsText = 256,
    }
}
