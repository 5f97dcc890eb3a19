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
        // The members below are options of the grid's own open paths (free bits).
        /// <summary>Both RowHeaders and ColumnHeaders.</summary>
        RowAndColumnHeaders = 12,
        /// <summary>The formulas are not recalculated after the file is loaded.</summary>
        DoNotRecalculateAfterLoad = 16,
        /// <summary>Data validations and other exchange data are read.</summary>
        Exchangeable = 32,
        /// <summary>Spans that lie in the frozen rows are kept out of the span import.</summary>
        IgnoreFrozenRows = 64,
        /// <summary>The macro code of an .xlsm file is read and kept.</summary>
        ReadMacroCodeOnOpen = 128,
        /// <summary>Hidden rows are not taken as filtered-out rows of the auto filter.</summary>
        IgnoreHiddenRowsForAutofilter = 256,
        /// <summary>The sheets are read on several threads.</summary>
        MultiThreaded = 2048,
        /// <summary>Conditional formats are drawn at design time.</summary>
        RenderCFInDesigner = 4096,
        /// <summary>Cells with list validation are loaded as combo box cells.</summary>
        LoadDataAsCombo = 131072,
        /// <summary>Date values are loaded as DateTime values.</summary>
        PreferDateTime = 262144,
        /// <summary>The file's named cell styles become the grid's named styles.</summary>
        UseStuffNamedStyle = 524288,
        /// <summary>The selections of the sheets are not read.</summary>
        IgnoreSelections = 1048576,
        /// <summary>The file is read as an older version would read it.</summary>
        LegacyExcelCompatibility = 2097152,
        /// <summary>Strings are shared between cells as the file shares them.</summary>
        PreferSharedStrings = 4194304,
        /// <summary>The extended cell formats of the file are not read.</summary>
        IgnoreExtendedCellFormat = 8388608,
        /// <summary>The extended fonts of the file are not read.</summary>
        IgnoreExtendedFont = 16777216,
        /// <summary>The cached results of formulas are kept instead of recalculating them.</summary>
        PreferCachedFormulaValues = 33554432,
        /// <summary>Hidden rows and columns are not read.</summary>
        SkipHiddenRowCol = 67108864,
        /// <summary>External links are shared with the other workbooks of the set (the source is copied first).</summary>
        ShareExternalLinks = 134217728,
        /// <summary>The file is opened into the workbook set of the control.</summary>
        WorkbookSet = 268435456,
        /// <summary>Custom names of the file that repeat one another are kept as they are.</summary>
        DuplicateCustomNames = 536870912,
        /// <summary>Text in Traditional Chinese encodings is read as such.</summary>
        AllowTraditionalChinese = 1073741824,
    }
}
