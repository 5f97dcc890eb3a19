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
        UseOOXMLFormat = 64,
        /// <summary>The auto-filter buttons of the column headers are written.</summary>
        IncludeAutoFilterButtons = 1024,
        /// <summary>The parts kept from the opened file are written back.</summary>
        DocumentCaching = 2048,
        /// <summary>Row heights are left for Excel to fit.</summary>
        AutoRowHeight = 4096,
        /// <summary>Data validations and other exchange data are written.</summary>
        Exchangeable = 16384,
    }
}
