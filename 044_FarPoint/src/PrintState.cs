/*
 * Holds the state of one print run: saved row and column dictionaries, per-sheet visibility, paper
 * size and source with their defaults, page breaks, starts and sizes, drawing objects, and the
 * current page and sheet. GetSheetVisible lets OverrideVisible, once it has a value, win over
 * SheetVisibility.
 */
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Printing;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Drawing;

internal class PrintState
{
    internal HybridDictionary[] ColumnDictionaries;
    internal HybridDictionary[] RowDictionaries;
    internal bool[] SheetVisibility;
    internal PrintInfo PrintInfo;
    internal bool IsCustomPaper;
    internal PaperSize PaperSize;
    internal PaperSource PaperSource;
    internal RectangleF ClipRegion = RectangleF.Empty;
    internal RectangleF PrintArea = RectangleF.Empty;
    internal int[] ColumnBreaks;
    internal int[] RowBreaks;
    internal int[] ColumnStarts;
    internal int[] RowStarts;
    internal int[] ColumnWidths;
    internal int[] RowHeights;
    internal int CurrentPageIndex = -2;
    internal int CurrentSheetIndex = -2;
    internal RangeIndex<DrawingObject>[] DrawingObjects;
    internal bool? OverrideVisible;
    internal PaperSize DefaultPaperSize;
    internal PaperSource DefaultPaperSource;

    internal PrintState()
    {
    }

    internal bool HasOverride()
    {
        return OverrideVisible.HasValue && OverrideVisible.HasValue;
    }

    /// <summary>
    /// With no override, pageNum indexes SheetVisibility directly, so that array must be set and
    /// the number must lie within it.
    /// </summary>
    internal bool GetSheetVisible(int pageNum)
    {
        if (HasOverride())
            return OverrideVisible.Value;
        return SheetVisibility[pageNum];
    }
}
