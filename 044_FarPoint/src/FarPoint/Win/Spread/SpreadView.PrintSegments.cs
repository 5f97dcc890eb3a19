/*
 * Shows threaded cell comments for the hovered or anchored cell, and lays out printed pages as row
 * segments, column bands and span rectangles. BuildRowPrintSegments and BuildColumnPrintSegments
 * read page geometry from PrintInfo and per-sheet arrays in LayoutCache, indexed by the sheet's
 * position in RalraNo.Sheets. When the page starts past a fixed row or column range held in those
 * arrays, they first lay out that range and then the page's own range until the printable extent
 * is filled. BuildCellPrintBlocks takes those two lists and turns merged, same-value,
 * sheet-defined, grouped and overflowing cells into pixel rectangles. PrintInfo.at selects the
 * current entry of PrintInfo._dc throughout.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
	{
        /// <summary>
        /// Passes straight through to the worksheetReference field; the setter does no validation
        /// and raises nothing.
        /// </summary>
        internal GrapeCity.Spreadsheet.WorksheetReference SelectedCellReference
        {
            get { return worksheetReference; }
            set { worksheetReference = value; }
        }

		/// <summary>
		/// True while layout is suspended or while a column or row selection drag is in progress.
		/// </summary>
		internal bool NeedsRepaint2
		{
			get { return IsLayoutSuspended || isColumnSelecting || isRowSelecting2; }
		}

		/// <summary>
		/// Handles two cases. If the comment popup is already visible, it rechecks the popup's
		/// anchor cell and may hide it or swap it for the editor. Otherwise it may open the editor
		/// for the hover cell. The parameter a only matters in the first case.
		/// </summary>
		internal void ShowCommentForActiveCell(bool a = false)
		{
            SheetView activeSheet = Owner.ActiveSheet;
            global::SpreadWorksheetAdapter worksheet = activeSheet.Worksheet;

            // The visible-popup branch always returns, so the hover lookup below never runs while
            // a popup is showing.
            if (commentPopup != null && commentPopup.Visible)
            {
                int toolTipRowIndex = commentPopup.AnchorRow;
                int toolTipColumnIndex = commentPopup.AnchorColumn;
                GrapeCity.Spreadsheet.ICommentThreaded toolTipText = ((GrapeCity.Spreadsheet.Worksheet)worksheet).Cells[toolTipRowIndex, toolTipColumnIndex].CommentThreaded;

                // A cell that also carries a plain Comment is not shown as a threaded comment. The
                // popup is hidden when the anchor cell has no threaded comment or when it has a
                // Comment as well.
                if (toolTipText == null || ((GrapeCity.Spreadsheet.Worksheet)worksheet).Cells[toolTipRowIndex, toolTipColumnIndex].Comment != null)
                {
                    commentPopup.Hide();
                    return;
                }
                // When a is true and the mouse is still over the popup's own anchor cell, the
                // read-only popup is closed and the editor opens on the same comment; the final
                // true argument differs from the hover call below.
                if (a && toolTipRowIndex == HoverCellRow && toolTipColumnIndex == this.HoverCellColumn)
                {
                    commentPopup.Hide();
                    ShowCommentEditor(GetActiveRowPane(), GetActiveColumnPane(), toolTipRowIndex, toolTipColumnIndex, toolTipText, false, false, false, true);
                }
                return;
            }

            // Past this point the method only continues while the active sheet's calculation is
            // suspended.
            if (!activeSheet.IsCalculationSuspended)
                return;

            // Both indices must be -1 to mean "no hover cell"; one index of -1 on its own does not
            // stop the lookup.
            if (HoverCellRow == -1 && this.HoverCellColumn == -1)
                return;

            // Data models that support grouping never get hover comments.
            if (spreadControl.ActiveSheet.DataModel is FarPoint.Win.Spread.Model.IGroupSupport)
                return;

            // Stays null unless the branch below finds a showable threaded comment, and a null
            // value makes the method do nothing.
            GrapeCity.Spreadsheet.ICommentThreaded toolTipBase = null;

            // Only the top-level view (no parentView) with the EnhancedShapeEngine feature looks
            // the comment up. The as-cast leaves null for a threaded comment that is not a
            // CommentBase.
            if (this.parentView == null && spreadControl.Features.EnhancedShapeEngine)
            {
                toolTipBase = (((GrapeCity.Spreadsheet.Worksheet)worksheet).Cells[HoverCellRow, this.HoverCellColumn].CommentThreaded as GrapeCity.Spreadsheet.CommentBase);
                // Same precedence rule as above: a cell with a plain Comment is skipped.
                if (toolTipBase != null && ((GrapeCity.Spreadsheet.Worksheet)worksheet).Cells[HoverCellRow, this.HoverCellColumn].Comment != null)
                {
                    toolTipBase = null;
                }
            }

            if (toolTipBase != null)
            {
                ShowCommentEditor(GetActiveRowPane(), GetActiveColumnPane(), HoverCellRow, this.HoverCellColumn, toolTipBase, false, false, false, false);
            }
        }

        // Methods for Printing
        internal global::SegmentList BuildRowPrintSegments(global::CellPaintingContext a, SheetView b, int c)
        {
            // Builds the vertical layout of one printed page as SheetSegment entries (row index,
            // top y, height, and preview height when one applies). With c == -1 the whole-sheet
            // values (al, an, row 0 onward) replace the page rectangle ae and the page's
            // CellLayout. Embedded chart sheets yield an empty list.
            if (((GrapeCity.Spreadsheet.ISheet)b.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.EmbeddedChart)
            {
                return new global::SegmentList();
            }

            Graphics vs = a.Graphics;

            // Passed to CalcPreferredRowHeight; it is the inverse of BestFitWithSpan.
            bool flag = !b.PrintInfo.BestFitWithSpan;
            bool hasPrintable = spreadControl.IsPdfExport;
            GrapeCity.Spreadsheet.Worksheet excelSheet = b.Worksheet;
            global::SegmentList rowArray = new global::SegmentList();
            int num2;
            int num3;
            int printableMaxHeight;
            // Sheet index used to pick this sheet's entries out of every LayoutCache array below.
            int num5 = b.RalraNo.Sheets.IndexOf(b);
            // Chooses the page top (num3) and printable height. PDF export always uses the default
            // rectangle. Otherwise at == 0 with a different first-page header/footer uses
            // _cf/_bf/_dx, and at = 1, 3, 5… with odd/even headers uses _cg/_bg/_dy. Every other
            // page falls back to al/ae/bh.
            if (hasPrintable)
            {
                // The float sum is rounded before the int cast, so 12.5 becomes 12 under banker's
                // rounding rather than 13.
                num3 = (int)Math.Round((double)((c == -1 ? b.PrintInfo.al : b.PrintInfo.ae.Y) + b.PrintInfo.bh));
                printableMaxHeight = (int)Math.Round((double)(c == -1 ? b.PrintInfo.an : b.PrintInfo.ae.Height));
            }
            else if (excelSheet.PageSetup.DifferentFirstPageHeaderFooter && (b.PrintInfo.at == 0))
            {
                num3 = (int)Math.Round((double)((c == -1 ? b.PrintInfo._cf : b.PrintInfo._bf.Y) + b.PrintInfo._dx));
                printableMaxHeight = (int)Math.Round((double)(c == -1 ? b.PrintInfo.an : b.PrintInfo._bf.Height));
            }
            else if (excelSheet.PageSetup.OddAndEvenPagesHeaderFooter && (b.PrintInfo.at % 2 == 1))
            {
                num3 = (int)Math.Round((double)((c == -1 ? b.PrintInfo._cg : b.PrintInfo._bg.Y) + b.PrintInfo._dy));
                printableMaxHeight = (int)Math.Round((double)(c == -1 ? b.PrintInfo.an : b.PrintInfo._bg.Height));
            }
            else
            {
                num3 = (int)Math.Round((double)((c == -1 ? b.PrintInfo.al : b.PrintInfo.ae.Y) + b.PrintInfo.bh));
                printableMaxHeight = (int)Math.Round((double)(c == -1 ? b.PrintInfo.an : b.PrintInfo.ae.Height));
            }
            // Best-fit row heights cached per sheet; a cached entry is used as stored, without
            // multiplying by num8 again.
            HybridDictionary dictionary = null;
            if (spreadControl.LayoutCache._a != null)
            {
                dictionary = spreadControl.LayoutCache._a[num5];
            }
            int right;
            int num7;
            // Print scaling ratio; every row height and preview height measured below is
            // multiplied by it before conversion to pixels.
            float num8 = b.PrintInfo.p_i;
            // CellLayout of the current page; its RowIndex and RowCount bound the main loop when c
            // is not -1.
            global::CellLayout pageInterval = b.PrintInfo._dc[b.PrintInfo.at];
            int num11;
            int sheetSpanWidth = 0;
            bool flag4 = false;
            int num12 = 0;
            int num13;
            // _m and _l bound a fixed row range laid out before the page's own rows, and _n acts
            // as a lower limit on that range.
            int columnViewportLeftColumn = spreadControl.LayoutCache._m[num5];
            int columnViewPortRightColumn = spreadControl.LayoutCache._l[num5];
            int columnViewPortBottomRow = spreadControl.LayoutCache._n[num5];
            // The loop condition num2 <= num13 treats num13 as an inclusive last index. With c ==
            // -1, _n = 50 and RowCount = 30, rows 0 through 29 are eligible; otherwise the page
            // layout's RowCount value is that bound.
            if (c == -1)
            {
                num11 = 0;
                num13 = Math.Min(columnViewPortBottomRow, b.RowCount) - 1;
            }
            else
            {
                num11 = pageInterval.RowIndex;
                num13 = pageInterval.RowCount;
            }
            // With _n > 0 the fixed range is clipped to start no earlier than _n. For example, _m
            // = 2, _l = 5, _n = 3 gives rows 3–5, while _l = 2, _n = 3 disables the range by
            // setting both ends to -1.
            if (columnViewPortBottomRow > 0)
            {
                if (columnViewPortRightColumn >= columnViewPortBottomRow)
                {
                    columnViewportLeftColumn = Math.Max(columnViewportLeftColumn, columnViewPortBottomRow);
                }
                else
                {
                    columnViewportLeftColumn = (columnViewPortRightColumn = -1);
                }
            }
            // For PDF output, preview heights are measured on DrawingHelper.MeasureGraphics
            // instead of the page graphics.
            Graphics graphics = vs;
            if (b.PrintInfo.PrintToPdf)
            {
                graphics = global::DrawingHelper.MeasureGraphics;
            }
            // The fixed range is emitted only when the page's first row lies after its start.
            // Otherwise those rows fall inside the page's own range and would be laid out anyway.
            if ((columnViewportLeftColumn != -1) && (num11 > columnViewportLeftColumn))
            {
                // The end of the fixed range is clipped to the sheet's last row.
                int num25 = Math.Min(columnViewPortRightColumn, b.RowCount - 1);
                num2 = columnViewportLeftColumn;
                right = num3;
                // Stops at the range end or once the next row's top reaches the printable bottom.
                // The last row added may still extend past that bottom.
                while ((num2 <= num25) && (right < (num3 + printableMaxHeight)))
                {
                    // Best-fit mode prefers the cached height. Otherwise it measures the preferred
                    // height, scaled by num8, with hidden rows counting as 0.
                    if (b.PrintInfo.BestFitRows)
                    {
                        object hashedRowHeight = dictionary[num2];
                        int val;
                        if (hashedRowHeight != null)
                        {
                            val = ToPixels((float)hashedRowHeight);
                        }
                        else
                        {
                            float num28 = b.GetRowVisible(num2) ? (b.CalcPreferredRowHeight(a, num2, flag) * num8) : 0f;
                            val = ToPixels(num28);
                        }
                        // A single row is never taller than the printable height, so one oversized
                        // row still fits on a page.
                        if (val > printableMaxHeight)
                        {
                            val = printableMaxHeight;
                        }
                        num7 = val;
                    }
                    else
                    {
                        int num29 = ToPixels(b.GetRowVisible(num2) ? (b.GetRowHeight(num2) * num8) : 0f);
                        if (num29 > printableMaxHeight)
                        {
                            num29 = printableMaxHeight;
                        }
                        num7 = num29;
                    }
                    // Preview rows are added only for rows with nonzero height that are not
                    // grouped. The segment carries both heights, and the origin advances by the
                    // preview height here and by the row height after the branch.
                    if (b.PreviewRowInfo.Visible && (num7 != 0) && !IsRowGrouped(b, num2))
                    {
                        if (b.PrintInfo.BestFitRows)
                        {
                            num12 = (int)(b.MeasurePreviewRowHeight(graphics, num2) * num8);
                        }
                        else
                        {
                            num12 = (int)(b.PreviewRowInfo.Height * num8);
                        }
                        // The name aside, this sums the heights (row plus preview) of the fixed
                        // range so the main loop can start directly below it.
                        sheetSpanWidth += num7 + num12;
                        rowArray.Add(new global::SheetSegment(num2, right, num7, num12));
                        right += num12;
                    }
                    else
                    {
                        sheetSpanWidth += num7;
                        rowArray.Add(new global::SheetSegment(num2, right, num7));
                    }
                    num2++;
                    right += num7;
                }
                // The page range resumes after the fixed range so no row is laid out twice. For
                // example, _m = 0, _l = 2 with a page starting at row 1 gives num11 = max(1, 3) =
                // 3.
                num11 = Math.Max(num11, num25 + 1);
            }
            num2 = num11;
            // The main loop's first row starts below the fixed range; sheetSpanWidth is 0 when no
            // fixed range was emitted.
            right = num3 + sheetSpanWidth;
            // Same per-row sizing as the fixed-range loop, bounded by the page range and the
            // printable bottom.
            while ((num2 <= num13) && (right < (num3 + printableMaxHeight)))
            {
                if (b.PrintInfo.BestFitRows)
                {
                    object hashedRowHeight = dictionary[num2];
                    int val;
                    if (hashedRowHeight != null)
                    {
                        val = ToPixels((float)hashedRowHeight);
                    }
                    else
                    {
                        float num30 = b.GetRowVisible(num2) ? (b.CalcPreferredRowHeight(a, num2, flag) * num8) : 0f;
                        val = ToPixels(num30);
                    }
                    if (val > printableMaxHeight)
                    {
                        val = printableMaxHeight;
                    }
                    num7 = val;
                }
                else
                {
                    int num31 = ToPixels(b.GetRowVisible(num2) ? (b.GetRowHeight(num2) * num8) : 0f);
                    if (num31 > printableMaxHeight)
                    {
                        num31 = printableMaxHeight;
                    }
                    num7 = num31;
                }
                // Reset for each row so the preview offset applies only to the row that actually
                // got a preview segment.
                flag4 = false;
                if (b.PreviewRowInfo.Visible && (num7 != 0) && !IsRowGrouped(b, num2))
                {
                    if (b.PrintInfo.BestFitRows)
                    {
                        num12 = (int)(b.MeasurePreviewRowHeight(graphics, num2) * num8);
                    }
                    else
                    {
                        num12 = (int)(b.PreviewRowInfo.Height * num8);
                    }
                    rowArray.Add(new global::SheetSegment(num2, right, num7, num12));
                    flag4 = true;
                }
                else
                {
                    rowArray.Add(new global::SheetSegment(num2, right, num7));
                }
                if (flag4)
                {
                    right += num12;
                }
                num2++;
                right += num7;
            }
            return rowArray;
        }

        /// <summary>
        /// Builds the span rectangles for one page from the row segments e and column bands f. The
        /// rectangles cover grouped rows, sheet-defined spans, computed merge or same-value spans,
        /// and text overflow, as positioned CellSpan entries. c and d are -1 when no page-specific
        /// fixed range applies, matching the row and column builders. Returns an empty list for
        /// embedded chart sheets or when either list is empty.
        /// </summary>
        private global::SpanList2 BuildCellPrintBlocks(global::CellPaintingContext a, SheetView b, int c, int d, global::SegmentList e, global::AxisBandList f, global::TextRotationCache g, GeneralCellType h)
        {
            if (((GrapeCity.Spreadsheet.ISheet)b.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.EmbeddedChart)
			{
				return new global::SpanList2();
			}
            // When any row or column view index is set, the sheet's own span model is not used:
            // the CollectPrintSpanRects calls and the sibling check below are skipped.
            bool hasViewIndexSet = b.Models.IsAnyColumnViewIndexSet() || b.Models.IsAnyRowViewIndexSet();
            ISheetSpanModel sheetSpanModel = b.SpanModel;
            // A fresh span model that MergeIdenticalCells and SpanSameValueCells fill for this
            // page only. It is kept apart from the sheet's SpanModel, which is only read.
            ISheetSpanModel spanModel = new DefaultSheetSpanModel();
            // Filled with overflow ranges by the PaintVisibleCells pass and enumerated near the
            // end of this method.
            global::CellOverflowMap sheetSpanSiblingManager = new global::CellOverflowMap();
            global::SpanList2 rectangles = new global::SpanList2();

            float printScalingRatio = b.PrintInfo.p_i;
            if ((e.Count > 0) && (f.Count > 0))
            {
                Graphics graphics = a.Graphics;
                bool displayFormulas = ((Worksheet)b.Worksheet).View.DisplayFormulas;
                // When formulas are displayed, column widths are doubled in the grouped-row width
                // sums.
                int scale = displayFormulas ? 2 : 1;
                int num5 = b.RalraNo.Sheets.IndexOf(b);
                // _m/_l give the fixed row range and _k/_j the fixed column range. When both ends
                // are set they are reordered, so _m = 5, _l = 2 becomes rows 2–5.
                int topRow = spreadControl.LayoutCache._m[num5];
                int bottomRow = spreadControl.LayoutCache._l[num5];
                int leftColumn = spreadControl.LayoutCache._k[num5];
                int rightColumn = spreadControl.LayoutCache._j[num5];
                if ((topRow > -1) && (bottomRow > -1))
                {
                    topRow = Math.Min(spreadControl.LayoutCache._m[num5], spreadControl.LayoutCache._l[num5]);
                    bottomRow = Math.Max(spreadControl.LayoutCache._m[num5], spreadControl.LayoutCache._l[num5]);
                }
                if ((leftColumn > -1) && (rightColumn > -1))
                {
                    leftColumn = Math.Min(spreadControl.LayoutCache._k[num5], spreadControl.LayoutCache._j[num5]);
                    rightColumn = Math.Max(spreadControl.LayoutCache._k[num5], spreadControl.LayoutCache._j[num5]);
                }
                // Same clipping rule as in BuildRowPrintSegments, with _n limiting rows and _o
                // limiting columns; a range that ends before its limit is disabled with -1.
                int columnViewportBottomRow = spreadControl.LayoutCache._n[num5];
                int columnViewportRightColumn = spreadControl.LayoutCache._o[num5];
                if (columnViewportBottomRow > 0)
                {
                    if (bottomRow >= columnViewportBottomRow)
                    {
                        topRow = Math.Max(topRow, columnViewportBottomRow);
                    }
                    else
                    {
                        topRow = bottomRow = -1;
                    }
                }
                if (columnViewportRightColumn > 0)
                {
                    if (rightColumn >= columnViewportRightColumn)
                    {
                        leftColumn = Math.Max(leftColumn, columnViewportRightColumn);
                    }
                    else
                    {
                        leftColumn = rightColumn = -1;
                    }
                }
                HybridDictionary hashedPrintableRowHeights = null;
                if (spreadControl.LayoutCache._a != null)
                {
                    hashedPrintableRowHeights = spreadControl.LayoutCache._a[num5];
                }
                // Number of fixed rows repeated on this page. It is nonzero only after the first
                // page (at > 0), with a valid range and c > -1; rows 0–1 give num9 = 2.
                int num9 = 0;
                if ((b.PrintInfo.at > 0) && (topRow > -1) && (c > -1))
                {
                    num9 = (bottomRow - topRow) + 1;
                }
                int num10 = 0;
                if ((b.PrintInfo.at > 0) && (leftColumn > -1) && (d > -1))
                {
                    num10 = (rightColumn - leftColumn) + 1;
                }
                // First and last row and column indices the page actually shows, taken from the
                // ends of e and f.
                int printArea_Row0 = e[0].Index;
                int printArea_Column0 = f[0].Index;
                int printArea_Row1 = e[e.Count - 1].Index;
                int printArea_Column1 = f[f.Count - 1].Index;
                int num15 = printArea_Row0;
                int num16 = printArea_Column0;
                int num17 = printArea_Row1;
                int num18 = printArea_Column1;
                // With enhanced border collapse, the range used for spans and overflow is widened
                // by the nearest visible row or column just outside the page on each side, when
                // one exists.
                bool num19 = spreadControl.UsesEnhancedBorderCollapse();
                if (num19)
                {
                    int num20;
                    if (printArea_Row0 > 0)
                    {
                        num20 = FindVisibleRowBackward(printArea_Row0 - 1, false);
                        if (num20 >= 0)
                        {
                            num15 = num20;
                        }
                    }
                    if (printArea_Column0 > 0)
                    {
                        num20 = FindVisibleColumnBackward(printArea_Column0 - 1, false, false);
                        if (num20 >= 0)
                        {
                            num16 = num20;
                        }
                    }
                    if (printArea_Row1 < (b.RowCount - 1))
                    {
                        num20 = FindVisibleRowForward(printArea_Row1 + 1, false);
                        if (num20 >= 0)
                        {
                            num17 = num20;
                        }
                    }
                    if (printArea_Column1 < (b.ColumnCount - 1))
                    {
                        num20 = GetVisibleColumnIndex(printArea_Column1 + 1, false, false);
                        if (num20 >= 0)
                        {
                            num18 = num20;
                        }
                    }
                }
                // Default merge area over the possibly widened range; later calls replace it for
                // each sub-block.
                CellRange mergeArea = new CellRange(num15, num16, (num17 - num15) + 1, (num18 - num16) + 1);
                // Positions in e and f of the first page row and column after the fixed ranges,
                // clamped to the last entry.
                int num21 = Math.Min(num9, e.Count - 1);
                int num22 = Math.Min(num10, f.Count - 1);
                // Nothing in this block runs for hidden sheets, so they get no computed spans,
                // overflow or group rectangles.
                if (IsSheetVisible(b))
                {
                    // Computed merges, same-value spans and overflow all depend on displayed
                    // values, so they are skipped while formulas are shown.
                    if (!displayFormulas)
                    {
                        MergeIdenticalCells(b, spanModel, num15, num16, num17, num18);
                        SpanSameValueCells(b, spanModel, num15, num16, num17, num18);
                        if (AllowCellOverflow)
                        {
                            // PaintVisibleCells runs with print mode switched off to collect
                            // overflow ranges, and the previous flag is put back afterwards.
                            bool isPrintMode = a.IsPrintMode;
                            a.IsPrintMode = false;
                            PaintVisibleCells(a, b, sheetSpanSiblingManager, num15, num16, num17, num18, spanModel, c + 1, d + 1, ref this.CellBlockGrid, ref RowBands, ref ColumnBands, GetMaximumCellOverflowWidth(), spreadControl.Font, g, true, DefaultCellType, null);
                            a.IsPrintMode = isPrintMode;
                        }
                    }
                    // Each group row becomes one rectangle across every column of the sheet,
                    // whatever the page's columns are.
                    for (int i = 0; i < e.Count; i++)
                    {
                        IGroupSupport group = b.Models.Data as IGroupSupport;
                        if (group != null)
                        {
                            int row = e[i].Index;
                            if (group.IsGroup(row))
                            {
                                int val = 0;
                                int y = e[i].Origin;
                                int pageColumnCount = 0;
                                int num27 = 0;
                                int num28 = 0;
                                // val ends up negative: minus the width of every column before the
                                // page's first column. With three 10-pixel columns before it, val
                                // = -30, so the group bar starts 30 pixels left of the first band.
                                for (int j = num28; j < printArea_Column0; j++)
                                {
                                    val -= ToPixels(((b.PrintInfo.BestFitCols || b.PrintInfo.aw) ? b.GetPreferredPrintColumnWidth(graphics, j) : (b.GetColumnWidth(j) * scale)) * printScalingRatio);
                                }
                                // Total width of all columns, used as the bar width; hidden
                                // columns are not excluded here.
                                for (int k = num28; k < b.ColumnCount; k++)
                                {
                                    pageColumnCount += ToPixels(((b.PrintInfo.BestFitCols || b.PrintInfo.aw) ? b.GetPreferredPrintColumnWidth(graphics, k) : (b.GetColumnWidth(k) * scale)) * printScalingRatio);
                                }
                                int num30 = e[i].Index;
                                // A cached best-fit height is truncated with an int cast instead
                                // of ToPixels, as is the computed height.
                                object hashedRowHeight = b.PrintInfo.BestFitRows ? hashedPrintableRowHeights[num30] : null;
                                if (hashedRowHeight != null)
                                {
                                    num27 = (int)(float)hashedRowHeight;
                                }
                                else
                                {
                                    float num31 = b.GetRowVisible(num30) ? (b.PrintInfo.BestFitRows ? (b.GetPreferredPrintRowHeight(graphics, num30) * printScalingRatio) : (b.GetRowHeight(num30) * printScalingRatio)) : 0f;
                                    num27 = (int)num31;
                                }
                                // Right-to-left mirrors the bar inside the first band: start +
                                // size - val - width.
                                if (IsLeftToRight())
                                {
                                    rectangles.Add(new global::CellSpan(e[i].Index, 0, 1, b.ColumnCount, f[0].Start + val, y, pageColumnCount, num27));
                                }
                                else
                                {
                                    rectangles.Add(new global::CellSpan(e[i].Index, 0, 1, b.ColumnCount, f[0].Start + f[0].Size - val - pageColumnCount, y, pageColumnCount, num27));
                                }
                            }
                        }
                    }
                }
                // Sheet-defined spans. On later pages with both fixed rows and fixed columns,
                // three calls cover the corner, fixed rows × page columns and page rows × fixed
                // columns. With only one kind fixed, a single call covers it, extended by one row
                // or column (bottomRow + 1, rightColumn + 1).
                if (!hasViewIndexSet)
                {
                    if (b.PrintInfo.at > 0)
                    {
                        if ((num9 > 0) && (num10 > 0))
                        {
                            mergeArea = new CellRange(num15, num16, (bottomRow - num15) + 1, (rightColumn - num16) + 1);
                            CollectPrintSpanRects(graphics, rectangles, sheetSpanModel, b, printArea_Row0, bottomRow, printArea_Column0, rightColumn, e, f, printScalingRatio, c, d, mergeArea);
                            mergeArea = new CellRange(num15, f[num22].Index, (bottomRow - num15) + 1, (num18 - f[num22].Index) + 1);
                            CollectPrintSpanRects(graphics, rectangles, sheetSpanModel, b, printArea_Row0, bottomRow, f[num22].Index, printArea_Column1, e, f, printScalingRatio, c, d, mergeArea);
                            mergeArea = new CellRange(e[num21].Index, num16, (num17 - e[num21].Index) + 1, (rightColumn - num16) + 1);
                            CollectPrintSpanRects(graphics, rectangles, sheetSpanModel, b, e[num21].Index, printArea_Row1, printArea_Column0, rightColumn, e, f, printScalingRatio, c, d, mergeArea);
                        }
                        else if (num9 > 0)
                        {
                            mergeArea = new CellRange(num15, num16, (bottomRow - num15) + 1 + 1, (num18 - num16) + 1);
                            CollectPrintSpanRects(graphics, rectangles, sheetSpanModel, b, printArea_Row0, bottomRow + 1, printArea_Column0, printArea_Column1, e, f, printScalingRatio, c, d, mergeArea);
                        }
                        else if (num10 > 0)
                        {
                            mergeArea = new CellRange(num15, num16, (num17 - num15) + 1, (rightColumn - num16) + 1 + 1);
                            CollectPrintSpanRects(graphics, rectangles, sheetSpanModel, b, printArea_Row0, printArea_Row1, printArea_Column0, rightColumn + 1, e, f, printScalingRatio, c, d, mergeArea);
                        }
                    }
                    // The body block starts at the first page row after the fixed rows. For
                    // example, num9 = 2 with e rows [0, 1, 10, 11] gives row 10. Without fixed
                    // rows it starts at the page's first row, while the merge area keeps the
                    // widened start num15.
                    int num32;
                    int num33;
                    if (num9 > 0)
                    {
                        num32 = num33 = e[Math.Min(e.Count - 1, num9)].Index;
                    }
                    else
                    {
                        num32 = printArea_Row0;
                        num33 = num15;
                    }
                    int num34;
                    int num35;
                    if (num10 > 0)
                    {
                        num35 = num34 = f[Math.Min(f.Count - 1, num10)].Index;
                    }
                    else
                    {
                        num35 = printArea_Column0;
                        num34 = num16;
                    }
                    mergeArea = new CellRange(num33, num34, (num17 - num33) + 1, (num18 - num34) + 1);
                    CollectPrintSpanRects(graphics, rectangles, sheetSpanModel, b, num32, printArea_Row1, num35, printArea_Column1, e, f, printScalingRatio, c, d, mergeArea);
                }
                // Same block decomposition as above, but for the computed span model. It runs
                // whether or not a view index is set.
                if (b.PrintInfo.at > 0)
                {
                    if ((num9 > 0) && (num10 > 0))
                    {
                        mergeArea = new CellRange(num15, num16, (bottomRow - num15) + 1, (rightColumn - num16) + 1);
                        CollectPrintSpanRectsByRange(graphics, rectangles, spanModel, b, printArea_Row0, bottomRow, printArea_Column0, rightColumn, e, f, printScalingRatio, c, d, mergeArea);
                        mergeArea = new CellRange(num15, f[num22].Index, (bottomRow - num15) + 1, (num18 - f[num22].Index) + 1);
                        CollectPrintSpanRectsByRange(graphics, rectangles, spanModel, b, printArea_Row0, bottomRow, f[num22].Index, printArea_Column1, e, f, printScalingRatio, c, d, mergeArea);
                        mergeArea = new CellRange(e[num21].Index, num16, (num17 - e[num21].Index) + 1, (rightColumn - num16) + 1);
                        CollectPrintSpanRectsByRange(graphics, rectangles, spanModel, b, e[num21].Index, printArea_Row1, printArea_Column0, rightColumn, e, f, printScalingRatio, c, d, mergeArea);
                    }
                    else if (num9 > 0)
                    {
                        mergeArea = new CellRange(num15, num16, (bottomRow - num15) + 1 + 1, (num18 - num16) + 1);
                        CollectPrintSpanRectsByRange(graphics, rectangles, spanModel, b, printArea_Row0, bottomRow + 1, printArea_Column0, printArea_Column1, e, f, printScalingRatio, c, d, mergeArea);
                    }
                    else if (num10 > 0)
                    {
                        mergeArea = new CellRange(num15, num16, (num17 - num15) + 1, (rightColumn - num16) + 1 + 1);
                        CollectPrintSpanRectsByRange(graphics, rectangles, spanModel, b, printArea_Row0, printArea_Row1, printArea_Column0, rightColumn + 1, e, f, printScalingRatio, c, d, mergeArea);
                    }
                }
                int num36;
                int num37;
                int num38;
                int num39;
                if (num9 > 0)
                {
                    num36 = num37 = e[Math.Min(e.Count - 1, num9)].Index;
                }
                else
                {
                    num36 = printArea_Row0;
                    num37 = num15;
                }
                if (num10 > 0)
                {
                    num39 = num38 = f[Math.Min(f.Count - 1, num10)].Index;
                }
                else
                {
                    num39 = printArea_Column0;
                    num38 = num16;
                }
                mergeArea = new CellRange(num37, num38, (num17 - num37) + 1, (num18 - num38) + 1);
                CollectPrintSpanRectsByRange(graphics, rectangles, spanModel, b, num36, printArea_Row1, num39, printArea_Column1, e, f, printScalingRatio, c, d, mergeArea);
                // Overflow rectangles are produced only when columns are not best-fit sized
                // (neither BestFitCols nor aw).
                if (!b.PrintInfo.BestFitCols && !b.PrintInfo.aw)
                {
                    // Enumerates the overflow ranges recorded by PaintVisibleCells that fall
                    // within the widened range.
                    IEnumerator sheetSpanSib = sheetSpanSiblingManager.m_c(num15, num16, (num17 - num15) + 1, (num18 - num16) + 1);
                    while (sheetSpanSib.MoveNext())
                    {
                        global::ExtendedCellRange sib = (global::ExtendedCellRange)sheetSpanSib.Current;
                        if (!hasViewIndexSet)
                        {
                            // If an overflow cell lies inside a sheet span that is not anchored at
                            // it, break ends the whole enumeration, so later overflow ranges are
                            // not added either.
                            CellRange range2 = sheetSpanModel.Find(sib.Row, sib.Column);
                            if (range2 != null)
                            {
                                if ((range2.Row != sib.Row) || (range2.Column != sib.Column))
                                {
                                    break;
                                }
                            }
                        }
                        if (sib.Intersects(num15, num16, (num17 - num15) + 1, (num18 - num16) + 1))
                        {
                            // x and y start at the page's first band and segment; the loops below
                            // move them to the overflow cell's column and row.
                            int x = f[0].Start;
                            int num41 = e[0].Origin;
                            int num42 = 0;
                            int num43 = 0;
                            int num45;
                            bool flag3;
                            if (!IsLeftToRight())
                            {
                                // Right-to-left: adds widths of visible columns after the cell up
                                // to the page's first column. It then subtracts the columns
                                // between the page start and the cell, counting only those inside
                                // the page, inside the fixed columns (LayoutCache._j) or when d ==
                                // -1.
                                for (int i = sib.Column + 1; i <= printArea_Column0; i++)
                                {
                                    if (b.GetColumnVisible(i))
                                    {
                                        x += ToPixels(((b.PrintInfo.BestFitCols || b.PrintInfo.aw) ? b.GetPreferredPrintColumnWidth(graphics, i) : b.GetColumnWidth(i)) * printScalingRatio);
                                    }
                                }
                                for (int l = printArea_Column0 + 1; l <= sib.Column; l++)
                                {
                                    if (b.GetColumnVisible(l))
                                    {
                                        if ((l >= b.PrintInfo._dc[b.PrintInfo.at].ColumnIndex) || (l <= spreadControl.LayoutCache._j[num5]) || (d == -1))
                                        {
                                            x -= ToPixels(((b.PrintInfo.BestFitCols || b.PrintInfo.aw) ? b.GetPreferredPrintColumnWidth(graphics, l) : b.GetColumnWidth(l)) * printScalingRatio);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Left-to-right: subtracts widths for columns before the page's
                                // first column and adds those between it and the cell. The same
                                // filter drops columns that lie between the fixed range and the
                                // page's own start.
                                for (int l = sib.Column; l < printArea_Column0; l++)
                                {
                                    if (b.GetColumnVisible(l))
                                    {
                                        x -= ToPixels(((b.PrintInfo.BestFitCols || b.PrintInfo.aw) ? b.GetPreferredPrintColumnWidth(graphics, l) : b.GetColumnWidth(l)) * printScalingRatio);
                                    }
                                }
                                for (int l = printArea_Column0; l < sib.Column; l++)
                                {
                                    if (b.GetColumnVisible(l))
                                    {
                                        if ((l >= b.PrintInfo._dc[b.PrintInfo.at].ColumnIndex) || (l <= rightColumn) || (d == -1))
                                        {
                                            x += ToPixels(((b.PrintInfo.BestFitCols || b.PrintInfo.aw) ? b.GetPreferredPrintColumnWidth(graphics, l) : b.GetColumnWidth(l)) * printScalingRatio);
                                        }
                                    }
                                }
                            }
                            // Vertical offset uses row height plus preview height, matching how
                            // BuildRowPrintSegments advanced its origins.
                            for (int l = sib.Row; l < printArea_Row0; l++)
                            {
                                if (b.GetRowVisible(l))
                                {
                                    num41 -= ToPixels((b.PrintInfo.BestFitRows ? (b.GetPreferredPrintRowHeight(graphics, l) + b.MeasurePreviewRowHeight(graphics, l)) : b.GetRowHeightWithPreview(l)) * printScalingRatio);
                                }
                            }
                            for (int l = printArea_Row0; l < sib.Row; l++)
                            {
                                if (b.GetRowVisible(l))
                                {
                                    // Rows between the fixed rows and the page's first row are
                                    // skipped, so y lines up with the segments actually laid out.
                                    if ((l >= b.PrintInfo._dc[b.PrintInfo.at].RowIndex) || (l <= bottomRow) || (c == -1))
                                    {
                                        num41 += ToPixels((b.PrintInfo.BestFitRows ? (b.GetPreferredPrintRowHeight(graphics, l) + b.MeasurePreviewRowHeight(graphics, l)) : b.GetRowHeightWithPreview(l)) * printScalingRatio);
                                    }
                                }
                            }
                            // Sums the visible widths the overflow covers. In right-to-left order
                            // x moves left by every column after the first, ending at the
                            // rectangle's left edge.
                            for (int l = sib.Column; l < (sib.Column + sib.ColumnCount); l++)
                            {
                                if (b.GetColumnVisible(l))
                                {
                                    int num46 = ToPixels(((b.PrintInfo.BestFitCols || b.PrintInfo.aw) ? b.GetPreferredPrintColumnWidth(graphics, l) : b.GetColumnWidth(l)) * printScalingRatio);
                                    if (!IsLeftToRight() && (l != sib.Column))
                                    {
                                        x -= num46;
                                    }
                                    num42 += num46;
                                }
                            }
                            // With preview rows shown, the rectangle covers only the first row,
                            // and single-column overflow is dropped because flag3 becomes false.
                            // Otherwise it covers all of the range's rows.
                            num45 = 0;
                            flag3 = true;
                            if (b.PreviewRowInfo.Visible)
                            {
                                num45 = 1;
                                if (sib.ColumnCount < 2)
                                {
                                    flag3 = false;
                                }
                            }
                            else
                            {
                                num45 = sib.RowCount;
                            }
                            // Height uses row heights without preview rows, unlike the offset loop
                            // above.
                            for (int l = sib.Row; l < (sib.Row + num45); l++)
                            {
                                if (b.GetRowVisible(l))
                                {
                                    num43 += ToPixels((b.PrintInfo.BestFitRows ? b.GetPreferredPrintRowHeight(graphics, l) : b.GetRowHeight(l)) * printScalingRatio);
                                }
                            }
                            if (flag3)
                            {
                                rectangles.Add(new global::CellSpan(sib.Row, sib.Column, num45, sib.ColumnCount, x, num41, num42, num43, sib.AnchorRow, sib.AnchorColumn, 2, -1, -1, -1, -1, sib.EndRow, sib.EndColumn));
                            }
                        }
                    }
                }
            }
            return rectangles;
        }

        /// <summary>
        /// Builds the horizontal layout of one printed page as AxisBand entries (column index, left
        /// x, width). As in the row builder, a fixed column range from LayoutCache (_k/_j, limited
        /// by _o) comes first when the page starts past it, followed by the page's columns until
        /// the printable width is filled. Right-to-left sheets are laid out from the right edge
        /// leftwards. d == -1 selects whole-sheet values (ak, am, column 0 onward).
        /// </summary>
        internal global::AxisBandList BuildColumnPrintSegments(global::CellPaintingContext a, Graphics b, SheetView c, int d)
        {
            if (((GrapeCity.Spreadsheet.ISheet)c.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.EmbeddedChart)
            {
                return new global::AxisBandList();
            }

            Graphics graphics = a.Graphics;
            // Passed to every MeasureColumnWidthForRendering call below.
            Dictionary<int, float> columnWidth = c.m_af();

            bool hasSpan = !c.PrintInfo.BestFitWithSpan;
            global::AxisBandList columnArray = new global::AxisBandList();
            // value is only replaced by the measuring graphics for PDF output; the widths below
            // are measured through a.
            Graphics value = (b == null) ? graphics : b;
            if (c.PrintInfo.PrintToPdf)
            {
                value = global::DrawingHelper.MeasureGraphics;
            }
            bool displayFormulas = ((Worksheet)c.Worksheet).View.DisplayFormulas;

            // Displayed formulas double every non-best-fit column width.
            int scale = displayFormulas ? 2 : 1;
            bool hasBestFit = c.PrintInfo.aw || c.PrintInfo.BestFitCols;
            HybridDictionary hashedColumnWidths = null;
            int sheetIndex = c.RalraNo.Sheets.IndexOf(c);
            // In best-fit mode the cached widths come from RalraNo.LayoutCache._b, while the other
            // arrays are read through spreadControl.LayoutCache.
            if (hasBestFit)
            {
                hashedColumnWidths = c.RalraNo.LayoutCache._b[sheetIndex];
            }
            if (!IsLeftToRight())
            {
                // Right-to-left origin is the left edge minus bg; bands are then placed from num6
                // + num7 back towards num6.
                int num6 = ((d == -1) ? c.PrintInfo.ak : (int)c.PrintInfo.ae.X) - (int)c.PrintInfo.bg;
                int num7 = (d == -1) ? c.PrintInfo.am : (int)c.PrintInfo.ae.Width;
                int num5;
                int pageColumnIndex;
                int num10 = 0;
                float printScalingRatio = c.PrintInfo.p_i;
                global::CellLayout pageInterval = c.PrintInfo._dc[c.PrintInfo.at];
                int num14;
                int num15;
                int sheetSpanHeight = 0;
                int columnViewportLeftColumn = spreadControl.LayoutCache._k[sheetIndex];
                int columnViewpoertRightColumn = spreadControl.LayoutCache._j[sheetIndex];
                int columnViewportMaxRowCount = spreadControl.LayoutCache._o[sheetIndex];
                // The same inclusive end-bound rule as for rows: with d == -1, columns 0 through
                // min(_o, ColumnCount) - 1.
                if (d == -1)
                {
                    num14 = 0;
                    num15 = Math.Min(columnViewportMaxRowCount, c.ColumnCount) - 1;
                }
                else
                {
                    num14 = pageInterval.ColumnIndex;
                    num15 = pageInterval.ColumnCount;
                }
                // Despite the name, columnViewportMaxRowCount is LayoutCache._o, the column limit;
                // the fixed range is clipped to start there or disabled when it ends before it.
                if (columnViewportMaxRowCount > 0)
                {
                    if (columnViewpoertRightColumn >= columnViewportMaxRowCount)
                    {
                        columnViewportLeftColumn = Math.Max(columnViewportLeftColumn, spreadControl.LayoutCache._o[sheetIndex]);
                    }
                    else
                    {
                        columnViewportLeftColumn = columnViewpoertRightColumn = -1;
                    }
                }
                // Fixed columns are emitted only when the page's first column lies after the range
                // start, then the page range resumes past them.
                if ((columnViewportLeftColumn != -1) && (num14 > columnViewportLeftColumn))
                {
                    int num18 = Math.Min(columnViewpoertRightColumn, c.ColumnCount - 1);
                    pageColumnIndex = columnViewportLeftColumn;
                    num5 = num6 + num7;
                    while ((pageColumnIndex <= num18) && (num5 > num6))
                    {
                        // Hidden columns get no band and width 0, so the position does not move.
                        if (!c.GetColumnVisible(pageColumnIndex))
                        {
                            num10 = 0;
                        }
                        else
                        {
                            if (c.PrintInfo.aw || c.PrintInfo.BestFitCols)
                            {
                                int num19;
                                RalraNo spread = spreadControl;
                                // While printing, a measured best-fit width is stored in the
                                // shared cache so later pages reuse it. Outside printing it is
                                // measured every time and never cached.
                                if (spread != null && spread.IsPrinting)
                                {
                                    object obj2 = hashedColumnWidths[pageColumnIndex];
                                    if (obj2 != null)
                                    {
                                        num19 = ToPixels((float)obj2);
                                    }
                                    else
                                    {
                                        float num20 = c.GetColumnVisible(pageColumnIndex) ? (c.MeasureColumnWidthForRendering(a, pageColumnIndex, hasSpan, columnWidth) * printScalingRatio) : 0f;
                                        hashedColumnWidths[pageColumnIndex] = num20;
                                        num19 = ToPixels(num20);
                                    }
                                }
                                else
                                {
                                    num19 = ToPixels(c.GetColumnVisible(pageColumnIndex) ? (c.MeasureColumnWidthForRendering(a, pageColumnIndex, hasSpan, columnWidth) * printScalingRatio) : 0f);
                                }
                                // A single column is never wider than the printable width.
                                if (num19 > num7)
                                {
                                    num19 = num7;
                                }
                                num10 = num19;
                            }
                            else
                            {
                                int num21 = ToPixels(c.GetColumnVisible(pageColumnIndex) ? (c.GetColumnWidth(pageColumnIndex) * printScalingRatio * scale) : 0f);
                                if (num21 > num7)
                                {
                                    num21 = num7;
                                }
                                num10 = num21;
                            }
                            // Total width of the fixed columns; the main loop starts that far left
                            // of the right edge.
                            sheetSpanHeight += num10;
                            // In right-to-left order each band sits to the left of the previous
                            // one. With num6 = 100, num7 = 500 and an 80-pixel column, the first
                            // band spans x = 520 to 600.
                            columnArray.Add(new global::AxisBand(pageColumnIndex, num5 - num10, num10));
                        }
                        pageColumnIndex++;
                        num5 -= num10;
                    }
                    num14 = Math.Max(num14, num18 + 1);
                }
                num5 = num6 + num7 - sheetSpanHeight;
                // Stops at the range end or once the position reaches the left edge num6; the last
                // band may extend past it.
                for (pageColumnIndex = num14; (pageColumnIndex <= num15) && (num5 > num6); pageColumnIndex++)
                {
                    if (!c.GetColumnVisible(pageColumnIndex))
                    {
                        num10 = 0;
                        continue;
                    }
                    if (c.PrintInfo.aw || c.PrintInfo.BestFitCols)
                    {
                        int num23;
                        RalraNo spread2 = spreadControl;
                        if (spread2 != null && spread2.IsPrinting)
                        {
                            object obj3 = hashedColumnWidths[pageColumnIndex];
                            if (obj3 != null)
                            {
                                num23 = ToPixels((float)obj3);
                            }
                            else
                            {
                                float num24 = c.GetColumnVisible(pageColumnIndex) ? (c.MeasureColumnWidthForRendering(a, pageColumnIndex, hasSpan, columnWidth) * printScalingRatio) : 0f;
                                hashedColumnWidths[pageColumnIndex] = num24;
                                num23 = ToPixels(num24);
                            }
                        }
                        else
                        {
                            num23 = ToPixels(c.GetColumnVisible(pageColumnIndex) ? (c.MeasureColumnWidthForRendering(a, pageColumnIndex, hasSpan, columnWidth) * printScalingRatio) : 0f);
                        }
                        if (num23 > num7)
                        {
                            num23 = num7;
                        }
                        num10 = num23;
                    }
                    else
                    {
                        int num25 = ToPixels(c.GetColumnVisible(pageColumnIndex) ? (c.GetColumnWidth(pageColumnIndex) * printScalingRatio * scale) : 0f);
                        if (num25 > num7)
                        {
                            num25 = num7;
                        }
                        num10 = num25;
                    }
                    columnArray.Add(new global::AxisBand(pageColumnIndex, num5 - num10, num10));
                    num5 -= num10;
                }
            }
            else
            {
                // Left-to-right origin is the left edge plus bg; bands grow rightwards from there.
                int num26 = ((d == -1) ? c.PrintInfo.ak : (int)c.PrintInfo.ae.X) + (int)c.PrintInfo.bg;
                int num27 = (d == -1) ? c.PrintInfo.am : (int)c.PrintInfo.ae.Width;
                int num28;
                int num29;
                int num31 = 0;
                float num32 = c.PrintInfo.p_i;
                global::CellLayout num33 = c.PrintInfo._dc[c.PrintInfo.at];
                int num37;
                int num38;
                int num39 = 0;
                int columnViewportLeftColumn = spreadControl.LayoutCache._k[sheetIndex];
                int columnViewportRightColumn = spreadControl.LayoutCache._j[sheetIndex];
                int columnViewportMaxRowCount = spreadControl.LayoutCache._o[sheetIndex];
                if (d == -1)
                {
                    num37 = 0;
                    num38 = Math.Min(columnViewportMaxRowCount, c.ColumnCount) - 1;
                }
                else
                {
                    num37 = num33.ColumnIndex;
                    num38 = num33.ColumnCount;
                }
                if (columnViewportMaxRowCount > 0)
                {
                    if (columnViewportRightColumn >= columnViewportMaxRowCount)
                    {
                        columnViewportLeftColumn = Math.Max(columnViewportLeftColumn, spreadControl.LayoutCache._o[sheetIndex]);
                    }
                    else
                    {
                        columnViewportLeftColumn = columnViewportRightColumn = -1;
                    }
                }
                // Same fixed-range handling as the right-to-left branch, advancing x instead of
                // moving it left.
                if ((columnViewportLeftColumn != -1) && (num37 > columnViewportLeftColumn))
                {
                    int num41 = Math.Min(columnViewportRightColumn, c.ColumnCount - 1);
                    num28 = columnViewportLeftColumn;
                    num29 = num26;
                    // Stops at the range end or once x reaches the right edge num26 + num27.
                    while ((num28 <= num41) && (num29 < (num26 + num27)))
                    {
                        if (!c.GetColumnVisible(num28))
                        {
                            num31 = 0;
                        }
                        else
                        {
                            if (c.PrintInfo.aw || c.PrintInfo.BestFitCols)
                            {
                                int num42;
                                RalraNo spread3 = spreadControl;
                                if (spread3 != null && spread3.IsPrinting)
                                {
                                    object obj4 = hashedColumnWidths[num28];
                                    if (obj4 != null)
                                    {
                                        num42 = ToPixels((float)obj4);
                                    }
                                    else
                                    {
                                        float num43 = c.GetColumnVisible(num28) ? (c.MeasureColumnWidthForRendering(a, num28, hasSpan, columnWidth) * num32) : 0f;
                                        hashedColumnWidths[num28] = num43;
                                        num42 = ToPixels(num43);
                                    }
                                }
                                else
                                {
                                    num42 = ToPixels(c.GetColumnVisible(num28) ? (c.MeasureColumnWidthForRendering(a, num28, hasSpan, columnWidth) * num32) : 0f);
                                }
                                if (num42 > num27)
                                {
                                    num42 = num27;
                                }
                                num31 = num42;
                            }
                            else
                            {
                                int num44 = ToPixels(c.GetColumnVisible(num28) ? (c.GetColumnWidth(num28) * num32 * scale) : 0f);
                                if (num44 > num27)
                                {
                                    num44 = num27;
                                }
                                num31 = num44;
                            }
                            num39 += num31;
                            columnArray.Add(new global::AxisBand(num28, num29, num31));
                        }
                        num28++;
                        num29 += num31;
                    }
                    num37 = Math.Max(num37, num41 + 1);
                }
                // The main loop starts just right of any fixed columns; num39 is 0 when none were
                // emitted.
                num29 = num26 + num39;
                // Same per-column sizing, caching and clipping as above; hidden columns are
                // skipped with continue and add nothing.
                for (num28 = num37; (num28 <= num38) && (num29 < (num26 + num27)); num28++)
                {
                    if (!c.GetColumnVisible(num28))
                    {
                        num31 = 0;
                        continue;
                    }
                    if (c.PrintInfo.aw || c.PrintInfo.BestFitCols)
                    {
                        int num45;
                        RalraNo spread4 = spreadControl;
                        if (spread4 != null && spread4.IsPrinting)
                        {
                            object obj5 = hashedColumnWidths[num28];
                            if (obj5 != null)
                            {
                                num45 = ToPixels((float)obj5);
                            }
                            else
                            {
                                float num46 = c.GetColumnVisible(num28) ? (c.MeasureColumnWidthForRendering(a, num28, hasSpan, columnWidth) * num32) : 0f;
                                hashedColumnWidths[num28] = num46;
                                num45 = ToPixels(num46);
                            }
                        }
                        else
                        {
                            num45 = ToPixels(c.GetColumnVisible(num28) ? (c.MeasureColumnWidthForRendering(a, num28, hasSpan, columnWidth) * num32) : 0f);
                        }
                        if (num45 > num27)
                        {
                            num45 = num27;
                        }
                        num31 = num45;
                    }
                    else
                    {
                        int num47 = ToPixels(c.GetColumnVisible(num28) ? (c.GetColumnWidth(num28) * num32 * scale) : 0f);
                        if (num47 > num27)
                        {
                            num47 = num27;
                        }
                        num31 = num47;
                    }
                    // Each band starts where the previous one ended. With num26 = 100 and widths
                    // 60 and 40, bands start at 100 and 160.
                    columnArray.Add(new global::AxisBand(num28, num29, num31));
                    num29 += num31;
                }
            }
            return columnArray;
        }
    }
}
