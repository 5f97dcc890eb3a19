/*
 * Computes the printed position and size of spanned cells so page rendering can place merged
 * areas. CollectColumnHeaderSpans returns a new CellLayout for column-header spans, while
 * CollectRangeSpans and CollectRangeSpansReversed add the spans of a given cell range to a
 * CellLayout that the caller passes in. Each method measures a span's left and top edges from the
 * Start of a reference row segment and column segment. It walks the column widths and row heights
 * that lie between that segment and the span, then sums the span's own visible widths and heights,
 * all scaled by the printing zoom factor and rounded. The two range methods read the same
 * per-sheet page-state values and cache best-fit widths and heights in dictionaries held by that
 * page state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Resources;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>The SpreadView class.</summary>
    public partial class SpreadView
    {
        #region Private

        /// <summary>
        /// Returns an empty layout when the sheet uses any column view index, when either segment
        /// list is empty, or when the header span model has no spans. Otherwise it holds one
        /// CellSpanInfo for each header span that meets the rectangle running from the first to the
        /// last row segment origin and from the first to the last column segment index.
        /// </summary>
        private CellLayout CollectColumnHeaderSpans(System.Drawing.Graphics graphics, SheetView sheetView, int printColumnsPerPage, RowSegmentList rowSegments, ColumnSegmentList columnSegments)
        {
            bool isBandModel = sheetView.Models.IsAnyColumnViewIndexSet();

            ISheetSpanModel sheetSpanModel;
            
            sheetSpanModel = sheetView.ColumnHeaderSpanModel;

            CellLayout printCoordList = new CellLayout();
            
            if ((!isBandModel) && (rowSegments.Count > 0) && (columnSegments.Count > 0) && (!sheetSpanModel.IsEmpty()))
            {
                // For PDF output, best-fit widths are measured with the renderer's measuring
                // graphics instead of the page graphics passed in. Plain widths and header heights
                // do not use graphics2.
                System.Drawing.Graphics graphics2 = graphics;
                if (sheetView.PrintInfo.PrintToPdf)
                {
                    graphics2 = GraphicsRenderer.MeasureGraphics;
                }
                // These are the corners of the printed block: num and num3 are the first and last
                // row segment origins, and num2 and num4 are the first and last column segment
                // indexes. Example: origins 0 to 2 and indexes 4 to 9 make the enumerator cover 3
                // rows and 6 columns, starting at row 0, column 4.
                int num = rowSegments[0].Origin;
                int num2 = columnSegments[0].Index;
                int num3 = rowSegments[rowSegments.Count - 1].Origin;
                int num4 = columnSegments[columnSegments.Count - 1].Index;
                // Read once before the loop; it chooses which pair of offset loops builds each
                // span's x position.
                bool isRTLColumnPrinting = IsRightToLeftLayout();
                // Position of this sheet in its owning collection, used to pick this sheet's entry
                // in the page state's ColumnBreaks array.
                int sheetIndex = sheetView.RalraNo.Sheets.IndexOf(sheetView);
                // Each range the enumerator yields is checked again with Intersects against the
                // same rectangle before it is measured, so only spans touching the block are
                // added.
                IEnumerator spanCellsIterator = sheetSpanModel.GetEnumerator(num, num2, num3 - num + 1, num4 - num2 + 1);
                while (spanCellsIterator.MoveNext())
                {
                    FarPoint.Win.Spread.Model.CellRange range = (FarPoint.Win.Spread.Model.CellRange) spanCellsIterator.Current;
                    if (range.Intersects(num, num2, num3 - num + 1, num4 - num2 + 1))
                    {
                        // num5 doubles plain column widths while the worksheet displays formulas.
                        // A 60-unit column at zoom 0.5 then counts as 60 * 2 * 0.5 = 60 before
                        // rounding. Preferred best-fit widths are not doubled.
                        float printingZoomFactor = sheetView.PrintInfo.PrintingZoomFactor;
                        bool isFormulasDisplayed = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.DisplayFormulas;
                        int num5 = isFormulasDisplayed ? 2 : 1;
                        // x (num6) and y (num7) start at the Start of the first column and row
                        // segments and are shifted by the widths and heights between that segment
                        // and the span; num8 and num11 collect the span's own width and height.
                        int num6 = columnSegments[0].Start;
                        int num7 = rowSegments[0].Start;
                        int num8 = 0;
                        int num11 = 0;
                        // Right-to-left: columns after the span's first column, up to num2
                        // inclusive, move x right. Columns from num2 + 1 up to the span's first
                        // column move it left, but only when they pass the page test. Example:
                        // with Start 300, num2 = 3 and a span at column 1, columns 2 and 3 of
                        // widths 50 and 60 give 410 here; the width loop below subtracts 50 and 60
                        // again, ending at 300.
                        if (isRTLColumnPrinting)
                        {
                            for (int j = range.Column + 1; j <= num2; j++)
                            {
                                if (sheetView.GetColumnVisible(j))
                                {
                                    num6 += RoundToInt(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? sheetView.GetPreferredPrintColumnWidth(graphics2, j) : (sheetView.GetColumnWidth(j) * num5)) * printingZoomFactor);
                                }
                            }
                            for (int k = num2; k < range.Column; k++)
                            {
                                if (sheetView.GetColumnVisible(k + 1))
                                {
                                    // A column counts when it is at or after the current print
                                    // session page's StartColumn, or at or before this sheet's
                                    // ColumnBreaks entry, or when printColumnsPerPage is -1, which
                                    // admits every column.
                                    if (((k + 1) >= sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex].StartColumn) || ((k + 1) <= this.spreadControl.PageState.ColumnBreaks[sheetIndex]) || (printColumnsPerPage == -1))
                                    {
                                        num6 -= RoundToInt(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? sheetView.GetPreferredPrintColumnWidth(graphics2, k + 1) : (sheetView.GetColumnWidth(k + 1) * num5)) * printingZoomFactor);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Left-to-right: a span starting before num2 moves x left by the
                            // visible columns it covers ahead of the segment. Example: Start 100,
                            // a span at column 1 and num2 = 3, with widths 40 and 50 at zoom 1,
                            // give x = 10.
                            for (int i = range.Column; i < num2; i++)
                            {
                                if (sheetView.GetColumnVisible(i))
                                {
                                    num6 -= RoundToInt(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? sheetView.GetPreferredPrintColumnWidth(graphics2, i) : (sheetView.GetColumnWidth(i) * num5)) * printingZoomFactor);
                                }
                            }
                            // A span starting after num2 moves x right by the visible columns in
                            // between, subject to the same page test as the right-to-left branch.
                            // For any one span only one of these two loops has iterations.
                            for (int l = num2; l < range.Column; l++)
                            {
                                if (sheetView.GetColumnVisible(l))
                                {
                                    if ((l >= sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex].StartColumn) || (l <= this.spreadControl.PageState.ColumnBreaks[sheetIndex]) || (printColumnsPerPage == -1))
                                    {
                                        num6 += RoundToInt(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? sheetView.GetPreferredPrintColumnWidth(graphics2, l) : (sheetView.GetColumnWidth(l) * num5)) * printingZoomFactor);
                                    }
                                }
                            }
                        }
                        // The vertical offset uses header rows only and has no page test. Rows
                        // from the span's top down to num move y up, and rows from num to the
                        // span's top move it down. Hidden rows are skipped, and heights come from
                        // GetColumnHeaderRowHeightOrDefault with the active skin's default header
                        // row height.
                        for (int m = range.Row; m < num; m++)
                        {
                            if (sheetView.ColumnHeaderRowAxisModel.GetVisible(m))
                            {
                                num7 -= RoundToInt(sheetView.GetColumnHeaderRowHeightOrDefault(m, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * printingZoomFactor);
                            }
                        }
                        for (int n = num; n < range.Row; n++)
                        {
                            if (sheetView.ColumnHeaderRowAxisModel.GetVisible(n))
                            {
                                num7 += RoundToInt(sheetView.GetColumnHeaderRowHeightOrDefault(n, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * printingZoomFactor);
                            }
                        }
                        // Width of the span counts visible columns only and stops at the sheet's
                        // column count, so a span reaching past the last column is clipped there.
                        for (int num25 = range.Column; num25 < (range.Column + range.ColumnCount); num25++)
                        {
                            if (num25 >= sheetView.ColumnCount)
                            {
                                break;
                            }
                            if (sheetView.GetColumnVisible(num25))
                            {
                                int num26 = RoundToInt(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? sheetView.GetPreferredPrintColumnWidth(graphics2, num25) : (sheetView.GetColumnWidth(num25) * num5)) * printingZoomFactor);
                                // In right-to-left layout, x also moves left by every column of
                                // the span except the first, as the example on the right-to-left
                                // branch traces.
                                if (isRTLColumnPrinting && (num25 != range.Column))
                                {
                                    num6 -= num26;
                                }
                                num8 += num26;
                            }
                        }
                        // Height stops at the column header's row count and skips hidden header
                        // rows.
                        for (int num28 = range.Row; num28 < (range.Row + range.RowCount); num28++)
                        {
                            if (num28 >= sheetView.ColumnHeader.RowCount)
                            {
                                break;
                            }
                            if (sheetView.ColumnHeaderRowAxisModel.GetVisible(num28))
                            {
                                num11 += RoundToInt(sheetView.GetColumnHeaderRowHeightOrDefault(num28, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * printingZoomFactor);
                            }
                        }
                        // The entry keeps the span's model row, column and counts, with the
                        // zoomed, rounded offsets and sizes computed above.
                        printCoordList.Add(new CellSpanInfo(range.Row, range.Column, range.RowCount, range.ColumnCount, num6, num7, num8, num11));
                    }
                }
            }
            // Empty when any entry condition failed; each call builds a new layout, so nothing
            // carries over between calls.
            return printCoordList;
        }

        /// <summary>
        /// Adds to printCoordList one CellSpanInfo for each span from columnSpanModel that meets
        /// range. Each span is positioned against a reference row and column segment chosen from
        /// the page state, firstRow and firstColumn. It differs from CollectRangeSpans in how it
        /// finds the reference segments, in its page tests, in capping at the sheet's row and
        /// column counts, and in adding preview height to best-fit span heights; its entries carry
        /// 0 where CollectRangeSpans passes 1.
        /// </summary>
        private void CollectRangeSpansReversed(System.Drawing.Graphics graphics, CellLayout printCoordList, FarPoint.Win.Spread.Model.ISheetSpanModel columnSpanModel, SheetView sheetView, int firstRow, int lastRow, int firstColumn, int lastColumn, RowSegmentList rowSegments, ColumnSegmentList columnSegments, float printingZoomFactor, int pdf_printedFirstRow, int pdf_printedFirstColumn, FarPoint.Win.Spread.Model.CellRange range)
        {
            // The four per-sheet page-state values are read as num2 from RowStarts, num3 from
            // ColumnStarts, num4 from RowBreaks and num5 from ColumnBreaks.
            int sheetIndex = sheetView.RalraNo.Sheets.IndexOf(sheetView);
            int num2 = this.spreadControl.PageState.RowStarts[sheetIndex];
            int num3 = this.spreadControl.PageState.ColumnStarts[sheetIndex];
            int num4 = this.spreadControl.PageState.RowBreaks[sheetIndex];
            int num5 = this.spreadControl.PageState.ColumnBreaks[sheetIndex];
            // Formula display doubles only the plain column widths, not cached or preferred
            // widths.
            bool isFormulasDisplayed = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.DisplayFormulas;
            int num6 = isFormulasDisplayed ? 2 : 1;
            // flag2 selects best-fit column widths. Each cache is fetched only when its mode is on
            // and stays null otherwise, and every cache read below sits behind the matching flag.
            // The caches hold unrounded, zoomed floats keyed by column or row index, and entries
            // written here stay in the page state's dictionaries for later spans and calls.
            bool flag2 = (sheetView.PrintInfo.useBestFitCols || sheetView.PrintInfo.BestFitCols);
            HybridDictionary printColumnWidths = flag2 ? sheetView.RalraNo.PageState.RowDictionaries[sheetIndex] : null;
            HybridDictionary printRowHeights = sheetView.PrintInfo.BestFitRows ? this.spreadControl.PageState.ColumnDictionaries[sheetIndex] : null;
            // When both values of a pair are above -1 they are put in ascending order, so
            // num2..num3 and num4..num5 form closed ranges. Example: RowStarts 7 and ColumnStarts
            // 3 give num2 = 3 and num3 = 7.
            if ((num2 > -1) && (num3 > -1))
            {
                num2 = Math.Min(this.spreadControl.PageState.RowStarts[sheetIndex], this.spreadControl.PageState.ColumnStarts[sheetIndex]);
                num3 = Math.Max(this.spreadControl.PageState.RowStarts[sheetIndex], this.spreadControl.PageState.ColumnStarts[sheetIndex]);
            }
            if ((num4 > -1) && (num5 > -1))
            {
                num4 = Math.Min(this.spreadControl.PageState.RowBreaks[sheetIndex], this.spreadControl.PageState.ColumnBreaks[sheetIndex]);
                num5 = Math.Max(this.spreadControl.PageState.RowBreaks[sheetIndex], this.spreadControl.PageState.ColumnBreaks[sheetIndex]);
            }
            // num12 and num13 trim the ranges from below. If the upper bound reaches num12, the
            // lower bound is raised to at least num12; otherwise the whole range drops to -1.
            // Example: num2 = 2 and num3 = 5 with num12 = 4 give num2 = 4, while num12 = 6 gives
            // num2 = num3 = -1. A value of 0 or less leaves the range unchanged.
            int num12 = this.spreadControl.PageState.ColumnWidths[sheetIndex];
            int num13 = this.spreadControl.PageState.RowHeights[sheetIndex];
            if (num12 > 0)
            {
                if (num3 >= num12)
                {
                    num2 = Math.Max(num2, num12);
                }
                else
                {
                    num2 = num3 = -1;
                }
            }
            // The same trim is applied to num4..num5 against num13.
            if (num13 > 0)
            {
                if (num5 >= num13)
                {
                    num4 = Math.Max(num4, num13);
                }
                else
                {
                    num4 = num5 = -1;
                }
            }
            // Row2 and Column2 are inclusive ends, so the counts passed to the enumerator and to
            // Intersects add 1. For example, rows 4 to 6 give a count of 3.
            int startRow = range.Row;
            int endRow = range.Row2;
            int startColumn = range.Column;
            int endColumn = range.Column2;
            // num18 and num20 index rowSegments and columnSegments for the reference segment,
            // whose Origin, Index and Start are read below.
            int num18 = 0;
            int num20 = 0;
            // After the first page (currentPageIndex > 0), when the first row lies past num2, the reference
            // segment is the one just after the num3 - num2 + 1 leading segments, capped at the
            // last segment. Otherwise it is looked up by row.
            if ((sheetView.PrintInfo.currentPageIndex > 0) && (num2 > -1) && (firstRow > num2))
            {
                num18 = Math.Min(num3 - num2 + 1, rowSegments.Count - 1);
            }
            else
            {
                rowSegments.FindFrom(firstRow, out num18);
            }
            // Column counterpart of the row choice, using num4..num5 and firstColumn; otherwise
            // the index comes from columnSegments.FindFrom.
            if ((sheetView.PrintInfo.currentPageIndex > 0) && (num4 > -1) && (firstColumn > num4))
            {
                num20 = Math.Min(num5 - num4 + 1, columnSegments.Count - 1);
            }
            else
            {
                columnSegments.FindFrom(firstColumn, out num20);
            }
            // A negative index ends the call before any span is added. One example is Math.Min
            // with an empty segment list, where Count - 1 is -1.
            if ((num18 < 0) || (num20 < 0))
            {
                return;
            }
            // flag3 records whether the reference row origin lies in num2..num3 or the reference
            // column index lies in num4..num5. Only then are those bounds copied into each
            // CellSpanInfo. When both ranges have dropped to -1, it holds only if the origin or
            // the index is itself -1.
            int num22 = rowSegments[num18].Origin;
            int coord = columnSegments[num20].Index;
            bool flag3 = ((num2 <= num22) && (num22 <= num3)) || ((num4 <= coord) && (coord <= num5));

            IEnumerator spanCellsIterator = columnSpanModel.GetEnumerator(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1);

            while (spanCellsIterator.MoveNext())
            {
                FarPoint.Win.Spread.Model.CellRange range2 = (FarPoint.Win.Spread.Model.CellRange) spanCellsIterator.Current;
                if (range2.Intersects(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1))
                {
                    // x (num23) and y (num24) restart at the reference segment's Start for every
                    // span; num25 and num28 collect that span's width and height.
                    int num23 = columnSegments[num20].Start;
                    int num24 = rowSegments[num18].Start;
                    int num25 = 0;
                    int num28 = 0;
                    // The right-to-left walk mirrors CollectColumnHeaderSpans with firstColumn as
                    // the reference column. Cached best-fit widths are reused, and missing ones
                    // are measured once and stored.
                    if (!IsLeftToRight())
                    {
                        for (int j = range2.Column + 1; j <= firstColumn; j++)
                        {
                            if (sheetView.GetColumnVisible(j))
                            {
                                if (flag2)
                                {
                                    // A cache hit returns the stored zoomed float. A miss measures
                                    // the preferred width, multiplies it by the zoom and stores
                                    // that float, so rounding happens on every read and the cache
                                    // never holds rounded values.
                                    object obj2 = printColumnWidths[j];
                                    int num31;
                                    if (obj2 != null)
                                    {
                                        num31 = RoundToInt((float) obj2);
                                    }
                                    else
                                    {
                                        float num32 = sheetView.GetPreferredPrintColumnWidth(graphics, j) * printingZoomFactor;
                                        printColumnWidths[j] = num32;
                                        num31 = RoundToInt(num32);
                                    }
                                    num23 += num31;
                                }
                                else
                                {
                                    num23 += RoundToInt((sheetView.GetColumnWidth(j) * num6) * printingZoomFactor);
                                }
                            }
                        }
                        for (int k = firstColumn; k < range2.Column; k++)
                        {
                            if (sheetView.GetColumnVisible(k + 1))
                            {
                                // The row and column thresholds compare against printSession[currentPageIndex] and the
                                // _l/_j page state as they stand. Here, unlike CollectRangeSpans,
                                // they are not reduced by _n/_o.
                                if (((k + 1) >= sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex].StartColumn) ||
                                    ((k + 1) <= this.spreadControl.PageState.ColumnBreaks[sheetIndex]) ||
                                    (pdf_printedFirstColumn == -1))
                                {
                                    if (flag2)
                                    {
                                        object obj3 = printColumnWidths[k + 1];
                                        int num33;
                                        if (obj3 != null)
                                        {
                                            num33 = RoundToInt((float) obj3);
                                        }
                                        else
                                        {
                                            float num34 = sheetView.GetPreferredPrintColumnWidth(graphics, k + 1) * printingZoomFactor;
                                            num33 = RoundToInt(num34);
                                            printColumnWidths[k + 1] = num34;
                                        }
                                        num23 -= num33;
                                    }
                                    else
                                    {
                                        num23 -= RoundToInt((sheetView.GetColumnWidth(k + 1) * num6) * printingZoomFactor);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Left-to-right: columns from the span's start up to firstColumn pull x
                        // left. Columns from firstColumn up to the span's start push it right when
                        // they pass the page test, and a pdf_printedFirstColumn of -1 admits every
                        // column.
                        for (int i = range2.Column; i < firstColumn; i++)
                        {
                            if (sheetView.GetColumnVisible(i))
                            {
                                if (flag2)
                                {
                                    object obj4 = printColumnWidths[i];
                                    int num43;
                                    if (obj4 != null)
                                    {
                                        num43 = RoundToInt((float) obj4);
                                    }
                                    else
                                    {
                                        float num44 = sheetView.GetPreferredPrintColumnWidth(graphics, i) * printingZoomFactor;
                                        num43 = RoundToInt(num44);
                                        printColumnWidths[i] = num44;
                                    }
                                    num23 -= num43;
                                }
                                else
                                {
                                    num23 -= RoundToInt((sheetView.GetColumnWidth(i) * num6) * printingZoomFactor);
                                }
                            }
                        }
                        for (int l = firstColumn; l < range2.Column; l++)
                        {
                            if (sheetView.GetColumnVisible(l))
                            {
                                if ((l >= sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex].StartColumn) ||
                                    (l <= this.spreadControl.PageState.ColumnBreaks[sheetIndex]) || (pdf_printedFirstColumn == -1))
                                {
                                    if (flag2)
                                    {
                                        object obj5 = printColumnWidths[l];
                                        int num35;
                                        if (obj5 != null)
                                        {
                                            num35 = RoundToInt((float) obj5);
                                        }
                                        else
                                        {
                                            float num36 = sheetView.GetPreferredPrintColumnWidth(graphics, l) * printingZoomFactor;
                                            num35 = RoundToInt(num36);
                                            printColumnWidths[l] = num36;
                                        }
                                        num23 += num35;
                                    }
                                    else
                                    {
                                        num23 += RoundToInt((sheetView.GetColumnWidth(l) * num6) * printingZoomFactor);
                                    }
                                }
                            }
                        }
                    }
                    // Rows from the span's top down to firstRow move y up, with no page test. With
                    // best-fit rows, a row counts its cached preferred height plus a preview
                    // height that is measured each time and not cached; otherwise
                    // GetRowHeightWithPreview supplies the height. Example at zoom 1: a preferred
                    // height of 20 and a preview height of 10 move y by 30.
                    for (int num37 = range2.Row; num37 < firstRow; num37++)
                    {
                        if (sheetView.GetRowVisible(num37))
                        {
                            if (sheetView.PrintInfo.BestFitRows)
                            {
                                object obj6 = printRowHeights[num37];
                                int num38;
                                if (obj6 != null)
                                {
                                    num38 = RoundToInt((float) obj6);
                                }
                                else
                                {
                                    float num39 = sheetView.GetPreferredPrintRowHeight(graphics, num37) * printingZoomFactor;
                                    num38 = RoundToInt(num39);
                                    printRowHeights[num37] = num39;
                                }
                                num38 += RoundToInt(sheetView.MeasurePreviewRowHeight(graphics, num37) * printingZoomFactor);
                                num24 -= num38;
                            }
                            else
                            {
                                num24 -= RoundToInt(sheetView.GetRowHeightWithPreview(num37) * printingZoomFactor);
                            }
                        }
                    }
                    for (int m = firstRow; m < range2.Row; m++)
                    {
                        if (sheetView.GetRowVisible(m))
                        {
                            // Rows past firstRow count when they are at or after the session
                            // page's StartRow, or at or before the sheet's ColumnStarts entry
                            // (read directly rather than the ordered num3), or when
                            // pdf_printedFirstRow is -1.
                            if ((m >= sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex].StartRow) ||
                                (m <= this.spreadControl.PageState.ColumnStarts[sheetIndex]) || (pdf_printedFirstRow == -1))
                            {
                                if (sheetView.PrintInfo.BestFitRows)
                                {
                                    object obj7 = printRowHeights[m];
                                    int num41;
                                    if (obj7 != null)
                                    {
                                        num41 = RoundToInt((float) obj7);
                                    }
                                    else
                                    {
                                        float num42 = sheetView.GetPreferredPrintRowHeight(graphics, m) * printingZoomFactor;
                                        printRowHeights[m] = num42;
                                        num41 = RoundToInt(num42);
                                    }
                                    num41 += RoundToInt(sheetView.MeasurePreviewRowHeight(graphics, m) * printingZoomFactor);
                                    num24 += num41;
                                }
                                else
                                {
                                    num24 += RoundToInt(sheetView.GetRowHeightWithPreview(m) * printingZoomFactor);
                                }
                            }
                        }
                    }
                    // Span width counts visible columns up to the sheet's column count and uses
                    // the same width source as the offsets, so x and width are built from the same
                    // numbers.
                    for (int num44 = range2.Column; num44 < (range2.Column + range2.ColumnCount); num44++)
                    {
                        if (num44 >= sheetView.ColumnCount)
                        {
                            break;
                        }
                        if (sheetView.GetColumnVisible(num44))
                        {
                            int num45;
                            if (flag2)
                            {
                                object obj8 = printColumnWidths[num44];
                                if (obj8 != null)
                                {
                                    num45 = RoundToInt((float) obj8);
                                }
                                else
                                {
                                    float num46 = sheetView.GetPreferredPrintColumnWidth(graphics, num44) * printingZoomFactor;
                                    printColumnWidths[num44] = num46;
                                    num45 = RoundToInt(num46);
                                }
                            }
                            else
                            {
                                num45 = RoundToInt((sheetView.GetColumnWidth(num44) * num6) * printingZoomFactor);
                            }
                            // Right-to-left moves x left by every column of the span except the
                            // first, as in the header method.
                            if (!IsLeftToRight() && (num44 != range2.Column))
                            {
                                num23 -= num45;
                            }
                            num25 += num45;
                        }
                    }
                    // While the preview row is shown, only the span's first row is measured and
                    // stored as the row count, and a one-column span is measured but not added.
                    // Example: a 3-row, 1-column span is skipped, while a 3-row, 2-column span is
                    // stored with 1 row.
                    int num47 = range2.RowCount;
                    bool addSpan = true;
                    if (sheetView.PreviewRowInfo.Visible)
                    {
                        num47 = 1;
                        if (range2.ColumnCount < 2)
                        {
                            addSpan = false;
                        }
                    }
                    // Height stops at the sheet's row count. Best-fit heights include the measured
                    // preview height, while plain heights use GetRowHeight, which is a different
                    // source from the GetRowHeightWithPreview used for the offsets.
                    for (int num48 = range2.Row; num48 < (range2.Row + num47); num48++)
                    {
                        if (num48 >= sheetView.RowCount)
                        {
                            break;
                        }
                        if (sheetView.GetRowVisible(num48))
                        {
                            if (sheetView.PrintInfo.BestFitRows)
                            {
                                object obj9 = printRowHeights[num48];
                                int num49;
                                if (obj9 != null)
                                {
                                    num49 = RoundToInt((float) obj9);
                                }
                                else
                                {
                                    float num50 = sheetView.GetPreferredPrintRowHeight(graphics, num48) * printingZoomFactor;
                                    printRowHeights[num48] = num50;
                                    num49 = RoundToInt(num50);
                                }
                                num49 += RoundToInt(sheetView.MeasurePreviewRowHeight(graphics, num48) * printingZoomFactor);
                                num28 += num49;
                            }
                            else
                            {
                                num28 += RoundToInt(sheetView.GetRowHeight(num48) * printingZoomFactor);
                            }
                        }
                    }
                    if (addSpan)
                    {
                        int minColumn;
                        int maxColumn;
                        int minRow;
                        int maxRow;

                        // The entry carries the ordered num4..num5 range as its column bounds and
                        // num2..num3 as its row bounds only when flag3 holds; otherwise all four
                        // are -1.
                        if (flag3)
                        {
                            minColumn = num4;
                            minRow = num2;
                            maxColumn = num5;
                            maxRow = num3;
                        }
                        else
                        {
                            maxRow = minColumn = minRow = maxColumn = -1;
                        }
                        // The model row and column are passed twice and the row count is num47.
                        // This method passes 0 where CollectRangeSpans passes 1.
                        printCoordList.Add(new CellSpanInfo(range2.Row, range2.Column, num47, range2.ColumnCount, num23, num24, num25, num28, range2.Row, range2.Column, 0, minColumn, maxColumn, minRow, maxRow, -1, -1));
                    }
                }
            }
        }

        /// <summary>
        /// Does the same layout work as CollectRangeSpansReversed, with these differences. The
        /// reference segments default to index 0 instead of a FindFrom lookup. The page tests
        /// subtract page-state values from the session page's start. Width and height are not
        /// capped at the sheet's column and row counts. Best-fit span heights leave out the preview
        /// height, and entries carry 1.
        /// </summary>
        private void CollectRangeSpans(System.Drawing.Graphics graphics, CellLayout printCoordList, FarPoint.Win.Spread.Model.ISheetSpanModel columnSpanModel, SheetView sheetView, int firstRow, int lastRow, int firstColumn, int lastColumn, RowSegmentList rowSegments, ColumnSegmentList columnSegments, float printingZoomFactor, int pdf_printedFirstRow, int pdf_printedFirstColumn, FarPoint.Win.Spread.Model.CellRange range)
        {
            int sheetIndex = sheetView.RalraNo.Sheets.IndexOf(sheetView);
            // The page-state values are paired and ordered the same way as in
            // CollectRangeSpansReversed.
            int num2 = this.spreadControl.PageState.RowStarts[sheetIndex];
            int num3 = this.spreadControl.PageState.ColumnStarts[sheetIndex];
            int num4 = this.spreadControl.PageState.RowBreaks[sheetIndex];
            int num5 = this.spreadControl.PageState.ColumnBreaks[sheetIndex];
            if ((num2 > -1) && (num3 > -1))
            {
                num2 = Math.Min(this.spreadControl.PageState.RowStarts[sheetIndex], this.spreadControl.PageState.ColumnStarts[sheetIndex]);
                num3 = Math.Max(this.spreadControl.PageState.RowStarts[sheetIndex], this.spreadControl.PageState.ColumnStarts[sheetIndex]);
            }
            if ((num4 > -1) && (num5 > -1))
            {
                num4 = Math.Min(this.spreadControl.PageState.RowBreaks[sheetIndex], this.spreadControl.PageState.ColumnBreaks[sheetIndex]);
                num5 = Math.Max(this.spreadControl.PageState.RowBreaks[sheetIndex], this.spreadControl.PageState.ColumnBreaks[sheetIndex]);
            }
            // The ranges are trimmed against the ColumnWidths and RowHeights entries, using the
            // same rule as the reversed method.
            int num6 = this.spreadControl.PageState.ColumnWidths[sheetIndex];
            int num7 = this.spreadControl.PageState.RowHeights[sheetIndex];
            if (num6 > 0)
            {
                if (num3 >= num6)
                {
                    num2 = Math.Max(num2, num6);
                }
                else
                {
                    num2 = num3 = -1;
                }
            }
            if (num7 > 0)
            {
                if (num5 >= num7)
                {
                    num4 = Math.Max(num4, num7);
                }
                else
                {
                    num4 = num5 = -1;
                }
            }
            bool isFormulasDisplayed = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.DisplayFormulas;
            int num8 = isFormulasDisplayed ? 2 : 1;
            bool flag2 = (sheetView.PrintInfo.useBestFitCols || sheetView.PrintInfo.BestFitCols);
            // Each cache is fetched from the page state only in its best-fit mode and stays null
            // otherwise; every read below is guarded by the same flag.
            HybridDictionary printColumnWidths = null;
            if (flag2)
            {
                printColumnWidths = sheetView.RalraNo.PageState.RowDictionaries[sheetIndex];
            }
            HybridDictionary printRowHeights = null;
            if (sheetView.PrintInfo.BestFitRows)
            {
                printRowHeights = this.spreadControl.PageState.ColumnDictionaries[sheetIndex];
            }
            int row = range.Row;
            int row2 = range.Row2;
            int column = range.Column;
            int column2 = range.Column2;
            // The reference segment indexes default to 0, the first segments. They change only
            // from page index 1 onward, when firstRow passes num2 or firstColumn passes num4.
            // Example: num2 = 2, num3 = 4 and firstRow = 6 select row segment min(3, Count - 1).
            int num14 = 0;
            int num15 = 0;
            IEnumerator enumerator2 = columnSpanModel.GetEnumerator(row, column, row2 - row + 1, column2 - column + 1);
            while (enumerator2.MoveNext())
            {
                FarPoint.Win.Spread.Model.CellRange range2 = (FarPoint.Win.Spread.Model.CellRange) enumerator2.Current;
                if (range2.Intersects(row, column, row2 - row + 1, column2 - column + 1))
                {
                    // This choice is made again for every span, but none of its inputs change
                    // inside the loop, so all spans share the same reference segments.
                    if ((sheetView.PrintInfo.currentPageIndex > 0) && (num2 > -1) && (firstRow > num2))
                    {
                        num14 = Math.Min(num3 - num2 + 1, rowSegments.Count - 1);
                    }
                    if ((sheetView.PrintInfo.currentPageIndex > 0) && (num4 > -1) && (firstColumn > num4))
                    {
                        num15 = Math.Min(num5 - num4 + 1, columnSegments.Count - 1);
                    }
                    // A negative index, for example from an empty segment list, ends the whole
                    // call, including spans not yet reached. Spans added before that point remain
                    // in printCoordList.
                    if ((num14 < 0) || (num15 < 0))
                    {
                        return;
                    }
                    int num16 = columnSegments[num15].Index;
                    int num17 = rowSegments[num14].Origin;
                    // flag3 is computed per span from the reference segment, with the same meaning
                    // as in CollectRangeSpansReversed.
                    bool flag3 = ((num2 <= num17) && (num17 <= num3)) || ((num4 <= num16) && (num16 <= num5));
                    int num18 = columnSegments[num15].Start;
                    int num19 = rowSegments[num14].Start;
                    int num20 = 0;
                    int num21 = 0;
                    // The right-to-left walk matches the reversed method, except for the page
                    // test. A column past firstColumn passes when it is at or after the session
                    // page's StartColumn minus this sheet's PageState.RowHeights entry. Example:
                    // StartColumn 10 and a RowHeights entry of 2 admit columns from 8 on.
                    if (!IsLeftToRight())
                    {
                        for (int j = range2.Column + 1; j <= firstColumn; j++)
                        {
                            if (sheetView.GetColumnVisible(j))
                            {
                                if (flag2)
                                {
                                    object obj2 = printColumnWidths[j];
                                    int num23;
                                    if (obj2 != null)
                                    {
                                        num23 = RoundToInt((float) obj2);
                                    }
                                    else
                                    {
                                        float num24 = sheetView.GetPreferredPrintColumnWidth(graphics, j) * printingZoomFactor;
                                        printColumnWidths[j] = num24;
                                        num23 = RoundToInt(num24);
                                    }
                                    num18 += num23;
                                }
                                else
                                {
                                    num18 += RoundToInt((sheetView.GetColumnWidth(j) * num8) * printingZoomFactor);
                                }
                            }
                        }
                        for (int k = firstColumn; k < range2.Column; k++)
                        {
                            if (sheetView.GetColumnVisible(k + 1))
                            {
                                if (((k + 1) >= (sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex].StartColumn -
                                                 this.spreadControl.PageState.RowHeights[sheetIndex])) ||
                                    ((k + 1) <= this.spreadControl.PageState.ColumnBreaks[sheetIndex]) || (pdf_printedFirstColumn == -1))
                                {
                                    // Tests the two best-fit flags directly; this is the same
                                    // condition as flag2, so printColumnWidths is non-null here.
                                    if (sheetView.PrintInfo.useBestFitCols || sheetView.PrintInfo.BestFitCols)
                                    {
                                        object obj3 = printColumnWidths[k + 1];
                                        int num25;
                                        if (obj3 != null)
                                        {
                                            num25 = RoundToInt((float) obj3);
                                        }
                                        else
                                        {
                                            float num26 = sheetView.GetPreferredPrintColumnWidth(graphics, k + 1) * printingZoomFactor;
                                            printColumnWidths[k + 1] = num26;
                                            num25 = RoundToInt(num26);
                                        }
                                        num18 -= num25;
                                    }
                                    else
                                    {
                                        num18 -= RoundToInt((sheetView.GetColumnWidth(k + 1) * num8) * printingZoomFactor);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Left-to-right walk; its second loop uses the same reduced StartColumn
                        // threshold as the right-to-left branch.
                        for (int i = range2.Column; i < firstColumn; i++)
                        {
                            if (sheetView.GetColumnVisible(i))
                            {
                                if (flag2)
                                {
                                    object obj4 = printColumnWidths[i];
                                    int num31;
                                    if (obj4 != null)
                                    {
                                        num31 = RoundToInt((float) obj4);
                                    }
                                    else
                                    {
                                        float num32 = sheetView.GetPreferredPrintColumnWidth(graphics, i) * printingZoomFactor;
                                        printColumnWidths[i] = num32;
                                        num31 = RoundToInt(num32);
                                    }
                                    num18 -= num31;
                                }
                                else
                                {
                                    num18 -= RoundToInt((sheetView.GetColumnWidth(i) * num8) * printingZoomFactor);
                                }
                            }
                        }
                        for (int m = firstColumn; m < range2.Column; m++)
                        {
                            if (sheetView.GetColumnVisible(m))
                            {
                                if ((m >= (sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex].StartColumn - this.spreadControl.PageState.RowHeights[sheetIndex])) ||
                                    (m <= this.spreadControl.PageState.ColumnBreaks[sheetIndex]) || (pdf_printedFirstColumn == -1))
                                {
                                    if (flag2)
                                    {
                                        object obj5 = printColumnWidths[m];
                                        int num33;
                                        if (obj5 != null)
                                        {
                                            num33 = RoundToInt((float) obj5);
                                        }
                                        else
                                        {
                                            float num34 = sheetView.GetPreferredPrintColumnWidth(graphics, m) * printingZoomFactor;
                                            printColumnWidths[m] = num34;
                                            num33 = RoundToInt(num34);
                                        }
                                        num18 += num33;
                                    }
                                    else
                                    {
                                        num18 += RoundToInt((sheetView.GetColumnWidth(m) * num8) * printingZoomFactor);
                                    }
                                }
                            }
                        }
                    }
                    // Rows above firstRow move y up as in the reversed method, including the
                    // preview height in both modes.
                    for (int num35 = range2.Row; num35 < firstRow; num35++)
                    {
                        if (sheetView.GetRowVisible(num35))
                        {
                            if (sheetView.PrintInfo.BestFitRows)
                            {
                                object obj6 = printRowHeights[num35];
                                int num36;
                                if (obj6 != null)
                                {
                                    num36 = RoundToInt((float) obj6);
                                }
                                else
                                {
                                    float num37 = sheetView.GetPreferredPrintRowHeight(graphics, num35) * printingZoomFactor;
                                    printRowHeights[num35] = num37;
                                    num36 = RoundToInt(num37);
                                }
                                num36 += RoundToInt(sheetView.MeasurePreviewRowHeight(graphics, num35) * printingZoomFactor);
                                num19 -= num36;
                            }
                            else
                            {
                                num19 -= RoundToInt(sheetView.GetRowHeightWithPreview(num35) * printingZoomFactor);
                            }
                        }
                    }
                    for (int n = firstRow; n < range2.Row; n++)
                    {
                        if (sheetView.GetRowVisible(n))
                        {
                            // Rows past firstRow count when they are at or after the session
                            // page's StartRow minus this sheet's PageState.ColumnWidths entry, or
                            // at or before the raw ColumnStarts entry, or when pdf_printedFirstRow
                            // is -1, which admits all rows.
                            if ((n >= (sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex].StartRow - this.spreadControl.PageState.ColumnWidths[sheetIndex])) ||
                                (n <= this.spreadControl.PageState.ColumnStarts[sheetIndex]) || (pdf_printedFirstRow == -1))
                            {
                                if (sheetView.PrintInfo.BestFitRows)
                                {
                                    object obj7 = printRowHeights[n];
                                    int num38;
                                    if (obj7 != null)
                                    {
                                        num38 = RoundToInt((float) obj7);
                                    }
                                    else
                                    {
                                        float num39 = sheetView.GetPreferredPrintRowHeight(graphics, n) * printingZoomFactor;
                                        printRowHeights[n] = num39;
                                        num38 = RoundToInt(num39);
                                    }
                                    num38 += RoundToInt(sheetView.MeasurePreviewRowHeight(graphics, n) * printingZoomFactor);
                                    num19 += num38;
                                }
                                else
                                {
                                    num19 += RoundToInt(sheetView.GetRowHeightWithPreview(n) * printingZoomFactor);
                                }
                            }
                        }
                    }
                    // Span width has no cap at the sheet's column count; right-to-left again moves
                    // x left by every column of the span except the first.
                    for (int num40 = range2.Column; num40 < (range2.Column + range2.ColumnCount); num40++)
                    {
                        if (sheetView.GetColumnVisible(num40))
                        {
                            int num41;
                            if (flag2)
                            {
                                object obj8 = printColumnWidths[num40];
                                if (obj8 != null)
                                {
                                    num41 = RoundToInt((float) obj8);
                                }
                                else
                                {
                                    float num42 = sheetView.GetPreferredPrintColumnWidth(graphics, num40) * printingZoomFactor;
                                    printColumnWidths[num40] = num42;
                                    num41 = RoundToInt(num42);
                                }
                            }
                            else
                            {
                                num41 = RoundToInt((sheetView.GetColumnWidth(num40) * num8) * printingZoomFactor);
                            }
                            if (!IsLeftToRight() && (num40 != range2.Column))
                            {
                                num18 -= num41;
                            }
                            num20 += num41;
                        }
                    }
                    // Preview rows reduce the measured rows to one and drop single-column spans,
                    // as in the reversed method.
                    int num43 = range2.RowCount;
                    bool addSpan = true;
                    if (sheetView.PreviewRowInfo.Visible)
                    {
                        num43 = 1;
                        if (range2.ColumnCount < 2)
                        {
                            addSpan = false;
                        }
                    }
                    // Height has no cap at the sheet's row count. Unlike the offsets above,
                    // best-fit rows leave out the preview height, so a preferred height of 20 at
                    // zoom 1 adds 20, not 20 plus the preview height.
                    for (int num44 = range2.Row; num44 < (range2.Row + num43); num44++)
                    {
                        if (sheetView.GetRowVisible(num44))
                        {
                            if (sheetView.PrintInfo.BestFitRows)
                            {
                                object obj9 = printRowHeights[num44];
                                int num45;
                                if (obj9 != null)
                                {
                                    num45 = RoundToInt((float) obj9);
                                }
                                else
                                {
                                    float num46 = sheetView.GetPreferredPrintRowHeight(graphics, num44) * printingZoomFactor;
                                    printRowHeights[num44] = num46;
                                    num45 = RoundToInt(num46);
                                }
                                num21 += num45;
                            }
                            else
                            {
                                num21 += RoundToInt(sheetView.GetRowHeight(num44) * printingZoomFactor);
                            }
                        }
                    }
                    // The bounds follow flag3 as in the reversed method, and the entry carries 1
                    // in place of the reversed method's 0.
                    if (addSpan)
                    {
                        int minColumn;
                        int maxColumn;
                        int minRow;
                        int maxRow;
                        
                        if (flag3)
                        {
                            minColumn = num4;
                            minRow = num2;
                            maxColumn = num5;
                            maxRow = num3;
                        }
                        else
                        {
                            maxRow = minColumn = minRow = maxColumn = -1;
                        }
                        printCoordList.Add(new CellSpanInfo(range2.Row, range2.Column, num43, range2.ColumnCount, num18, num19, num20, num21, range2.Row, range2.Column, 1, minColumn, maxColumn, minRow, maxRow, -1, -1));
                    }
                }
            }
        }
        #endregion
    }
}
