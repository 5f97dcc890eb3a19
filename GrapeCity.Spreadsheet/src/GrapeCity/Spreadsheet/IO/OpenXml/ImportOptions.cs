/*
 * Flags that steer how a spreadsheet file is read; each member owns one bit, so callers combine
 * them with OR, and the zero default sets none.
 */
using System;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>ImportOptions values as the callers name them.</summary>
    [Flags]
    public enum ImportOptions
    {
        EnableDataBinding = 1,
        EnablePivotTable = 2,
        IgnoreExtendedCellFormat = 4,
        IgnoreExtendedFont = 8,
        LegacyExcelCompatibility = 16,
        PreferCachedFormulaValues = 32,
        PreferSharedStrings = 64,
        SkipHiddenRowCol = 128,
    }
}
