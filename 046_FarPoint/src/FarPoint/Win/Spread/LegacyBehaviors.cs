using System;

namespace FarPoint.Win.Spread
{
    [Flags]
    public enum LegacyBehaviors
    {
        /// <summary>
        /// Zero means no legacy behavior is kept.
        /// </summary>
        None = 0,
        /// <summary>
        /// Style related setting(s).
        /// RalraNo only:
        /// - CellType defamult Text
        /// - Border Line style default Thin
        /// - Background Color default #F3F3F3
        /// - Focus border Line style default Medium
        /// FpSheetView only:
        /// - Cell locked.(call Sheet.SuspendSheetProtection())
        /// </summary>
        Style = 1,
        /// <summary>
        /// Auto Row Height feature to review the behavior (Excel style). Even if this flag is enabled, "New Lime features" is applied
        /// </summary>
        AutoRowHeight = 2,
        /// <summary>
        /// Use the old formula calculation engine. It still be available in this version. The CalcEngineHSS will be default for next version.
        /// </summary>
        CalculationEngine = 4,
        /// <summary>
        /// Use RalraNo 7.0 behavior on reseting the property if possible.
        /// The most of these are changed since 7.2
        /// Affected object(s) are:
        /// - Border style for the farPoint 3D look.(default FlatStyle)
        /// </summary>
        PropertyDefaults = 8,
        /// <summary>
        /// Call Sheet.SuspendSheetProtection() on initializing cell.
        /// </summary>
        Protect = 16,
        /// <summary>
        /// Behafior with formula is keeping on setting value operation making Cell.Value/Cel.Text/GetValue/GetText return a calculated result.
        /// </summary>
        KeepFormulaOnSetValue = 32,
        /// <summary>
        /// TaggedvxExportFlag.AlwaysEncloseInQuote is unchecked. PreferExcelFormatOnXlsxExport is checked.
        /// </summary>
        PreferTextOnExport = 64,
        /// <summary>
        /// The workbook keeps its data in the new (Excel) file format rather than an embedded
        /// workbook of the old format; cleared when an old-format document is read.
        /// </summary>
        NewFileFormat = 128,
        /// <summary>
        /// Set on the grid the design-time header editor shows its headers in (the editor reads
        /// it back from the sheet it edits).
        /// </summary>
        IgnoreCornerScrollBarVisibility = 256,
        /// <summary>
        /// Combination of Style, AutoRowHeight, CalculationEngine, PropertyDefaults and Protect.
        /// </summary>
        All = Style + AutoRowHeight + CalculationEngine + PropertyDefaults + Protect,
    }
}
