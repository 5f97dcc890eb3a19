/*
 * Computes print-time pixel rectangles for spanned cell ranges in a sheet's column footer, column
 * header and body, producing CellSpan entries in a SpanList2. Each method enumerates spans from an
 * ISheetSpanModel that intersect an index rectangle. It then shifts starting offsets by walking
 * visible columns and rows between a reference band and the span's first cell, and sums visible
 * sizes across the span for width and height. Sizes come from best-fit measurement or stored
 * sizes, scaled by a zoom and passed through ToPixels. The two body collectors cache best-fit
 * measurements in per-sheet HybridDictionary instances from the layout caches and append into a
 * caller-supplied list instead of returning one.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Gets the span rectangles of the column footer.
        /// </summary>
        private SpanList2 CalculateColumnFooterSpans(Graphics g, SheetView sheetView, int start, SegmentList selectedColumns, AxisBandList selectedRows)
        {
            // When any column view index is set, no span is measured and an empty list is
            // returned. The same happens when either selection list is empty or the footer span
            // model reports IsEmpty.
            bool anyChanges = sheetView.Models.IsAnyColumnViewIndexSet();
            ISheetSpanModel spanModel = sheetView.ColumnFooterSpanModel;
            SpanList2 dk = new SpanList2();

            if (!anyChanges && selectedColumns.Count > 0 && selectedRows.Count > 0)
            {
                if (!spanModel.IsEmpty())
                {
                    // For PDF output the shared DrawingHelper.MeasureGraphics replaces the page
                    // Graphics. p is only used by GetPreferredPrintColumnWidth, so this affects
                    // best-fit widths only.
                    Graphics p = g;
                    if (sheetView.PrintInfo.PrintToPdf)
                    {
                        p = DrawingHelper.MeasureGraphics;
                    }
                    // The search rectangle comes from the first and last entries' p_a. bb and num4
                    // come from selectedColumns, and num3 and num5 come from selectedRows. Counts
                    // are inclusive: bb = 2 and num4 = 5 give a count of 4.
                    int bb = selectedColumns[0].p_a;
                    int num3 = selectedRows[0].p_a;
                    int num4 = selectedColumns[selectedColumns.Count - 1].p_a;
                    int num5 = selectedRows[selectedRows.Count - 1].p_a;
                    // sheetIndex is the sheet's position in RalraNo.Sheets and indexes the
                    // per-sheet arrays of spreadControl.LayoutCache, here _j.
                    int sheetIndex = sheetView.RalraNo.Sheets.IndexOf(sheetView);
                    IEnumerator enumerator = spanModel.GetEnumerator(bb, num3, num4 - bb + 1, num5 - num3 + 1);
                    while (enumerator.MoveNext())
                    {
                        CellRange current = (CellRange)enumerator.Current;
                        // Each enumerated span is tested again with Intersects against the same
                        // rectangle, and only spans that pass produce a CellSpan.
                        if (current.Intersects(bb, num3, num4 - bb + 1, num5 - num3 + 1))
                        {
                            // Zoom and the display-formulas flag are read for each span. With
                            // formulas displayed, stored column widths are doubled: width 40 at
                            // zoom 1.5 becomes ToPixels(120). Best-fit widths are not doubled.
                            float printZoom = sheetView.PrintInfo.p_i;
                            bool displayFormulas = ((Worksheet)sheetView.Worksheet).View.DisplayFormulas;
                            int pixelPerChar = displayFormulas ? 2 : 1;
                            // x starts at the p_b of the first selectedRows entry and num15 at the
                            // p_b of the first selectedColumns entry. The loops below shift x by
                            // column widths and num15 by row heights to reach the span's first
                            // cell.
                            int x = selectedRows[0].p_b;
                            int num15 = selectedColumns[0].p_b;
                            int width = 0;
                            int height = 0;
                            // Right-to-left adds the widths of columns after the span's first
                            // column up to num3. It then subtracts the widths of columns beyond
                            // num3 up to the span's first column that pass the page test.
                            // Left-to-right uses the opposite signs.
                            if (!IsLeftToRight())
                            {
                                // This loop is empty when the span starts at or after num3.
                                // Example: span column 1 and num3 = 3 add columns 2 and 3.
                                for (int i = current.Column + 1; i <= num3; i++)
                                {
                                    if (sheetView.GetColumnVisible(i))
                                    {
                                        x += ToPixels((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.aw ? sheetView.GetPreferredPrintColumnWidth(p, i) : sheetView.GetColumnWidth(i) * pixelPerChar) * printZoom);
                                    }
                                }
                                // Only runs for spans starting right of num3 and tests column j+1,
                                // covering num3+1 through current.Column. A column counts when it
                                // is at or past p_b of PrintInfo._dc at PrintInfo.at, or at or
                                // before this sheet's LayoutCache._j. When start is -1, every
                                // visible column counts.
                                for (int j = num3; j < current.Column; j++)
                                {
                                    if (sheetView.GetColumnVisible(j + 1))
                                    {
                                        if ((((j + 1) >= sheetView.PrintInfo._dc[sheetView.PrintInfo.at].p_b) || ((j + 1) <= spreadControl.LayoutCache._j[sheetIndex])) || (start == -1))
                                        {
                                            x -= ToPixels((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.aw ? sheetView.GetPreferredPrintColumnWidth(p, j + 1) : sheetView.GetColumnWidth(j + 1) * pixelPerChar) * printZoom);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For a span starting before num3, x moves left by each visible
                                // column from the span's first column up to num3, exclusive. With
                                // widths 50 and 60 at zoom 1, x drops by 110.
                                for (int k = current.Column; k < num3; k++)
                                {
                                    if (sheetView.GetColumnVisible(k))
                                    {
                                        x -= ToPixels((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.aw ? sheetView.GetPreferredPrintColumnWidth(p, k) : sheetView.GetColumnWidth(k) * pixelPerChar) * printZoom);
                                    }
                                }
                                // Spans starting after num3 move x right by visible columns from
                                // num3 through current.Column - 1. They use the same page test as
                                // the right-to-left branch, applied to m itself rather than m + 1.
                                for (int m = num3; m < current.Column; m++)
                                {
                                    if (sheetView.GetColumnVisible(m))
                                    {
                                        if ((m >= sheetView.PrintInfo._dc[sheetView.PrintInfo.at].p_b) || (m <= spreadControl.LayoutCache._j[sheetIndex]) || (start == -1))
                                        {
                                            x += ToPixels((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.aw ? sheetView.GetPreferredPrintColumnWidth(p, m) : sheetView.GetColumnWidth(m) * pixelPerChar) * printZoom);
                                        }
                                    }
                                }
                            }
                            // At most one of these two loops runs for a span: it subtracts when
                            // the span's row is before bb and adds when it is after. Visibility
                            // comes from ColumnFooterRowAxisModel. Sizes come from
                            // GetColumnSizeOrDefault, with the skin's DefaultColumnFooterRowHeight
                            // as fallback.
                            for (int n = current.Row; n < bb; n++)
                            {
                                if (sheetView.ColumnFooterRowAxisModel.GetVisible(n))
                                {
                                    num15 -= ToPixels(sheetView.GetColumnSizeOrDefault(n, spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * printZoom);
                                }
                            }
                            for (int index = bb; index < current.Row; index++)
                            {
                                if (sheetView.ColumnFooterRowAxisModel.GetVisible(index))
                                {
                                    num15 += ToPixels(sheetView.GetColumnSizeOrDefault(index, spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * printZoom);
                                }
                            }
                            // Width sums visible columns of the span and stops at
                            // sheetView.ColumnCount, so a span reaching past the last column is
                            // cut short. In right-to-left, x also moves left by every column
                            // except the first: widths 50, 60, 70 give width 180 and x reduced by
                            // 130.
                            for (int num19 = current.Column; num19 < (current.Column + current.ColumnCount) && num19 < sheetView.ColumnCount; num19++)
                            {
                                if (sheetView.GetColumnVisible(num19))
                                {
                                    int num20 = ToPixels((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.aw ? sheetView.GetPreferredPrintColumnWidth(p, num19) : sheetView.GetColumnWidth(num19) * pixelPerChar) * printZoom);
                                    if (!IsLeftToRight() && (num19 != current.Column))
                                    {
                                        x -= num20;
                                    }
                                    width += num20;
                                }
                            }
                            // Height sums visible footer rows of the span, capped at
                            // ColumnFooter.RowCount. A span whose rows are all hidden still gets a
                            // CellSpan, with height 0.
                            for(int num21 = current.Row; num21 < (current.Row + current.RowCount) && num21 < sheetView.ColumnFooter.RowCount; num21++)
                            {
                                if(sheetView.ColumnFooterRowAxisModel.GetVisible(num21))
                                {
                                    int num22 = ToPixels(sheetView.GetColumnSizeOrDefault(num21, spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * printZoom);
                                    height += num22;
                                }
                            }
                            // The CellSpan keeps the span's model row, column and counts together
                            // with the computed pixel x, num15, width and height.
                            dk.Add(new CellSpan(current.Row, current.Column, current.RowCount, current.ColumnCount, x, num15, width, height));
                        }
                    }
                }
            }
            // A new list is built on every call; nothing computed here is cached between calls.
            return dk;
        }

        /// <summary>
        /// Gets the span rectangles of the column header.
        /// </summary>
        private SpanList2 CalculateColumnHeaderSpans(Graphics g, SheetView sheetView, int start, SegmentList selectedColumns, AxisBandList selectedRows)
        {
            // Gated like the footer method: an empty list results when a column view index is set,
            // a selection list is empty, or ColumnHeaderSpanModel has no spans.
            bool anyChanges = sheetView.Models.IsAnyColumnViewIndexSet();
            ISheetSpanModel spanModel = sheetView.ColumnHeaderSpanModel;
            SpanList2 dk = new SpanList2();

            if (!anyChanges && selectedColumns.Count > 0 && selectedRows.Count > 0)
            {
                if (!spanModel.IsEmpty())
                {
                    // p is only passed to GetPreferredPrintColumnWidth, so swapping in
                    // MeasureGraphics for PDF only changes best-fit column measurement.
                    Graphics p = g;
                    if (sheetView.PrintInfo.PrintToPdf)
                    {
                        p = DrawingHelper.MeasureGraphics;
                    }
                    // Inclusive bounds from the selections' first and last p_a values. The
                    // enumerator and Intersects both receive bb, num3 and the counts num4 - bb + 1
                    // and num5 - num3 + 1.
                    int bb = selectedColumns[0].p_a;
                    int num3 = selectedRows[0].p_a;
                    int num4 = selectedColumns[selectedColumns.Count - 1].p_a;
                    int num5 = selectedRows[selectedRows.Count - 1].p_a;
                    // Direction is read once through IsRightToLeft and reused for the offset
                    // branch and the width loop. The footer method calls IsLeftToRight at each use
                    // instead.
                    bool rtl = IsRightToLeft();
                    int sheetIndex = sheetView.RalraNo.Sheets.IndexOf(sheetView);
                    // Spans are measured in the order the enumerator yields them, and the returned
                    // list keeps that order.
                    IEnumerator enumerator = spanModel.GetEnumerator(bb, num3, num4 - bb + 1, num5 - num3 + 1);
                    while (enumerator.MoveNext())
                    {
                        CellRange current = (CellRange)enumerator.Current;
                        if (current.Intersects(bb, num3, num4 - bb + 1, num5 - num3 + 1))
                        {
                            // Zoom is PrintInfo.p_i. Stored column widths are multiplied by
                            // pixelPerChar, which is 2 when formulas are displayed and 1
                            // otherwise, before zooming.
                            float printZoom = sheetView.PrintInfo.p_i;
                            bool displayFormulas = ((Worksheet)sheetView.Worksheet).View.DisplayFormulas;
                            int pixelPerChar = displayFormulas ? 2 : 1;
                            // As in the footer, x is seeded from the first selectedRows entry's
                            // p_b and num15 from the first selectedColumns entry's p_b.
                            int x = selectedRows[0].p_b;
                            int num15 = selectedColumns[0].p_b;
                            int width = 0;
                            int height = 0;
                            // Right-to-left branch; the loops mirror the footer's, with num3 as
                            // the reference column and start == -1 letting every visible column
                            // count.
                            if (rtl)
                            {
                                for (int i = current.Column + 1; i <= num3; i++)
                                {
                                    if (sheetView.GetColumnVisible(i))
                                    {
                                        x += ToPixels((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.aw ? sheetView.GetPreferredPrintColumnWidth(p, i) : sheetView.GetColumnWidth(i) * pixelPerChar) * printZoom);
                                    }
                                }
                                // Column j + 1 counts if it is at or beyond
                                // PrintInfo._dc[PrintInfo.at].p_b or at or before LayoutCache._j
                                // for this sheet.
                                for (int j = num3; j < current.Column; j++)
                                {
                                    if (sheetView.GetColumnVisible(j + 1))
                                    {
                                        if ((((j + 1) >= sheetView.PrintInfo._dc[sheetView.PrintInfo.at].p_b) || ((j + 1) <= spreadControl.LayoutCache._j[sheetIndex])) || (start == -1))
                                        {
                                            x -= ToPixels((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.aw ? sheetView.GetPreferredPrintColumnWidth(p, j + 1) : sheetView.GetColumnWidth(j + 1) * pixelPerChar) * printZoom);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Left-to-right: x moves left by visible columns before num3 that
                                // the span covers, and right by qualifying columns between num3
                                // and the span's first column.
                                for (int k = current.Column; k < num3; k++)
                                {
                                    if (sheetView.GetColumnVisible(k))
                                    {
                                        x -= ToPixels((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.aw ? sheetView.GetPreferredPrintColumnWidth(p, k) : sheetView.GetColumnWidth(k) * pixelPerChar) * printZoom);
                                    }
                                }
                                for (int m = num3; m < current.Column; m++)
                                {
                                    if (sheetView.GetColumnVisible(m))
                                    {
                                        if ((m >= sheetView.PrintInfo._dc[sheetView.PrintInfo.at].p_b) || (m <= spreadControl.LayoutCache._j[sheetIndex]) || (start == -1))
                                        {
                                            x += ToPixels((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.aw ? sheetView.GetPreferredPrintColumnWidth(p, m) : sheetView.GetColumnWidth(m) * pixelPerChar) * printZoom);
                                        }
                                    }
                                }
                            }
                            // Header row offsets use ColumnHeaderRowAxisModel for visibility and
                            // GetRowSizeOrDefault with DefaultColumnHeaderRowHeight for size. Rows
                            // from the span's start up to bb are subtracted, and rows from bb up
                            // to the span's start are added.
                            for (int n = current.Row; n < bb; n++)
                            {
                                if (sheetView.ColumnHeaderRowAxisModel.GetVisible(n))
                                {
                                    num15 -= ToPixels(sheetView.GetRowSizeOrDefault(n, spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * printZoom);
                                }
                            }
                            for (int index = bb; index < current.Row; index++)
                            {
                                if (sheetView.ColumnHeaderRowAxisModel.GetVisible(index))
                                {
                                    num15 += ToPixels(sheetView.GetRowSizeOrDefault(index, spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * printZoom);
                                }
                            }
                            // Width is capped at sheetView.ColumnCount. With rtl set, each column
                            // after the first also shifts x left by its width.
                            for (int num19 = current.Column; num19 < (current.Column + current.ColumnCount) && num19 < sheetView.ColumnCount; num19++)
                            {
                                if (sheetView.GetColumnVisible(num19))
                                {
                                    int num20 = ToPixels((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.aw ? sheetView.GetPreferredPrintColumnWidth(p, num19) : sheetView.GetColumnWidth(num19) * pixelPerChar) * printZoom);
                                    if (rtl && (num19 != current.Column))
                                    {
                                        x -= num20;
                                    }
                                    width += num20;
                                }
                            }
                            // Height is capped at ColumnHeader.RowCount and skips rows hidden in
                            // ColumnHeaderRowAxisModel.
                            for (int num21 = current.Row; num21 < (current.Row + current.RowCount) && num21 < sheetView.ColumnHeader.RowCount; num21++)
                            {
                                if (sheetView.ColumnHeaderRowAxisModel.GetVisible(num21))
                                {
                                    height += ToPixels(sheetView.GetRowSizeOrDefault(num21, spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * printZoom);
                                }
                            }

                            // One CellSpan per intersecting header span, with the pixel rectangle
                            // measured above.
                            dk.Add(new CellSpan(current.Row, current.Column, current.RowCount, current.ColumnCount, x, num15, width, height));
                        }
                    }
                }
            }

            return dk;
        }

        /// <summary>
        /// Collects the span rectangles of the cells on a printed page.
        /// </summary>
        private void CollectPrintSpanRects(Graphics g, SpanList2 cellsNotInSelection, ISheetSpanModel spanModel, SheetView sheetView, int end, int column_end, int row_start, int column_start, SegmentList visibleColumns, AxisBandList visibleRows, float zoomFactor, int start, int finish, CellRange range)
        {
            // sheetIndex selects this sheet's entries in both spreadControl.LayoutCache and
            // RalraNo.LayoutCache.
            int sheetIndex = sheetView.RalraNo.Sheets.IndexOf(sheetView);

            // The _m/_l and _k/_j pairs are copied. A value of -1 leaves a pair unnormalized, and
            // the checks further down treat num, num2, num3 and num4 as absent when they are -1.
            int num = spreadControl.LayoutCache._m[sheetIndex];
            int num2 = spreadControl.LayoutCache._l[sheetIndex];
            int num3 = spreadControl.LayoutCache._k[sheetIndex];
            int num4 = spreadControl.LayoutCache._j[sheetIndex];
            bool displayFormulas = ((Worksheet)sheetView.Worksheet).View.DisplayFormulas;
            int pixelPerChar = displayFormulas ? 2 : 1;
            // flag2 turns on best-fit column widths when aw or BestFitCols is set. Only then is
            // the column cache fetched, so bestFitColDictionary stays null otherwise. The same
            // holds for the row cache and BestFitRows.
            bool flag2 = sheetView.PrintInfo.aw || sheetView.PrintInfo.BestFitCols;
            HybridDictionary bestFitColDictionary = null;
            if (flag2)
            {
                // Both caches are keyed by index and hold boxed float sizes already multiplied by
                // zoomFactor. That is why cached values are cast with (float) and not zoomed
                // again. Misses are measured with g and written back, so later spans and later
                // calls reuse them.
                bestFitColDictionary = sheetView.RalraNo.LayoutCache._b[sheetIndex];
            }
            HybridDictionary bestFitRowDictionary = null;
            if (sheetView.PrintInfo.BestFitRows)
            {
                bestFitRowDictionary = spreadControl.LayoutCache._a[sheetIndex];
            }
            // Each pair is reordered so the smaller value comes first, whatever order the cache
            // stores them in. Example: _m = 7 and _l = 3 give num = 3 and num2 = 7.
            if ((num > -1) && (num2 > -1))
            {
                num = Math.Min(spreadControl.LayoutCache._m[sheetIndex], spreadControl.LayoutCache._l[sheetIndex]);
                num2 = Math.Max(spreadControl.LayoutCache._m[sheetIndex], spreadControl.LayoutCache._l[sheetIndex]);
            }
            if ((num3 > -1) && (num4 > -1))
            {
                num3 = Math.Min(spreadControl.LayoutCache._k[sheetIndex], spreadControl.LayoutCache._j[sheetIndex]);
                num4 = Math.Max(spreadControl.LayoutCache._k[sheetIndex], spreadControl.LayoutCache._j[sheetIndex]);
            }
            // When _n is positive, the num..num2 pair is raised to start at _n, or cleared to -1
            // if it ends before _n. Example: num = 2, num2 = 9, _n = 4 gives num = 4; if num2 were
            // 3, both become -1. _o treats num3..num4 the same way.
            int num7 = spreadControl.LayoutCache._n[sheetIndex];
            int num8 = spreadControl.LayoutCache._o[sheetIndex];
            if (num7 > 0)
            {
                if (num2 >= num7)
                {
                    num = Math.Max(num, num7);
                }
                else
                {
                    num = num2 = -1;
                }
            }
            if (num8 > 0)
            {
                if (num4 >= num8)
                {
                    num3 = Math.Max(num3, num8);
                }
                else
                {
                    num3 = num4 = -1;
                }
            }
            // range is inclusive on both axes; the enumerator and Intersects receive Row2 - Row +
            // 1 rows and Column2 - Column + 1 columns.
            int num9 = range.Row;
            int row2 = range.Row2;
            int num11 = range.Column;
            int column2 = range.Column2;
            int num13 = 0;
            int num14 = 0;

            // When PrintInfo.at is positive, num is set and end exceeds num, the column segment is
            // picked by position. Its index is num2 - num + 1, capped at visibleColumns.Count - 1.
            // Otherwise FindSegmentIndex locates end.
            if ((sheetView.PrintInfo.at > 0) && (num > -1) && (end > num))
            {
                num13 = Math.Min((num2 - num) + 1, visibleColumns.Count - 1);
            }
            else
            {
                visibleColumns.FindSegmentIndex(end, out num13);
            }
            // Same choice for the row band, using row_start, num3..num4 and FindBandByIndex.
            if ((sheetView.PrintInfo.at > 0) && (num3 > -1) && (row_start > num3))
            {
                num14 = Math.Min((num4 - num3) + 1, visibleRows.Count - 1);
            }
            else
            {
                visibleRows.FindBandByIndex(row_start, out num14);
            }
            // If either index is negative, the method returns without adding anything.
            if ((num13 < 0) || (num14 < 0))
            {
                return;
            }
            // flag3 is true when the column segment's p_a lies in num..num2 or the row band's p_a
            // lies in num3..num4. It decides whether each CellSpan receives those four bounds or
            // -1 for all of them.
            int index = visibleRows[num14].p_a;
            int num16 = visibleColumns[num13].p_a;
            bool flag3 = ((num <= num16) && (num16 <= num2)) || ((num3 <= index) && (index <= num4));
            IEnumerator enumerator = spanModel.GetEnumerator(num9, num11, row2 - num9 + 1, column2 - num11 + 1);
            while (enumerator.MoveNext())
            {
                CellRange current = (CellRange)enumerator.Current;
                if (current.Intersects(num9, num11, row2 - num9 + 1, column2 - num11 + 1))
                {
                    // num17 starts at the row band's p_b and is shifted by column widths. num18
                    // starts at the column segment's p_b and is shifted by row heights.
                    int num17 = visibleRows[num14].p_b;
                    int num18 = visibleColumns[num13].p_b;
                    int width = 0;
                    int height = 0;
                    if (!IsLeftToRight())
                    {
                        // Right-to-left adds widths of visible columns after the span's first
                        // column through row_start, using the cached best-fit width when flag2 is
                        // set.
                        for (int i = current.Column + 1; i <= row_start; i++)
                        {
                            if (sheetView.GetColumnVisible(i))
                            {
                                if (flag2)
                                {
                                    // A cache hit uses the stored zoomed width directly. A miss
                                    // measures with g, zooms, stores the result and then converts
                                    // it, so the next span touching column i skips measurement.
                                    object obj2 = bestFitColDictionary[i];
                                    if (obj2 != null)
                                    {
                                        num17 += ToPixels((float)obj2);
                                    }
                                    else
                                    {
                                        float num20 = ((float)sheetView.GetPreferredPrintColumnWidth(g, i)) * zoomFactor;
                                        bestFitColDictionary[i] = num20;
                                        num17 += ToPixels(num20);
                                    }
                                }
                                else
                                {
                                    num17 += ToPixels(((float)sheetView.GetColumnWidth(i) * (float)pixelPerChar) * zoomFactor);
                                }
                            }
                        }
                        // Columns j + 1 from row_start + 1 to the span's first column are
                        // subtracted if they pass the page test. Here finish == -1, not start,
                        // makes every visible column count.
                        for (int j = row_start; j < current.Column; j++)
                        {
                            if (sheetView.GetColumnVisible(j + 1))
                            {
                                if ((((j + 1) >= sheetView.PrintInfo._dc[sheetView.PrintInfo.at].p_b) || ((j + 1) <= spreadControl.LayoutCache._j[sheetIndex])) || (finish == -1))
                                {
                                    if (flag2)
                                    {
                                        object obj3 = bestFitColDictionary[j + 1];
                                        if (obj3 != null)
                                        {
                                            num17 -= ToPixels((float)obj3);
                                        }
                                        else
                                        {
                                            float num21 = ((float)sheetView.GetPreferredPrintColumnWidth(g, j + 1)) * zoomFactor;
                                            num17 -= ToPixels(num21);
                                            bestFitColDictionary[j + 1] = num21;
                                        }
                                    }
                                    else
                                    {
                                        num17 -= ToPixels(((float)sheetView.GetColumnWidth(j + 1) * (float)pixelPerChar) * zoomFactor);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Left-to-right subtracts visible columns from the span's first column up
                        // to row_start, then adds qualifying columns from row_start up to the
                        // span's first column.
                        for (int k = current.Column; k < row_start; k++)
                        {
                            if (sheetView.GetColumnVisible(k))
                            {
                                if (flag2)
                                {
                                    object obj4 = bestFitColDictionary[k];
                                    if (obj4 != null)
                                    {
                                        num17 -= ToPixels((float)obj4);
                                    }
                                    else
                                    {
                                        float num23 = ((float)sheetView.GetPreferredPrintColumnWidth(g, k)) * zoomFactor;
                                        num17 -= ToPixels(num23);
                                        bestFitColDictionary[k] = num23;
                                    }
                                }
                                else
                                {
                                    num17 -= ToPixels(((float)sheetView.GetColumnWidth(k) * (float)pixelPerChar) * zoomFactor);
                                }
                            }
                        }
                        for (int m = row_start; m < current.Column; m++)
                        {
                            if (sheetView.GetColumnVisible(m))
                            {
                                // The page test compares m directly with _dc[at].p_b and
                                // LayoutCache._j, with finish == -1 as the catch-all.
                                if ((m >= sheetView.PrintInfo._dc[sheetView.PrintInfo.at].p_b) || (m <= spreadControl.LayoutCache._j[sheetIndex]) || (finish == -1))
                                {
                                    if (flag2)
                                    {
                                        object obj5 = bestFitColDictionary[m];
                                        if (obj5 != null)
                                        {
                                            num17 += ToPixels((float)obj5);
                                        }
                                        else
                                        {
                                            float num24 = ((float)sheetView.GetPreferredPrintColumnWidth(g, m)) * zoomFactor;
                                            num17 += ToPixels(num24);
                                            bestFitColDictionary[m] = num24;
                                        }
                                    }
                                    else
                                    {
                                        num17 += ToPixels(((float)sheetView.GetColumnWidth(m) * (float)pixelPerChar) * zoomFactor);
                                    }
                                }
                            }
                        }
                    }
                    // Rows from the span's first row up to end are subtracted from num18. With
                    // BestFitRows, each row contributes its cached or measured preferred height
                    // plus a freshly measured preview height. The preview part is never cached.
                    // Otherwise GetRowHeightWithPreview is used.
                    for (int n = current.Row; n < end; n++)
                    {
                        if (sheetView.GetRowVisible(n))
                        {
                            if (sheetView.PrintInfo.BestFitRows)
                            {
                                object obj6 = bestFitRowDictionary[n];
                                int num27;
                                if (obj6 != null)
                                {
                                    num27 = ToPixels((float)obj6);
                                }
                                else
                                {
                                    float num26 = ((float)sheetView.GetPreferredPrintRowHeight(g, n)) * zoomFactor;
                                    num27 = ToPixels(num26);
                                    bestFitRowDictionary[n] = num26;
                                }
                                num27 += ToPixels(((float)sheetView.MeasurePreviewRowHeight(g, n)) * zoomFactor);
                                num18 -= num27;
                            }
                            else
                            {
                                num18 -= ToPixels(((float)sheetView.GetRowHeightWithPreview(n)) * zoomFactor);
                            }
                        }
                    }
                    // Rows from end up to the span's first row are added when at or past
                    // _dc[at].p_a or at or before LayoutCache._l, or for every visible row when
                    // start is -1.
                    for (int num28 = end; num28 < current.Row; num28++)
                    {
                        if (sheetView.GetRowVisible(num28))
                        {
                            if ((num28 >= sheetView.PrintInfo._dc[sheetView.PrintInfo.at].p_a) || (num28 <= spreadControl.LayoutCache._l[sheetIndex]) || (start == -1))
                            {
                                if (sheetView.PrintInfo.BestFitRows)
                                {
                                    object obj7 = bestFitRowDictionary[num28];
                                    int num30;
                                    if (obj7 != null)
                                    {
                                        num30 = ToPixels((float)obj7);
                                    }
                                    else
                                    {
                                        float num29 = ((float)sheetView.GetPreferredPrintRowHeight(g, num28)) * zoomFactor;
                                        bestFitRowDictionary[num28] = num29;
                                        num30 = ToPixels(num29);
                                    }
                                    num30 += ToPixels(((float)sheetView.MeasurePreviewRowHeight(g, num28)) * zoomFactor);
                                    num18 += num30;
                                }
                                else
                                {
                                    num18 += ToPixels(((float)sheetView.GetRowHeightWithPreview(num28)) * zoomFactor);
                                }
                            }
                        }
                    }
                    // Width is capped at sheetView.ColumnCount and uses the same cache-or-stored
                    // rule. Right-to-left also moves num17 left by every column after the first.
                    for (int num31 = current.Column; (num31 < (current.Column + current.ColumnCount)) && (num31 < sheetView.ColumnCount); num31++)
                    {
                        if (sheetView.GetColumnVisible(num31))
                        {
                            int num32;
                            if (flag2)
                            {
                                object obj8 = bestFitColDictionary[num31];
                                if (obj8 != null)
                                {
                                    num32 = ToPixels((float)obj8);
                                }
                                else
                                {
                                    float num33 = ((float)sheetView.GetPreferredPrintColumnWidth(g, num31)) * zoomFactor;
                                    bestFitColDictionary[num31] = num33;
                                    num32 = ToPixels(num33);
                                }
                            }
                            else
                            {
                                num32 = ToPixels(((float)sheetView.GetColumnWidth(num31) * (float)pixelPerChar) * zoomFactor);
                            }
                            if (!IsLeftToRight() && (num31 != current.Column))
                            {
                                num17 -= num32;
                            }
                            width += num32;
                        }
                    }
                    // When preview rows are visible, only the span's first row is measured and
                    // recorded, and spans one column wide are dropped. Example: a 3-row, 1-column
                    // span is skipped, while a 3-row, 2-column span is added with row count 1.
                    int rowCount = current.RowCount;
                    bool flag4 = true;
                    if (sheetView.PreviewRowInfo.Visible)
                    {
                        rowCount = 1;
                        if (current.ColumnCount < 2)
                        {
                            flag4 = false;
                        }
                    }
                    // Height is capped at sheetView.RowCount. Best-fit heights include the
                    // measured preview height, whereas the non-best-fit path uses GetRowHeight
                    // rather than the GetRowHeightWithPreview used for offsets.
                    for (int row = current.Row; row < (current.Row + rowCount) && (row < sheetView.RowCount); row++)
                    {
                        if (sheetView.GetRowVisible(row))
                        {
                            if (sheetView.PrintInfo.BestFitRows)
                            {
                                object bestFitRow = bestFitRowDictionary[row];
                                int prefHeight;
                                if (bestFitRow != null)
                                {
                                    prefHeight = ToPixels((float)bestFitRow);
                                }
                                else
                                {
                                    float p_height = ((float)sheetView.GetPreferredPrintRowHeight(g, row)) * zoomFactor;
                                    bestFitRowDictionary[row] = p_height;
                                    prefHeight = ToPixels(p_height);
                                }
                                prefHeight += ToPixels(((float)sheetView.MeasurePreviewRowHeight(g, row)) * zoomFactor);
                                height += prefHeight;
                            }
                            else
                            {
                                height += ToPixels(((float)sheetView.GetRowHeight(row)) * zoomFactor);
                            }
                        }
                    }
                    if (flag4)
                    {
                        // When flag3 holds, x, y, row0 and column0 receive num3, num4, num and
                        // num2 in that order; otherwise all four are -1.
                        int x, y, row0, column0;
                        if (flag3)
                        {
                            x = num3;
                            y = num4;
                            row0 = num;
                            column0 = num2;
                        }
                        else
                        {
                            int num38;
                            column0 = num38 = -1;
                            row0 = num38 = -1;
                            y = num38 = -1;
                            x = num38 = -1;
                        }
                        // The span is appended to the caller's list with the possibly reduced
                        // rowCount. The row and column are repeated after the pixel rectangle, and
                        // 0 sits in the position where CollectPrintSpanRectsByRange passes 1.
                        cellsNotInSelection.Add(
                            new CellSpan(current.Row, current.Column, rowCount, current.ColumnCount, num17, num18, width,
                            height, current.Row, current.Column, 0, x, y, row0, column0, -1, -1));
                    }
                }
            }
        }

        /// <summary>
        /// Collects the span rectangles of the cells on a printed page for each span in the range.
        /// </summary>
        private void CollectPrintSpanRectsByRange(Graphics g, SpanList2 cellsNotInSelection, ISheetSpanModel spanModel, SheetView sheetView, int end, int column_end, int row_start, int column_start, SegmentList visibleColumns, AxisBandList visibleRows, float zoomFactor, int start, int finish, CellRange range)
        {
            // Setup matches CollectPrintSpanRects in a different order: the pairs are normalized
            // and clamped by _n and _o first, and the caches are fetched afterwards.
            int sheetIndex = sheetView.RalraNo.Sheets.IndexOf(sheetView);
            int num = spreadControl.LayoutCache._m[sheetIndex];
            int num2 = spreadControl.LayoutCache._l[sheetIndex];
            int num3 = spreadControl.LayoutCache._k[sheetIndex];
            int num4 = spreadControl.LayoutCache._j[sheetIndex];
            if ((num > -1) && (num2 > -1))
            {
                num = Math.Min(spreadControl.LayoutCache._m[sheetIndex], spreadControl.LayoutCache._l[sheetIndex]);
                num2 = Math.Max(spreadControl.LayoutCache._m[sheetIndex], spreadControl.LayoutCache._l[sheetIndex]);
            }
            if ((num3 > -1) && (num4 > -1))
            {
                num3 = Math.Min(spreadControl.LayoutCache._k[sheetIndex], spreadControl.LayoutCache._j[sheetIndex]);
                num4 = Math.Max(spreadControl.LayoutCache._k[sheetIndex], spreadControl.LayoutCache._j[sheetIndex]);
            }
            int num7 = spreadControl.LayoutCache._n[sheetIndex];
            int num8 = spreadControl.LayoutCache._o[sheetIndex];
            if (num7 > 0)
            {
                if (num2 >= num7)
                {
                    num = Math.Max(num, num7);
                }
                else
                {
                    num = num2 = -1;
                }
            }
            if (num8 > 0)
            {
                if (num4 >= num8)
                {
                    num3 = Math.Max(num3, num8);
                }
                else
                {
                    num3 = num4 = -1;
                }
            }
            // pixelPerChar, flag2 and the caches behave as in CollectPrintSpanRects, and misses
            // here write into the same per-sheet dictionaries.
            bool displayFormulas = ((Worksheet)sheetView.Worksheet).View.DisplayFormulas;
            int pixelPerChar = displayFormulas ? 2 : 1;
            bool flag2 = sheetView.PrintInfo.aw || sheetView.PrintInfo.BestFitCols;
            HybridDictionary bestFitColDictionary = null;
            if (flag2)
            {
                bestFitColDictionary = sheetView.RalraNo.LayoutCache._b[sheetIndex];
            }
            HybridDictionary bestFitRowDictionary = null;
            if (sheetView.PrintInfo.BestFitRows)
            {
                bestFitRowDictionary = spreadControl.LayoutCache._a[sheetIndex];
            }
            // num13 and num14 start at 0 and change only when the PrintInfo.at conditions below
            // hold. No lookup by end or row_start is made, so the default reference is the first
            // visible column segment and row band.
            int num9 = range.Row;
            int row2 = range.Row2;
            int num11 = range.Column;
            int column2 = range.Column2;
            int num13 = 0;
            int num14 = 0;

            IEnumerator enumerator = spanModel.GetEnumerator(num9, num11, row2 - num9 + 1, column2 - num11 + 1);
            while (enumerator.MoveNext())
            {
                CellRange current = (CellRange)enumerator.Current;
                if (current.Intersects(num9, num11, row2 - num9 + 1, column2 - num11 + 1))
                {
                    // These index choices are re-evaluated for every span. Their inputs do not
                    // change inside the loop, so every span gets the same result.
                    if ((sheetView.PrintInfo.at > 0) && (num > -1) && (end > num))
                    {
                        num13 = Math.Min((num2 - num) + 1, visibleColumns.Count - 1);
                    }
                    if ((sheetView.PrintInfo.at > 0) && (num3 > -1) && (row_start > num3))
                    {
                        num14 = Math.Min((num4 - num3) + 1, visibleRows.Count - 1);
                    }
                    // A negative index returns from the whole method, so no later span is examined
                    // either.
                    if ((num13 < 0) || (num14 < 0))
                    {
                        return;
                    }
                    // Here num16 comes from the row band and index from the column segment. flag3
                    // tests index against num..num2 and num16 against num3..num4.
                    int num16 = visibleRows[num14].p_a;
                    int index = visibleColumns[num13].p_a;
                    bool flag3 = ((num <= index) && (index <= num2)) || ((num3 <= num16) && (num16 <= num4));
                    int num17 = visibleRows[num14].p_b;
                    int num18 = visibleColumns[num13].p_b;
                    int width = 0;
                    int height = 0;
                    if (!IsLeftToRight())
                    {
                        // Right-to-left offset mirrors CollectPrintSpanRects; the page test below
                        // differs.
                        for (int i = current.Column + 1; i <= row_start; i++)
                        {
                            if (sheetView.GetColumnVisible(i))
                            {
                                if (flag2)
                                {
                                    object obj2 = bestFitColDictionary[i];
                                    if (obj2 != null)
                                    {
                                        num17 += ToPixels((float)obj2);
                                    }
                                    else
                                    {
                                        float num20 = ((float)sheetView.GetPreferredPrintColumnWidth(g, i)) * zoomFactor;
                                        bestFitColDictionary[i] = num20;
                                        num17 += ToPixels(num20);
                                    }
                                }
                                else
                                {
                                    num17 += ToPixels(((float)sheetView.GetColumnWidth(i) * (float)pixelPerChar) * zoomFactor);
                                }
                            }
                        }
                        for (int j = row_start; j < current.Column; j++)
                        {
                            if (sheetView.GetColumnVisible(j + 1))
                            {
                                // The column threshold is _dc[at].p_b minus this sheet's
                                // LayoutCache._o. Example: p_b = 20 and _o = 3 let columns from 17
                                // count.
                                if (((j + 1) >= sheetView.PrintInfo._dc[sheetView.PrintInfo.at].p_b - spreadControl.LayoutCache._o[sheetIndex]) || ((j + 1) <= spreadControl.LayoutCache._j[sheetIndex]) || (finish == -1))
                                {
                                    // This test is equivalent to flag2.
                                    if (sheetView.PrintInfo.aw || sheetView.PrintInfo.BestFitCols)
                                    {
                                        object obj3 = bestFitColDictionary[j + 1];
                                        if (obj3 != null)
                                        {
                                            num17 -= ToPixels((float)obj3);
                                        }
                                        else
                                        {
                                            float num21 = ((float)sheetView.GetPreferredPrintColumnWidth(g, j + 1)) * zoomFactor;
                                            bestFitColDictionary[j + 1] = num21;
                                            num17 -= ToPixels(num21);
                                        }
                                    }
                                    else
                                    {
                                        num17 -= ToPixels(((float)sheetView.GetColumnWidth(j + 1) * (float)pixelPerChar) * zoomFactor);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Left-to-right subtracts visible columns from the span's start up to
                        // row_start, then adds those from row_start up to the span's start that
                        // pass the shifted page test.
                        for (int k = current.Column; k < row_start; k++)
                        {
                            if (sheetView.GetColumnVisible(k))
                            {
                                if (flag2)
                                {
                                    object obj4 = bestFitColDictionary[k];
                                    if (obj4 != null)
                                    {
                                        num17 -= ToPixels((float)obj4);
                                    }
                                    else
                                    {
                                        float num23 = ((float)sheetView.GetPreferredPrintColumnWidth(g, k)) * zoomFactor;
                                        bestFitColDictionary[k] = num23;
                                        num17 -= ToPixels(num23);
                                    }
                                }
                                else
                                {
                                    num17 -= ToPixels(((float)sheetView.GetColumnWidth(k) * (float)pixelPerChar) * zoomFactor);
                                }
                            }
                        }
                        for (int m = row_start; m < current.Column; m++)
                        {
                            if (sheetView.GetColumnVisible(m))
                            {
                                // Same threshold shift by _o as the right-to-left branch, with
                                // finish == -1 letting all visible columns count.
                                if ((m >= sheetView.PrintInfo._dc[sheetView.PrintInfo.at].p_b - spreadControl.LayoutCache._o[sheetIndex]) || (m <= spreadControl.LayoutCache._j[sheetIndex]) || (finish == -1))
                                {
                                    if (flag2)
                                    {
                                        object obj5 = bestFitColDictionary[m];
                                        if (obj5 != null)
                                        {
                                            num17 += ToPixels((float)obj5);
                                        }
                                        else
                                        {
                                            float num24 = ((float)sheetView.GetPreferredPrintColumnWidth(g, m)) * zoomFactor;
                                            bestFitColDictionary[m] = num24;
                                            num17 += ToPixels(num24);
                                        }
                                    }
                                    else
                                    {
                                        num17 += ToPixels(((float)sheetView.GetColumnWidth(m) * (float)pixelPerChar) * zoomFactor);
                                    }
                                }
                            }
                        }
                    }
                    // Row offsets above end are subtracted exactly as in CollectPrintSpanRects,
                    // including the preview height in both paths.
                    for (int n = current.Row; n < end; n++)
                    {
                        if (sheetView.GetRowVisible(n))
                        {
                            if (sheetView.PrintInfo.BestFitRows)
                            {
                                object obj6 = bestFitRowDictionary[n];
                                int num27;
                                if (obj6 != null)
                                {
                                    num27 = ToPixels((float)obj6);
                                }
                                else
                                {
                                    float num26 = ((float)sheetView.GetPreferredPrintRowHeight(g, n)) * zoomFactor;
                                    bestFitRowDictionary[n] = num26;
                                    num27 = ToPixels(num26);
                                }
                                num27 += ToPixels(((float)sheetView.MeasurePreviewRowHeight(g, n)) * zoomFactor);
                                num18 -= num27;
                            }
                            else
                            {
                                num18 -= ToPixels(((float)sheetView.GetRowHeightWithPreview(n)) * zoomFactor);
                            }
                        }
                    }
                    for (int num28 = end; num28 < current.Row; num28++)
                    {
                        if (sheetView.GetRowVisible(num28))
                        {
                            // The row threshold is _dc[at].p_a minus LayoutCache._n. Rows at or
                            // before LayoutCache._l, or all visible rows when start is -1, also
                            // count.
                            if ((num28 >= sheetView.PrintInfo._dc[sheetView.PrintInfo.at].p_a - spreadControl.LayoutCache._n[sheetIndex]) || (num28 <= spreadControl.LayoutCache._l[sheetIndex]) || (start == -1))
                            {
                                if (sheetView.PrintInfo.BestFitRows)
                                {
                                    object obj7 = bestFitRowDictionary[num28];
                                    int num30;
                                    if (obj7 != null)
                                    {
                                        num30 = ToPixels((float)obj7);
                                    }
                                    else
                                    {
                                        float num29 = ((float)sheetView.GetPreferredPrintRowHeight(g, num28)) * zoomFactor;
                                        bestFitRowDictionary[num28] = num29;
                                        num30 = ToPixels(num29);
                                    }
                                    num30 += ToPixels(((float)sheetView.MeasurePreviewRowHeight(g, num28)) * zoomFactor);
                                    num18 += num30;
                                }
                                else
                                {
                                    num18 += ToPixels(((float)sheetView.GetRowHeightWithPreview(num28)) * zoomFactor);
                                }
                            }
                        }
                    }
                    // Width runs over the span's full ColumnCount with no cap at
                    // sheetView.ColumnCount. Right-to-left still shifts num17 left for each column
                    // after the first.
                    for (int num31 = current.Column; num31 < (current.Column + current.ColumnCount); num31++)
                    {
                        if (sheetView.GetColumnVisible(num31))
                        {
                            int num32;
                            if (flag2)
                            {
                                object obj8 = bestFitColDictionary[num31];
                                if (obj8 != null)
                                {
                                    num32 = ToPixels((float)obj8);
                                }
                                else
                                {
                                    float num33 = ((float)sheetView.GetPreferredPrintColumnWidth(g, num31)) * zoomFactor;
                                    bestFitColDictionary[num31] = num33;
                                    num32 = ToPixels(num33);
                                }
                            }
                            else
                            {
                                num32 = ToPixels(((float)sheetView.GetColumnWidth(num31) * (float)pixelPerChar) * zoomFactor);
                            }
                            if (!IsLeftToRight() && (num31 != current.Column))
                            {
                                num17 -= num32;
                            }
                            width += num32;
                        }
                    }
                    // Visible preview rows reduce the measured rows to one and drop single-column
                    // spans, as in CollectPrintSpanRects.
                    int rowCount = current.RowCount;
                    bool flag4 = true;
                    if (sheetView.PreviewRowInfo.Visible)
                    {
                        rowCount = 1;
                        if (current.ColumnCount < 2)
                        {
                            flag4 = false;
                        }
                    }
                    // Height has no cap at sheetView.RowCount. The best-fit path adds only the
                    // cached or measured preferred height, without MeasurePreviewRowHeight;
                    // otherwise GetRowHeight is used.
                    for (int row = current.Row; row < (current.Row + rowCount); row++)
                    {
                        if (sheetView.GetRowVisible(row))
                        {
                            if (sheetView.PrintInfo.BestFitRows)
                            {
                                object bestFitRow = bestFitRowDictionary[row];
                                int prefHeight;
                                if (bestFitRow != null)
                                {
                                    prefHeight = ToPixels((float)bestFitRow);
                                }
                                else
                                {
                                    float p_height = ((float)sheetView.GetPreferredPrintRowHeight(g, row)) * zoomFactor;
                                    bestFitRowDictionary[row] = p_height;
                                    prefHeight = ToPixels(p_height);
                                }
                                height += prefHeight;
                            }
                            else
                            {
                                height += ToPixels(((float)sheetView.GetRowHeight(row)) * zoomFactor);
                            }
                        }
                    }
                    // flag3 selects between the num3, num4, num, num2 bounds and four -1 values,
                    // in the same positions as CollectPrintSpanRects.
                    if (flag4)
                    {
                        int x, y, row0, column0;
                        if (flag3)
                        {
                            x = num3;
                            y = num4;
                            row0 = num;
                            column0 = num2;
                        }
                        else
                        {
                            int num38;
                            column0 = num38 = -1;
                            row0 = num38 = -1;
                            y = num38 = -1;
                            x = num38 = -1;
                        }
                        // Appended to the caller's list with 1 in the position where
                        // CollectPrintSpanRects passes 0.
                        cellsNotInSelection.Add(new CellSpan(current.Row, current.Column, rowCount, current.ColumnCount, num17, num18, width, height, current.Row, current.Column, 1, x, y, row0, column0, -1, -1));
                    }
                }
            }
        }
    }
}
