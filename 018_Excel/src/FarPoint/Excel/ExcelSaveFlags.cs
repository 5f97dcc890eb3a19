using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Options for saving an Excel file.
    /// </summary>
    [Flags]
    public enum ExcelSaveFlags
    {
        /// <summary>No option.</summary>
        NoFlagsSet = 0,
        /// <summary>Cell values are saved without their formulas.</summary>
        NoFormulas = 1,
        /// <summary>The row headers are saved, as custom cells only.</summary>
        SaveCustomRowHeaders = 2,
        /// <summary>The column headers are saved, as custom cells only.</summary>
        SaveCustomColumnHeaders = 4,
        /// <summary>The data is saved without its formatting.</summary>
        DataOnly = 32,
        /// <summary>The file is written as an Office Open XML (.xlsx) package.</summary>
        UseOOXMLFormat = 16,
        /// <summary>The auto-filter buttons of the column headers are written.</summary>
        IncludeAutoFilterButtons = 1024,
        /// <summary>The parts kept from the opened file are written back.</summary>
        DocumentCaching = 2048,
        /// <summary>Row heights are left for Excel to fit.</summary>
        AutoRowHeight = 4096,
        /// <summary>Data validations and other exchange data are written.</summary>
        Exchangeable = 16384,
        // The members below are options of the grid's own save paths (the numbers of the first three
        // are the ones the grid's code tests as plain numbers; the others take free bits).
        /// <summary>Hidden (filtered-out) rows and columns are left out.</summary>
        SaveAsFiltered = 8,
        /// <summary>The sheets are saved as they are viewed: filtered, in view order (includes SaveAsFiltered).</summary>
        SaveAsViewed = 136,
        /// <summary>The alternating-row styles are written as cell styles.</summary>
        SaveAlternatingRowStyles = 64,
        /// <summary>Page breaks are written as horizontal page breaks (names kept as they are).</summary>
        UseHorizontalPageBreaks = 512,
        /// <summary>Row heights are taken from each row's preferred height in pixels.</summary>
        SaveIndividualPixels = 8192,
        /// <summary>Shapes (and the charts with them) are not written.</summary>
        NoFlucentShape = 32768,
        /// <summary>The pictures of the cells are not written as drawing anchors.</summary>
        HideCrossExtensibleObject = 65536,
        /// <summary>The file is written as an older version would write it.</summary>
        LegacyExcelCompatibility = 131072,
        /// <summary>The .xlsx package is written in the strict Open XML form.</summary>
        SaveAsStrictOpenXml = 262144,
        /// <summary>With EnablePerformanceMemorySavingMode: the workbook is written with a small memory footprint.</summary>
        MemoryFootPrintSaving = 524288,
        /// <summary>With MemoryFootPrintSaving: the workbook is written with a small memory footprint.</summary>
        EnablePerformanceMemorySavingMode = 1048576,
        /// <summary>The sheet background is written as it is drawn (after its transform).</summary>
        EnablePreTransformExport = 2097152,
        /// <summary>Formulas are not recalculated when the saved file is opened.</summary>
        NoAutoRecalcFormulaOnOpen = 4194304,
        /// <summary>The .xlsx package is written as a macro-enabled workbook (the number the grid's code tests).</summary>
        SaveAsMacroEnabled = 268435456,
    }
}
