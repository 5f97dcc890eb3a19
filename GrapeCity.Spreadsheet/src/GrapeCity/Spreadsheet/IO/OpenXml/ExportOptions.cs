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
        /// <summary>Drawings are written as drawings (values that draw as images are not turned into pictures).</summary>
        Drawing = 4,
        /// <summary>The file is a snapshot of the control: host objects write their own extension data too.</summary>
        ExportAsSpreadSnapshot = 8,
        /// <summary>The file is written for a reader that loads it with little memory.</summary>
        TinyFootprintLoadMode = 16,
        AutoFitPerformance = 32,
        /// <summary>Text cells that read as numbers stay text.</summary>
        PreferTextOnExport = 64,
        StringNumberAsText = 256,
    }
}
