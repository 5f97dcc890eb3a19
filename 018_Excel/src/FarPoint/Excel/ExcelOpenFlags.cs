using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Options for opening an Excel file.
    /// </summary>
    [Flags]
    public enum ExcelOpenFlags
    {
        /// <summary>No option: the whole workbook is loaded.</summary>
        NoFlagsSet = 0,
        /// <summary>Only the data is loaded: no formatting and no formulas.</summary>
        DataOnly = 1,
        /// <summary>Only the data and the formulas are loaded (includes DataOnly).</summary>
        DataAndFormulasOnly = 3,
        /// <summary>The first rows of the sheet become the row headers.</summary>
        RowHeaders = 4,
        /// <summary>The first rows of the sheet become the column headers.</summary>
        ColumnHeaders = 8,
        /// <summary>The parts of the opened file that are not loaded are kept for a later save.</summary>
        DocumentCaching = 512,
        /// <summary>Like DocumentCaching, keeping the file's parts without loading them.</summary>
        DocumentCachingOnly = 1024,
        /// <summary>Empty rows and columns after the last used ones are dropped.</summary>
        TruncateEmptyRowsAndColumns = 8192,
    }
}
