/*
 * Computes where drawing objects fall on a printed page and how far they reach.
 * GetRectangleFromAnchors walks the rows and then the columns. It adds the printed size of each
 * visible cell before the start anchor and between the two anchors, with the anchor offsets taken
 * as fractions of their cell. RenderRegion calls it once for the print region and once per object,
 * then subtracts the region's corner, so only the difference between the results matters there.
 * CalculatePrintExtent copies the visible, printed objects of a range into a fresh index and
 * reports the last row and column they cover. Neither method keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Drawing;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

/// <summary>
/// The print measures of the shape editor's resolver: the rectangle between two anchors of a sheet
/// as the printed page lays the cells out (best-fit print sizes when the print info asks for
/// them, the print scale otherwise). 044 ShapePrinter holds the older form.
/// </summary>
internal sealed partial class ShapeResolver
{
    /// <summary>
    /// The rectangle (left, top, right, bottom in printed pixels) between the two anchors: the
    /// visible rows and columns before each anchor at their print sizes, plus the anchor offsets.
    /// </summary>
    internal static Rectangle GetRectangleFromAnchors(Graphics dc, SheetView sheetView, AnchorPoint startAnchor, AnchorPoint endAnchor, double scale)
    {
        Worksheet worksheet = sheetView.Worksheet;
        bool bestFitRows = sheetView.PrintInfo.BestFitRows;
        // num scales rows and best-fit preferred sizes. num2 scales plain column widths and
        // doubles them while formulas are displayed, so a 64-pixel column at scale 1 counts as
        // 128.
        float num = (float)scale;
        float num2 = (worksheet.View.DisplayFormulas ? (num * 2f) : num);
        // Columns use best fit when either of the two PrintInfo flags is set; rows use it only
        // when BestFitRows is set.
        bool flag = sheetView.PrintInfo.useBestFitCols || sheetView.PrintInfo.BestFitCols;
        double left = 0.0;
        double top = 0.0;
        double right = 0.0;
        double bottom = 0.0;
        HybridDictionary rowHeights = null;
        // The sheet's position in the Sheets collection selects its dictionaries in PageState; the
        // lookup happens even when best fit is off.
        int index = sheetView.RalraNo.Sheets.IndexOf(sheetView);
        if (bestFitRows)
        {
            // Best-fit row heights come from the dictionary at that index in
            // PageState.ColumnDictionaries, keyed by row. A stored height is used as is, and a
            // missing one falls back to the preferred print height times the scale.
            rowHeights = sheetView.RalraNo.PageState.ColumnDictionaries[index];
        }
        float span;
        float rowSize;
        float lastPart;
        int size;
        // top becomes the sum of the rounded printed heights of the visible rows above the start
        // anchor's row; hidden rows add nothing.
        for (int i = 0; i < startAnchor.Row; i++)
        {
            if (!sheetView.GetRowVisible(i))
            {
                continue;
            }
            size = sheetView.GetRowHeightInternal(i, false);
            if (bestFitRows)
            {
                rowSize = SpreadView.RoundToInt((rowHeights[i] != null) ? ((float)rowHeights[i]) : (sheetView.GetPreferredPrintRowHeight(dc, i) * num));
            }
            else
            {
                rowSize = SpreadView.RoundToInt(size * num);
            }
            top += rowSize;
        }
        // The start and end rows are read with the second argument true and tested for a positive
        // size rather than passed through GetRowVisible.
        size = sheetView.GetRowHeightInternal(startAnchor.Row, true);
        // When the anchors span several rows, the start row adds its offset part to top and the
        // rest to the span. The rows between add their whole height, and the end row adds its
        // offset part.
        if (endAnchor.Row > startAnchor.Row)
        {
            if (size > 0)
            {
                if (bestFitRows)
                {
                    rowSize = SpreadView.RoundToInt((rowHeights[startAnchor.Row] != null) ? ((float)rowHeights[startAnchor.Row]) : (sheetView.GetPreferredPrintRowHeight(dc, startAnchor.Row) * num));
                }
                else
                {
                    rowSize = SpreadView.RoundToInt(size * num);
                }
                // Offsets are fractions of the row: a 30-pixel printed row with RowOffset 0.25
                // moves top down by 7.5 and leaves 22.5 for the span.
                top += rowSize * startAnchor.RowOffset;
                span = (float)(1.0 - startAnchor.RowOffset) * rowSize;
            }
            else
            {
                span = 0f;
            }
            for (int j = startAnchor.Row + 1; j < endAnchor.Row; j++)
            {
                if (!sheetView.GetRowVisible(j))
                {
                    continue;
                }
                if (bestFitRows)
                {
                    rowSize = SpreadView.RoundToInt((rowHeights[j] != null) ? ((float)rowHeights[j]) : (sheetView.GetPreferredPrintRowHeight(dc, j) * num));
                }
                else
                {
                    size = sheetView.GetRowHeightInternal(j, false);
                    rowSize = SpreadView.RoundToInt(size * num);
                }
                span += rowSize;
            }
            size = sheetView.GetRowHeightInternal(endAnchor.Row, true);
            if (size > 0)
            {
                if (bestFitRows)
                {
                    rowSize = SpreadView.RoundToInt((rowHeights[endAnchor.Row] != null) ? ((float)rowHeights[endAnchor.Row]) : (sheetView.GetPreferredPrintRowHeight(dc, endAnchor.Row) * num));
                }
                else
                {
                    rowSize = SpreadView.RoundToInt(size * num);
                }
                lastPart = (float)(rowSize * endAnchor.RowOffset);
            }
            else
            {
                lastPart = (float)endAnchor.RowOffset;
            }
            span += lastPart;
        }
        else if (size > 0)
        {
            if (bestFitRows)
            {
                rowSize = SpreadView.RoundToInt((rowHeights[startAnchor.Row] != null) ? ((float)rowHeights[startAnchor.Row]) : (sheetView.GetPreferredPrintRowHeight(dc, startAnchor.Row) * num));
            }
            else
            {
                rowSize = SpreadView.RoundToInt(size * num);
            }
            top += rowSize * startAnchor.RowOffset;
            span = (float)(rowSize * (endAnchor.RowOffset - startAnchor.RowOffset));
        }
        else
        {
            span = 0f;
        }
        // bottom is fixed here, before any column is measured; the column pass below only sets
        // left and right.
        bottom = top + span;
        HybridDictionary columnWidths = null;
        if (flag)
        {
            // Best-fit column widths come from PageState.RowDictionaries at the same sheet index,
            // keyed by column.
            columnWidths = sheetView.RalraNo.PageState.RowDictionaries[index];
        }
        float columnSpan = 0f;
        float columnSize;
        for (int k = 0; k < startAnchor.Column; k++)
        {
            if (!sheetView.GetColumnVisible(k))
            {
                continue;
            }
            size = sheetView.GetColumnWidthCore(k, false);
            if (flag)
            {
                // Only a stored width is rounded here. The fallback, preferred width times num,
                // stays fractional, and neither branch doubles the width for displayed formulas.
                columnSize = ((columnWidths[k] != null) ? SpreadView.RoundToInt((float)columnWidths[k]) : (sheetView.GetPreferredPrintColumnWidth(dc, k) * num));
            }
            else
            {
                columnSize = SpreadView.RoundToInt(size * num2);
            }
            left += columnSize;
        }
        // The column pass mirrors the row pass: the start and end columns come from
        // GetColumnWidthCore with true, and the columns between count only when visible.
        size = sheetView.GetColumnWidthCore(startAnchor.Column, true);
        if (endAnchor.Column > startAnchor.Column)
        {
            if (size > 0)
            {
                if (flag)
                {
                    columnSize = ((columnWidths[startAnchor.Column] != null) ? SpreadView.RoundToInt((float)columnWidths[startAnchor.Column]) : (sheetView.GetPreferredPrintColumnWidth(dc, startAnchor.Column) * num));
                }
                else
                {
                    columnSize = SpreadView.RoundToInt(size * num2);
                }
                left += columnSize * startAnchor.ColumnOffset;
                columnSpan = (float)(1.0 - startAnchor.ColumnOffset) * columnSize;
            }
            else
            {
                columnSpan = 0f;
            }
            if (endAnchor.Column > startAnchor.Column)
            {
                for (int l = startAnchor.Column + 1; l < endAnchor.Column; l++)
                {
                    if (!sheetView.GetColumnVisible(l))
                    {
                        continue;
                    }
                    if (flag)
                    {
                        columnSize = ((columnWidths[l] != null) ? SpreadView.RoundToInt((float)columnWidths[l]) : (sheetView.GetPreferredPrintColumnWidth(dc, l) * num));
                    }
                    else
                    {
                        size = sheetView.GetColumnWidthCore(l, false);
                        columnSize = SpreadView.RoundToInt(size * num2);
                    }
                    columnSpan += columnSize;
                }
                size = sheetView.GetColumnWidthCore(endAnchor.Column, true);
                if (size > 0)
                {
                    if (flag)
                    {
                        columnSize = ((columnWidths[endAnchor.Column] != null) ? SpreadView.RoundToInt((float)columnWidths[endAnchor.Column]) : (sheetView.GetPreferredPrintColumnWidth(dc, endAnchor.Column) * num));
                    }
                    else
                    {
                        columnSize = SpreadView.RoundToInt(size * num2);
                    }
                    lastPart = (float)(columnSize * endAnchor.ColumnOffset);
                }
                else
                {
                    lastPart = (float)endAnchor.ColumnOffset;
                }
                columnSpan += lastPart;
            }
        }
        else if (size > 0)
        {
            if (flag)
            {
                columnSize = ((columnWidths[startAnchor.Column] != null) ? SpreadView.RoundToInt((float)columnWidths[startAnchor.Column]) : (sheetView.GetPreferredPrintColumnWidth(dc, startAnchor.Column) * num));
            }
            else
            {
                columnSize = SpreadView.RoundToInt(size * num2);
            }
            left += columnSize * startAnchor.ColumnOffset;
            columnSpan = (float)((endAnchor.ColumnOffset - startAnchor.ColumnOffset) * columnSize);
        }
        else
        {
            columnSpan = 0f;
        }
        right = left + columnSpan;
        return new Rectangle(left, top, right, bottom);
    }

    /// <summary>
    /// The drawing objects of a print range: the visible, printed objects of the sheet index that
    /// meet the cells from (startRow, startColumn) to (endRow, endColumn) go into a new index for
    /// the pages, and the result reaches to the last row and column they cover (at most the end of
    /// the range), so the printed area can grow to show them.
    /// </summary>
    internal GrapeCity.Spreadsheet.Reference CalculatePrintExtent(Graphics dc, SheetView sheetView, RangeIndex<DrawingObject> index, int startRow, int startColumn, int endRow, int endColumn, out RangeIndex<DrawingObject> printIndex)
    {
        // Both values start at int.MinValue and stay there when no entry qualifies. After the
        // Math.Min below, an empty result is Reference(0, 0, int.MinValue, int.MinValue).
        int lastRow = int.MinValue;
        int lastColumn = int.MinValue;
        printIndex = new RangeIndex<DrawingObject>();
        // FindEntries takes the column first, then the row, then inclusive counts of columns and
        // rows, so columns 2 to 5 give a width of 4. A null index leaves printIndex empty.
        List<RangeIndex<DrawingObject>.IndexEntry> entries = index != null ? index.FindEntries(startColumn, startRow, endColumn - startColumn + 1, endRow - startRow + 1) : null;
        if (entries != null)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                RangeIndex<DrawingObject>.IndexEntry entry = entries[i];
                DrawingObject drawingObject = entry.Value;
                // Hidden or non-printed objects enter neither the new index nor the extent.
                if (!drawingObject.Visible || !drawingObject.PrintObject)
                {
                    continue;
                }
                RangeIndex<DrawingObject>.RangeBounds bounds = entry.Bounds;
                printIndex.Add(bounds.Left, bounds.Top, bounds.Right - bounds.Left, bounds.Bottom - bounds.Top, drawingObject);
                // Bounds are exclusive on the right and bottom, hence the minus one: an object
                // with Top 3 and Bottom 6 covers rows 3 to 5.
                lastRow = Math.Max(lastRow, bounds.Bottom - 1);
                lastColumn = Math.Max(lastColumn, bounds.Right - 1);
            }
        }
        // The reference always starts at row 0, column 0, whatever startRow and startColumn were.
        // Its end is clipped to the range, so an object reaching row 12 in a range that ends at
        // row 9 gives 9.
        return new GrapeCity.Spreadsheet.Reference(0, 0, Math.Min(lastRow, endRow), Math.Min(lastColumn, endColumn));
    }
}
