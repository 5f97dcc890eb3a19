/*
 * Paints the active-cell focus rectangle, the header focus marks and the sparkline-group outlines
 * of a SpreadView, and keeps the formula text box in step with the active cell or the selected
 * drawing shape. Each painting method gets the pane's row and column segments. It saves the
 * Graphics state before changing the clip and restores it before returning. Focus geometry comes
 * first from the segment lists, then from span layout info, and finally from the axis models when
 * the active row or column has no segment of its own. UpdateFormulaTextBox sets the text box's
 * content and read-only state, handing shapes to LoadShapeFormula and cells to SyncFormulaTextBox,
 * while formulaSource remembers the last shape loaded so that repeated loads are skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This represents a child control of the Spread that can display worksheet, column header or row header.
    /// </summary>
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, IDisposable, IPageLayoutMetrics
    {
        #region Implementation
        #region Focus indicator painting
        /// <summary>
        /// Draws the active cell's focus rectangle in one pane; rowHeader and colHeader identify
        /// the pane, and the value -1 is checked against the frozen counts below. It paints only
        /// for span-member focus or attached focus, and only when this view is the one
        /// GetActiveWorkbook returns. The rectangle comes from the segments that match the active
        /// row and column, or from span info in cells. If neither is found, neighbouring visible
        /// segments are used to place a box next to them.
        /// </summary>
        void PaintActiveCellFocus(System.Drawing.Graphics dc, SheetView worksheet, global::RowSegmentList rows, global::ColumnSegmentList columns, global::CellLayout cells, bool isSpanMemberFocus, bool bAttached, Rectangle bounds, int rowHeader, int colHeader)
        {
            // Nothing is drawn for a missing sheet, an empty pane, or when HasSheetView reports
            // true; the graphics state is not saved yet, so this return needs no restore.
            if (worksheet == null || (rows == null || rows.Count == 0) || ((columns == null || columns.Count == 0) || HasSheetView()))
                return;

            // The saved state is restored on every exit below: the two early returns for an active
            // row or column outside this pane, and the final restore at the end.
            System.Drawing.Drawing2D.GraphicsState dclevel = dc.Save();
            // Outside touch mode the clip is cleared here and then replaced outright by the pane
            // rectangle below; in touch mode the existing clip is kept and intersected with that
            // rectangle instead.
            if (!IsTouchStatus) dc.SetClip(Rectangle.Empty);
            int nActiveRow = worksheet.ActiveRowIndex;
            int nActiveCol = worksheet.ActiveColumnIndex;
            // With no active cell (index -1) the focus goes to row 0 and column 0, so the lookups
            // below still have a target.
            if (nActiveRow == -1) nActiveRow = 0;
            if (nActiveCol == -1) nActiveCol = 0;

            Rectangle r = bounds;
            // The clip grows by two pixels on each side so that focus lines lying on the pane edge
            // are not cut; bounds (10,10,100,20) become (8,8,104,24).
            r.Inflate(2, 2);
            if (IsTouchStatus) dc.SetClip(r, System.Drawing.Drawing2D.CombineMode.Intersect); else dc.SetClip(r);

            if ((isSpanMemberFocus || bAttached) && GetActiveWorkbook() == this)
            {
                // Pinned indexes after the frozen area repeat inside the frozen pane; a non-empty
                // array turns on the repeat checks below.
                int[] maRepeatRows = worksheet.GetPinnedIndexesAfterFrozen(true);
                int[] maRepeatCols = worksheet.GetPinnedIndexesAfterFrozen(false);
                bool repeatrow = maRepeatRows.Length != 0;
                bool repeatcol = maRepeatCols.Length != 0;
                bool bActiveInRepeatRowRange = ContainsPinnedIndex(nActiveRow, maRepeatRows);

                // These conditions skip a pane that does not show the active row. Example: with
                // FrozenRowCount 2 and no pinned rows, active row 5 is skipped in pane -1 (5 >= 2)
                // and drawn in the other panes, because repeatrow is false there.
                if ((bActiveInRepeatRowRange && rowHeader != -1) || (
                    (!bActiveInRepeatRowRange) && ((nActiveRow >= worksheet.FrozenRowCount && rowHeader == -1) ||
                    (repeatrow && nActiveRow <= worksheet.FrozenRowCount && rowHeader != -1))))
                {
                    dc.Restore(dclevel);
                    return; // The active row is not displayed on the screen
                }

                bool bActiveInRepeatColRange = ContainsPinnedIndex(nActiveCol, maRepeatCols);

                // Same test for columns against FrozenColumnCount; the restore is needed because
                // the state was saved above.
                if ((bActiveInRepeatColRange && colHeader != -1) ||
                    (!bActiveInRepeatColRange && (nActiveCol >= worksheet.FrozenColumnCount && colHeader == -1)
                    || repeatcol && nActiveCol <= worksheet.FrozenColumnCount && colHeader != -1)
                    )
                {
                    dc.Restore(dclevel);
                    return; // The active column is not displayed 
                }

                int left = 0;
                int top = 0;
                int width = 0;
                int height = 0;
                int startRow = 0;
                int startCol = 0;
                BandRange row = null;
                ColumnSegment col = null;
                CellSpanInfo childViewCell = null;
                int gridLineHeight = worksheet.HorizontalGridLine.Width;
                int gridLineWidth = worksheet.VerticalGridLine.Width;
                int caretLeft = IsLeftToRight() ? 0 : 1;
                int caretTop = 0;
                if (worksheet.VerticalGridLine.Type == GridLineType.Flat)
                {
                    if (IsLeftToRight())
                        caretLeft -= gridLineWidth / 2;
                    else
                        caretLeft += gridLineWidth / 2;
                }
                else if (worksheet.VerticalGridLine.Type == GridLineType.Lowered)
                    caretLeft += gridLineWidth / 4;
                else if (worksheet.VerticalGridLine.Type == GridLineType.Raised)
                    caretLeft -= gridLineWidth / 4;

                // The vertical offset follows the same rule with no direction flip: a flat 2-pixel
                // line gives -1 and a lowered 4-pixel line gives +1.
                if (worksheet.HorizontalGridLine.Type == GridLineType.Flat)
                    caretTop -= gridLineHeight / 2;
                else if (worksheet.HorizontalGridLine.Type == GridLineType.Lowered)
                    caretTop += gridLineHeight / 4;
                else if (worksheet.HorizontalGridLine.Type == GridLineType.Raised)
                    caretTop -= gridLineHeight / 4;
                // Row segments are matched by Origin and column segments by Index. If the active
                // row or column has no segment in this pane, row or col stays null, which can
                // trigger the fallback near the end.
                if (rows != null)
                {
                    for (int i = 0; i < rows.Count; i++)
                    {
                        if (rows[i].Origin == nActiveRow)
                        {
                            row = rows[i];
                            break;
                        }
                    }
                }

                if (columns != null)
                {
                    for (int i = 0; i < columns.Count; i++)
                    {
                        if (columns[i].Index == nActiveCol)
                        {
                            col = columns[i];
                            break;
                        }
                    }
                }
                bool isViewCell = false;
                // Attached focus without span-member focus covers the active row across every
                // column of the pane. The height comes from the row segment and the width is the
                // sum of all column widths. The left edge comes from the last column in
                // right-to-left layout and from the first column otherwise.
                if (!isSpanMemberFocus && bAttached)
                {
                    if (row != null && columns != null)
                    {
                        top = row.Start;
                        height = row.Count;
                        for (int i = 0; i < columns.Count; i++)
                            // compute the total width of these columns.
                            width += columns[i].Width;
                        if (columns.Count > 0)
                            left = IsRightToLeftLayout() ? columns[columns.Count - 1].Start : columns[0].Start;
                    }

                }
                else
                {
                    // Span info from the cell layout takes precedence over the plain segments.
                    // Spans with Mode 1 or 2 are not treated as view cells and fall back to the
                    // single row and column segments.
                    if (cells != null)
                        childViewCell = cells.GetSpan(nActiveRow, nActiveCol);
                    isViewCell = true;
                    if (childViewCell != null && (childViewCell.Mode == 2 || childViewCell.Mode == 1))
                    {
                        isViewCell = false;
                    }
                    if (childViewCell != null && isViewCell)
                    {

                        // For a view cell the starting row and column come from Level and Depth,
                        // and the rectangle comes from the span's View* position and size.
                        startRow = childViewCell.Level;
                        startCol = childViewCell.Depth;
                        left = childViewCell.ViewColumn;
                        top = childViewCell.ViewRow;
                        width = childViewCell.ViewColumnCount;
                        height = childViewCell.ViewRowCount;
                    }
                    else if (row != null && col != null)
                    {
                        startRow = row.Origin;
                        startCol = col.Index;
                        left = col.Start; // left of the focus rectangle is the left of the left-most column.
                        top = row.Start; // top of the focus is the top of the first row.
                        width = col.Width; // width of the focus equals the base column's width since span does not apply to this routine.
                        height = row.Count; // height of the focus equals the base row's height since span does not apply to this routine.
                    }
                }
                // A zero size means neither the segments nor the span supplied geometry, so no
                // rectangle is drawn here.
                if (width > 0 && height > 0)
                {
                    Rectangle rect = new Rectangle(
                        left + caretLeft,
                        top + caretTop,
                        width,
                        height);
                    // Edge flags, passed to FocusRenderer.Paint in left, top, right, bottom order;
                    // all four edges are drawn unless the span branch clears some.
                    bool bLeft = true, bTop = true, bRight = true, bBottom = true;
                    if ((isSpanMemberFocus) && isViewCell && childViewCell != null)
                    {
                        // For a span-member view cell, an edge is drawn only when the span's
                        // extent reaches it within this pane's column indexes (viewidx..viewidx1)
                        // and row origins (viewidy..viewidy1). The span's ends are clamped to the
                        // sheet's last row and column. Example: with visible origins 10..30 and
                        // spanRow 8, bTop is false and the top edge stays open.
                        int viewidx = ((columns != null && columns.Count > 0) ? columns[0].Index : 0);
                        int viewidx1 = ((columns != null && columns.Count > 0) ? columns[columns.Count - 1].Index : 0);
                        int viewidy = ((rows != null && rows.Count > 0) ? rows[0].Origin : 0);
                        int viewidy1 = ((rows != null && rows.Count > 0) ? rows[rows.Count - 1].Origin : 0);
                        int spanRow = childViewCell.Column;
                        int spanColumn = childViewCell.Row;
                        int rowSpan = spanRow + childViewCell.ColumnCount - 1;
                        int colSpan = spanColumn + childViewCell.RowCount - 1;
                        rowSpan = Math.Min(worksheet.RowCount - 1, rowSpan);
                        colSpan = Math.Min(worksheet.ColumnCount - 1, colSpan);
                        bTop = (spanRow >= viewidy);
                        bBottom = (rowSpan <= viewidy1);

                        bool fRTL = IsRightToLeftLayout();
                        bRight = (colSpan <= viewidx1 && colSpan >= viewidx);
                        bLeft = (spanColumn >= viewidx && spanColumn <= viewidx1);
                        // In right-to-left layout the left and right flags are swapped to match
                        // the mirrored column order.
                        if (fRTL)
                        {
                            bool temp = bRight;
                            bRight = bLeft;
                            bLeft = temp;
                        }
                        // The span rectangle is trimmed to the pane bounds before painting.
                        rect.Intersect(bounds);
                    }

                    // The pane that holds column 0 draws the outer side edge of attached focus:
                    // the left edge in left-to-right, the right edge in right-to-left. Other panes
                    // draw attached focus with top and bottom edges only, so panes side by side
                    // form one band.
                    if ((columns != null) && (columns.Count > 0) && (columns[0].Index == 0))
                    {
                        if (!isSpanMemberFocus && bAttached)
                        {
                            if (IsRightToLeftLayout())
                                FocusRenderer.Paint(dc, left + caretLeft, top + caretTop, width, height, false, true, true, true);
                            else
                                FocusRenderer.Paint(dc, left + caretLeft, top + caretTop, width, height, true, true, false, true);
                        }
                        else if (isSpanMemberFocus && isViewCell && childViewCell != null)
                            FocusRenderer.Paint(dc, rect.X, rect.Y, rect.Width, rect.Height, bLeft, bTop, bRight, bBottom);
                        else
                            FocusRenderer.Paint(dc, left + caretLeft, top + caretTop, width, height, true, true, true, true);
                    }
                    else
                    {
                        if (!isSpanMemberFocus && bAttached)
                            FocusRenderer.Paint(dc, left + caretLeft, top + caretTop, width, height, false, true, false, true);
                        else if (isSpanMemberFocus && isViewCell && childViewCell != null)
                            FocusRenderer.Paint(dc, rect.X, rect.Y, rect.Width, rect.Height, bLeft, bTop, bRight, bBottom);
                        else
                            FocusRenderer.Paint(dc, left + caretLeft, top + caretTop, width, height, true, true, true, true);
                    }
                }
                // Fallback for when the active cell has no segment in this pane, such as a
                // zero-size or hidden row. The nearest visible neighbours above, below, left and
                // right are found, and the box is placed against them. It needs the row, column
                // and span models.
                if ((row == null && childViewCell == null) || ((col == null && childViewCell == null) && isSpanMemberFocus || (bAttached && row == null)))
                {
                    if (rowAxisModel != null && columnAxisModel != null && spanModel != null)
                    {
                        BandRange yabove = null;
                        BandRange ybelow = null;
                        ColumnSegment colLeftCell = null;
                        ColumnSegment colRightCell = null;

                        // A span covering the active cell widens the search for the row below and
                        // the column to the right, and it adds to the box size.
                        CellRange span = spanModel.Find(nActiveRow, nActiveCol);


                        // Steps back past rows whose size is 0 or which are hidden. Example:
                        // active row 5 with rows 4 and 3 hidden gives visualStep 3, so yabove is
                        // the segment whose origin is 2.
                        int visualStep = 1;
                        if (nActiveRow >= 1)
                        {
                            while (nActiveRow >= visualStep && ((rowAxisModel.GetSize(nActiveRow - visualStep) == 0) || !worksheet.GetRowVisible(nActiveRow - visualStep)))
                                visualStep++;

                            // The row above is searched only when the pane's last origin is at or
                            // past the active row.
                            if ((rows != null) && (rows.Count > 0) && (rows[rows.Count - 1].Origin >= nActiveRow))
                            {
                                for (int i = 0; i < rows.Count; i++)
                                {
                                    if (rows[i].Origin == nActiveRow - visualStep)
                                    {
                                        yabove = rows[i];
                                        break;
                                    }
                                }
                            }
                        }


                        visualStep = 1;
                        // Steps forward past hidden or zero-size rows, stopping at RowCount.
                        while ((nActiveRow + visualStep < worksheet.RowCount) && ((rowAxisModel.GetSize(nActiveRow + visualStep) == 0) || !worksheet.GetRowVisible(nActiveRow + visualStep)))
                            visualStep++;
                        // When the span reaches past the first visible row below, visualStep moves
                        // on across further visible rows. Example: the pane starts at origin 0,
                        // the span starts at row 5 with 3 rows, and the active row is 5. Then
                        // actualStep is 8 - 5 - 1 = 2 and the loop runs for i 0 and 1. If rows 6
                        // and 7 are visible, visualStep becomes 3 and ybelow is row 8, just under
                        // the span.
                        if (span != null && span.Row + span.RowCount - 1 >= nActiveRow + visualStep)
                        {
                            int v = rows[0].Origin;
                            int vFirst = Math.Max(0, (v - 1));
                            int v1 = rows[rows.Count - 1].Origin;
                            int actualStep = (span.Row + span.RowCount) - nActiveRow - visualStep;
                            actualStep = Math.Min(actualStep, v1 + 1);
                            for (int i = vFirst; i < actualStep; i++)
                            {
                                if (worksheet.GetRowVisible(nActiveRow + visualStep))
                                    visualStep++;
                            }
                        }

                        // The row below is searched only when the pane starts at or before the
                        // active row.
                        if ((rows != null) && (rows.Count > 0) && (rows[0].Origin <= nActiveRow))
                        {
                            for (int i = 0; i < rows.Count; i++)
                            {
                                if (rows[i].Origin == nActiveRow + visualStep)
                                {
                                    ybelow = rows[i];
                                    break;
                                }
                            }
                        }

                        // Columns use the same stepping: left past hidden or zero-width columns,
                        // and right past them and then across a horizontal span, matched by
                        // segment Index.
                        visualStep = 1;
                        if (nActiveCol >= 1)
                        {
                            while (nActiveCol >= visualStep && ((columnAxisModel.GetSize(nActiveCol - visualStep) == 0) || !worksheet.GetColumnVisible(nActiveCol - visualStep)))
                                visualStep++;

                            if ((columns != null) && (columns.Count > 0) && (columns[columns.Count - 1].Index >= nActiveCol))
                            {
                                for (int i = 0; i < columns.Count; i++)
                                {
                                    if (columns[i].Index == nActiveCol - visualStep)
                                    {
                                        colLeftCell = columns[i];
                                        break;
                                    }
                                }
                            }
                        }


                        visualStep = 1;
                        if (columns != null)
                        {
                            while ((nActiveCol + visualStep < worksheet.ColumnCount) && ((columnAxisModel.GetSize(nActiveCol + visualStep) == 0) || !worksheet.GetColumnVisible(nActiveCol + visualStep)))
                                visualStep++;

                            if (span != null && span.Column + span.ColumnCount - 1 >= nActiveCol + visualStep)
                            {
                                int v = columns[0].Index;
                                int v1 = columns[columns.Count - 1].Index;
                                int realStepFirst = Math.Max(0, (v - 1));
                                int actualStep = (span.Column + span.ColumnCount) - nActiveCol - visualStep;
                                actualStep = Math.Min(actualStep, v1 + 1);
                                for (int i = realStepFirst; i < actualStep; i++)
                                {
                                    if (worksheet.GetColumnVisible(nActiveCol + visualStep))
                                        visualStep++;
                                }
                            }
                            if ((columns != null) && (columns.Count > 0) && (columns[0].Index <= nActiveCol))
                            {
                                for (int i = 0; i < columns.Count; i++)
                                {
                                    if (columns[i].Index == (nActiveCol + visualStep))
                                    {
                                        colRightCell = columns[i];
                                        break;
                                    }
                                }
                            }
                        }
                        // -1 marks a position that is not set; the final paint needs both
                        // positions set and a positive size.
                        int columnLeftRoc = -1;
                        int rowTopRoc = -1;
                        int caretWidth = 0;
                        int caretHeight = 0;

                        // For attached focus the height is the active row's size times
                        // ScaleDimensionX, rounded up, and the width is the sum of all column
                        // widths. The box sits just below yabove's bottom edge. When ybelow is
                        // also found, that block runs second and its position values replace the
                        // first block's.
                        if (!isSpanMemberFocus && bAttached)
                        {
                            if (yabove != null && columns != null)
                            {
                                caretHeight = rowAxisModel.GetVisible(nActiveRow) ? DoubleMath.CeilingRounded(rowAxisModel.GetSize(nActiveRow) * ScaleDimensionX) : 0;
                                for (int i = 0; i < columns.Count; i++)
                                    // compute the total width of these columns.
                                    caretWidth += columns[i].Width;
                                rowTopRoc = yabove.Start + yabove.Count;
                                columnLeftRoc = IsRightToLeftLayout() ? columns[columns.Count - 1].Start : columns[0].Start;
                            }
                            if (ybelow != null && columns != null)
                            {
                                caretHeight = rowAxisModel.GetVisible(nActiveRow) ? DoubleMath.CeilingRounded(rowAxisModel.GetSize(nActiveRow) * ScaleDimensionX) : 0;
                                for (int i = 0; i < columns.Count; i++)
                                    // compute the total width of these columns.
                                    caretWidth += columns[i].Width;
                                rowTopRoc = ybelow.Start - ybelow.Count;
                                columnLeftRoc = IsRightToLeftLayout() ? columns[columns.Count - 1].Start : columns[0].Start;
                            }
                        }
                        else
                        {
                            // Otherwise the box matches the active cell: its column and row sizes
                            // scaled and rounded up, or 0 when hidden, plus the remaining columns
                            // and rows of any span at ZoomFactor. Example: with both scales at 1,
                            // a 2-column span with sizes 64 and 40 gives a width of 104.
                            caretWidth = (worksheet.GetColumnVisible(nActiveCol)) ? DoubleMath.CeilingRounded(columnAxisModel.GetSize(nActiveCol) * ScaleDimensionX) : 0;
                            caretHeight = (worksheet.GetRowVisible(nActiveRow)) ? DoubleMath.CeilingRounded(rowAxisModel.GetSize(nActiveRow) * ScaleDimensionX) : 0;
                            if (span != null)
                            {
                                // ComputeAxisExtent sums the span's extra columns from nActiveCol
                                // + 1 up to the span end, clamped to ColumnCount; otherwise the
                                // loop adds each visible column one at a time.
                                if (worksheet.IsOptimizedAxisEnabled(columnAxisModel))
                                    caretWidth += worksheet.ComputeAxisExtent(nActiveCol + 1, Math.Min(nActiveCol + span.ColumnCount, worksheet.ColumnCount), ZoomFactor, columnAxisModel, -1, -1, 0);
                                else
                                {
                                    for (int i = 1; i < span.ColumnCount; i++)
                                        caretWidth += worksheet.GetColumnVisible(nActiveCol + i) ? DoubleMath.CeilingRounded(columnAxisModel.GetSize(nActiveCol + i) * ZoomFactor) : 0;
                                }
                                if (worksheet.CanOptimizeAxis(rowAxisModel))
                                    caretHeight += worksheet.ComputeAxisExtent(nActiveRow + 1, Math.Min(nActiveRow + span.RowCount, worksheet.RowCount), ZoomFactor, rowAxisModel, -1, -1, 0);
                                else
                                {
                                    for (int i = 1; i < span.RowCount; i++)
                                        caretHeight += worksheet.GetRowVisible(nActiveRow + i) ? DoubleMath.CeilingRounded(rowAxisModel.GetSize(nActiveRow + i) * ZoomFactor) : 0;
                                }
                            }
                            // Placement needs a vertical neighbour and a horizontal one. Later
                            // checks override earlier ones, so ybelow wins over yabove and the
                            // right neighbour wins over the left. In left-to-right layout the box
                            // starts at the left neighbour's right edge, or ends where the right
                            // neighbour starts. Right-to-left layout mirrors this. Vertically, the
                            // box sits under yabove or ends at ybelow's top.
                            if ((rows != null) && (rows.Count > 0) && (columns != null) && (columns.Count > 0))
                            {
                                if ((yabove != null && (colLeftCell != null || colRightCell != null)) ||
                                    (ybelow != null && (colLeftCell != null || colRightCell != null)))
                                {
                                    if (yabove != null && colLeftCell != null)
                                    {
                                        if (IsLeftToRight())
                                            columnLeftRoc = colLeftCell.Start + colLeftCell.Width;
                                        else
                                            columnLeftRoc = colLeftCell.Start - caretWidth;
                                        rowTopRoc = yabove.Start + yabove.Count;
                                    }
                                    if (yabove != null && colRightCell != null)
                                    {
                                        if (IsLeftToRight())
                                            columnLeftRoc = colRightCell.Start - caretWidth;
                                        else
                                            columnLeftRoc = colRightCell.Start + colRightCell.Width;
                                        rowTopRoc = yabove.Start + yabove.Count;
                                    }
                                    if (ybelow != null && colLeftCell != null)
                                    {
                                        rowTopRoc = ybelow.Start - caretHeight;
                                        if (IsLeftToRight())
                                            columnLeftRoc = colLeftCell.Start + colLeftCell.Width;
                                        else
                                            columnLeftRoc = colLeftCell.Start - caretWidth;

                                    }
                                    if (ybelow != null && colRightCell != null)
                                    {
                                        rowTopRoc = ybelow.Start - caretHeight;
                                        if (IsLeftToRight())
                                            columnLeftRoc = colRightCell.Start - caretWidth;
                                        else
                                            columnLeftRoc = colRightCell.Start + colRightCell.Width;
                                    }
                                }
                            }
                        }
                        // Drawn with all four edges and shifted by the same grid-line offsets as
                        // the main rectangle.
                        if (columnLeftRoc != -1 && rowTopRoc != -1 && caretWidth > 0 && caretHeight > 0)
                            FocusRenderer.Paint(dc, (columnLeftRoc + caretLeft),
                                (rowTopRoc + caretTop), caretWidth, caretHeight,
                                true, true, true, true);
                    }
                }
            }

            // Undoes the clip change and restores the state saved at the start.
            dc.Restore(dclevel);
        }

        /// <summary>
        /// Outlines the ranges of the Excel sparkline group that owns the cell at row, col within
        /// one pane. Only groups whose runtime type is exactly ExcelSparklineGroup qualify. The
        /// pane's visible range is built from the header segments and widened by one visible row or
        /// column at some edges. The group's cell ranges are then mapped to view coordinates, and
        /// PaintSparklineGroup draws them.
        /// </summary>
        void PaintSparklineSelection(System.Drawing.Graphics dc, SheetView worksheet, int row, int col, int rowHeader, int colHeader)
        {
            if (worksheet.SparklineContainer == null || HasSheetView())
                return;
            ISparklineGroup sparklineGroup;
            ISparkline sparkline;
            if (worksheet.TryGetSparkline(row, col, out sparklineGroup, out sparkline) && (sparklineGroup != null && sparklineGroup.GetType() == typeof(ExcelSparklineGroup)))
            {
                GridLayout2 rowHeaderInfo = GetViewportLayout(true);
                RowSegmentList cellHeaderRows = GetRowPane(rowHeader, true);
                ColumnSegmentList colHeaderInfo = GetColumnPane(colHeader, true);
                // An empty pane has nothing to outline.
                if (cellHeaderRows == null || cellHeaderRows.Count == 0 || colHeaderInfo == null || colHeaderInfo.Count == 0)
                    return;

                // rowLeft and rowRight hold the first and last column indexes of the column pane,
                // and colLeft and colRight hold the first and last row origins of the row pane;
                // the CellRange below takes its row from colLeft and its column from rowLeft.
                int rowLeft = (colHeaderInfo != null && colHeaderInfo.Count > 0) ? colHeaderInfo[0].Index : 0;
                int rowRight = (colHeaderInfo != null && colHeaderInfo.Count > 0) ? colHeaderInfo[colHeaderInfo.Count - 1].Index : 0;
                int colLeft = (cellHeaderRows != null && cellHeaderRows.Count > 0) ? cellHeaderRows[0].Origin : 0;
                int colRight = (cellHeaderRows != null && cellHeaderRows.Count > 0) ? cellHeaderRows[cellHeaderRows.Count - 1].Origin : 0;
                // In pane 0 the range starts one visible column, and one visible row, before the
                // first one shown. In pane -1 with frozen rows or columns it ends one visible row
                // or column after the last one. A range that begins or ends in that neighbouring
                // cell still passes the intersection test in PaintSparklineGroup.
                if (colHeader == 0 && rowLeft > 0)
                    rowLeft = FindPreviousVisibleColumn(rowLeft = rowLeft - 1, false, false);
                if (rowHeader == 0 && colLeft > 0)
                    colLeft = FindPreviousVisibleRow(colLeft = colLeft - 1, false);
                if (rowHeader == -1 && worksheet.FrozenRowCount > 0 && colRight < worksheet.RowCount - 1)
                    colRight = FindVisibleRow(colRight = colRight + 1, false);
                if (colHeader == -1 && worksheet.FrozenColumnCount > 0 && rowRight < worksheet.ColumnCount - 1)
                    rowRight = GetVisibleColumn(rowRight = rowRight + 1, false, false);
                // Example: column indexes 3..7 and row origins 10..20 give a range at row 10,
                // column 3 that is 11 rows by 5 columns.
                CellRange viewRange = new CellRange(colLeft, rowLeft, colRight - colLeft + 1, rowRight - rowLeft + 1);

                // The group's ranges are copied and then converted to view coordinates when a row
                // or column view mapping exists.
                List<CellRange> ranges = GetViewCellRanges(((ExcelSparklineGroup)sparklineGroup).CopyCellRanges(), worksheet);

                PaintSparklineGroup(dc, viewRange, worksheet, rowHeader, colHeader, true, ranges.ToArray());
            }
        }
        /// <summary>
        /// Maps model cell ranges to view cell ranges. When the sheet has no row or column view
        /// index mapping, the input list is returned unchanged. Otherwise every cell is mapped on
        /// its own through GetViewRowFromModelRow and GetViewColumnFromModelColumn, and the
        /// resulting 1x1 ranges are merged by Consolidate. A contiguous model range can therefore
        /// come back as several view ranges, and the work grows with the number of cells covered.
        /// </summary>
        internal List<CellRange> GetViewCellRanges(List<CellRange> ranges, SheetView worksheet)
        {
            CellRangeList viewRanges = new CellRangeList();
            if (worksheet.RowViewIndexes.Length > 0 || worksheet.ColumnViewIndexes.Length > 0)
            {
                foreach (CellRange modelRange in ranges)
                {
                    // A Row or Column of -1 means the whole axis: rows from 0 for RowCount, or
                    // columns from 0 for ColumnCount. Example: Row -1, Column 2, ColumnCount 1
                    // covers every row of column 2, one cell at a time.
                    int row = modelRange.Row != -1 ? modelRange.Row : 0;
                    int column = modelRange.Column != -1 ? modelRange.Column : 0;
                    int rowCount = modelRange.Row != -1 && modelRange.RowCount != -1 ? modelRange.RowCount : worksheet.RowCount;
                    int columnCount = modelRange.Column != -1 && modelRange.ColumnCount != -1 ? modelRange.ColumnCount : worksheet.ColumnCount;

                    for (int modelRow = row; modelRow < row + rowCount; modelRow++)
                    {
                        for (int modelColumn = column; modelColumn < column + columnCount; modelColumn++)
                        {
                            viewRanges.AddCellRange(new CellRange(
                                worksheet.GetViewRowFromModelRow(modelRow),
                                worksheet.GetViewColumnFromModelColumn(modelColumn), 1, 1));
                        }
                    }
                }
                return viewRanges.Consolidate();
            }
            else
                return ranges;
        }
        /// <summary>
        /// Draws each range with the skin's sparkline-group renderer, falling back to the default
        /// skin's renderer. A range that overlaps a merged cell is replaced by that merged cell, so
        /// the outline covers the whole merge. Ranges whose rectangle in this pane is empty, or
        /// that miss viewRange, are skipped.
        /// </summary>
        void PaintSparklineGroup(System.Drawing.Graphics dc, CellRange viewRange, SheetView worksheet, int rowHeader, int colHeader, bool bPaint, CellRange[] ranges)
        {

            // Draw focusIndicator [Skin Property]
            IFocusIndicatorRenderer dr = Owner.Skin?.SparklineGroupRenderer ?? Owner.DefaultSkin.SparklineGroupRenderer;

            if (dr != null)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager windowsLayoutManager = worksheet.Worksheet.Layout;
                foreach (CellRange modelRange in ranges)
                {
                    CellRange viewRangeMain = modelRange;
                    GrapeCity.Spreadsheet.Reference mergedCell = windowsLayoutManager.FindOverlapMergedCell(
                        modelRange.Row, modelRange.Column, modelRange.Row2, modelRange.Column2);
                    if (!mergedCell.IsEmpty())
                        viewRangeMain = new CellRange(mergedCell);

                    if (!GetCellRangeRectangle(viewRangeMain, rowHeader, colHeader, true, true).IsEmpty
                        && viewRangeMain.Intersects(viewRange))
                    {
                        // The state is saved and restored around each range, so any change made
                        // while painting one range is undone before the next; the edge values
                        // returned through the out parameters are not used here.
                        System.Drawing.Drawing2D.GraphicsState dclevel = dc.Save();

                        bool left, top, right, bottom;
                        PaintFocusIndicatorCell(dc, rowHeader, colHeader, viewRangeMain, dr, out left, out top, out right, out bottom, true, false);

                        dc.Restore(dclevel);
                    }
                }
            }
        }
        /// <summary>
        /// Marks the active row in each column of a header pane. Left and right edges are drawn
        /// only at the column equal to activeColumn and at the last visible column, which is found
        /// by searching back from ColumnCount; right-to-left layout swaps the two. Top and bottom
        /// edges are always drawn. Where the active-row cell is a span that does not need a
        /// selection border, the span's view row and height are used instead.
        /// </summary>
        void PaintHeaderFocusIndicators(System.Drawing.Graphics dc, SheetView worksheet, RowSegmentList rows, ColumnSegmentList columns, CellLayout cells)
        {
            IFocusIndicatorRenderer dr = FocusRenderer;
            int nActiveRow = worksheet.ActiveRowIndex;
            int nActiveCol = worksheet.ActiveColumnIndex;
            // With no active cell the pane's first row origin and first column index are used, so
            // rows and columns must not be empty here.
            if (nActiveRow == -1)
                nActiveRow = rows[0].Origin;
            if (nActiveCol == -1)
                nActiveCol = columns[0].Index;
            BandRange row = null;
            ColumnSegment col;
            CellSpanInfo childViewCell;

            int columnAuto = GetCachedLeftColumn();
            int columnAutoL = FindPreviousVisibleColumn(worksheet.ColumnCount, false, false);
            int gridLineHeight = worksheet.HorizontalGridLine.Width;
            int gridLineWidth = worksheet.VerticalGridLine.Width;
            // Same grid-line offsets as in PaintActiveCellFocus.
            int caretLeft = IsLeftToRight() ? 0 : 1;
            int caretTop = 0;
            if (worksheet.VerticalGridLine.Type == GridLineType.Flat)
            {
                if (IsLeftToRight())
                    caretLeft -= gridLineWidth / 2;
                else
                    caretLeft += gridLineWidth / 2;
            }
            else if (worksheet.VerticalGridLine.Type == GridLineType.Lowered)
                caretLeft += gridLineWidth / 4;
            else if (worksheet.VerticalGridLine.Type == GridLineType.Raised)
                caretLeft -= gridLineWidth / 4;

            if (worksheet.HorizontalGridLine.Type == GridLineType.Flat)
                caretTop -= gridLineHeight / 2;
            else if (worksheet.HorizontalGridLine.Type == GridLineType.Lowered)
                caretTop += gridLineHeight / 4;
            else if (worksheet.HorizontalGridLine.Type == GridLineType.Raised)
                caretTop -= gridLineHeight / 4;
            if (rows != null)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i].Origin == nActiveRow)
                    {
                        row = rows[i];
                        break;
                    }
                }
            }

            for (int i = 0; i < columns.Count; i++)
            {
                col = columns[i];
                childViewCell = cells.GetSpan(nActiveRow, col.Index);
                if (IsLeftToRight())
                {
                    if (childViewCell != null && !ShouldDrawSelectionBorder(childViewCell))
                    {
                        // A span is drawn only when it starts at the active row (Level), covering
                        // ViewRowCount; when the active row is a later row of the span, that
                        // column draws nothing.
                        if (childViewCell.Level == nActiveRow)
                            dr.Paint(dc, col.Start + caretLeft, childViewCell.ViewRow + caretTop, col.Width, childViewCell.ViewRowCount,
                                col.Index == activeColumn, true, col.Index == columnAutoL, true);
                    }
                    else if (row != null)
                        dr.Paint(dc, col.Start + caretLeft, row.Start + caretTop, col.Width, row.Count, col.Index == activeColumn, true,
                            col.Index == columnAutoL, true);
                }
                else
                {
                    if (childViewCell != null && !ShouldDrawSelectionBorder(childViewCell))
                    {
                        if (childViewCell.Level == nActiveRow)
                            dr.Paint(dc, col.Start + caretLeft, childViewCell.ViewRow + caretTop, col.Width, childViewCell.ViewRowCount,
                                col.Index == columnAutoL, true, col.Index == activeColumn, true);
                    }
                    else if (row != null)
                        dr.Paint(dc, col.Start + caretLeft, row.Start + caretTop, col.Width, row.Count, col.Index == columnAutoL,
                            true, col.Index == activeColumn, true);
                }
            }
        }

        #endregion
        #endregion

        #region VBDeclarations

        /// <summary>
        /// True while a range is being moved, while isInitialized2 is set, or while formula input
        /// is active.
        /// </summary>
        internal bool IsFormulaHolding
        {
            get
            {
                return IsMovingRange || isInitialized2 || IsFormulaInputActive;
            }
        }

        /// <summary>
        /// True once a formula editor is attached.
        /// </summary>
        internal bool IsFormulaAttached
        {
            get
            {
                if (formulaEditor != null)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Refreshes the formula text box and its read-only state. It does nothing without an
        /// editor, while a modeless form is showing, while layout is deferred, or while an
        /// annotation is being edited. With the enhanced shape engine and drawing objects selected,
        /// it shows a shape formula; otherwise it shows the active cell through SyncFormulaTextBox.
        /// forceReload makes LoadShapeFormula reload the same shape.
        /// </summary>
        internal void UpdateFormulaTextBox(
            bool forceReload = false
    )
        {
            if (formulaEditor == null || spreadControl.modelessFormShowing || spreadControl.LayoutDeferred || spreadControl.AnnotationHandler.IsEditing)
            {
                return;
            }
            SheetView od = GetSheetView();
            // Without a sheet view the box becomes read-only and its text is left as it is.
            if (od == null)
            {
                ((System.Windows.Forms.TextBoxBase)formulaEditor).ReadOnly = true;
                return;
            }
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing ann =
                     ((GrapeCity.Spreadsheet.Worksheet)od.Worksheet).Drawing;
            bool flag = spreadControl.Features.EnhancedShapeEngine
                                     && ann.IsAvailable();
            if (flag && ann.ContainsSelectedDrawingObjects)
            {
                // While a chart is being dragged or updated, the box is emptied and left editable.
                if (IsChartDragging || IsChartUpdating)
                {
                    ((System.Windows.Forms.TextBoxBase)formulaEditor).ReadOnly = false;
                    FormulaTextBox.SetFormulaText("", false, true);
                    return;
                }
                if (ann.SelectedDrawingObjectCount == 1)
                {
                    GrapeCity.Spreadsheet.Drawing.
                           Shape shape;
                    shape = ((GrapeCity.Spreadsheet.Worksheet)od.Worksheet).Drawing.
                                                       SelectedDrawingObjects[0];
                    GrapeCity.Spreadsheet.Drawing.
                           DrawingObject[] shapes = null;
                    // Descends through composite shapes while exactly one child is selected. With
                    // several selected children, shape becomes null and the loop ends at the null
                    // check. The box then turns read-only and LoadShapeFormula receives null,
                    // which gives empty text unless formulaSource is already null.
                    while (true)
                    {
                        GrapeCity.Spreadsheet.Drawing.
                           ICompositeShape icompositeShape =
                                                       shape as GrapeCity.Spreadsheet.Drawing.
                           ICompositeShape;
                        if (icompositeShape == null ||
                                               !icompositeShape.ContainsSelectedChild())
                            break;
                        shapes = icompositeShape.GetSelectedChilds();
                        if (shapes.Length == 1)
                            shape = shapes[0] as GrapeCity.Spreadsheet.Drawing.Shape;
                        else
                            shape = null;
                    }
                    ((System.Windows.Forms.TextBoxBase)formulaEditor).ReadOnly = (shape == null ||
                        !shape.IsSupportedFormula()
                        );
                    LoadShapeFormula(shape, forceReload);
                }
                else
                {
                    ((System.Windows.Forms.TextBoxBase)formulaEditor).ReadOnly = false;
                    LoadShapeFormula(SelectedDrawingObject, forceReload);
                    return;
                }
                return;
            }
            // No active cell: the text is cleared, the box is made read-only, and formulaSource is
            // reset so that a later load of the shape shown before is not skipped as a repeat.
            if (od.ActiveCell == null)
            {
                formulaEditor.SetFormulaText(string.Empty, false, true);
                ((System.Windows.Forms.TextBoxBase)formulaEditor).ReadOnly = true;
                formulaSource = null;
                return;
            }
            ((System.Windows.Forms.TextBoxBase)formulaEditor).ReadOnly = IsActiveCellLocked(od) || !IsActiveCellEditable(od);
            SyncFormulaTextBox(od.GetModelRowFromViewRow(od.ActiveRowIndex),
                od.GetModelColumnFromViewColumn(od.ActiveColumnIndex), true);
        }

        /// <summary>
        /// Reports whether the worksheet's active cell can be edited: false without an active cell,
        /// true for cells outside pivot tables, and for pivot cells whatever
        /// PivotTableHelper.IsEditable returns.
        /// </summary>
        bool IsActiveCellEditable(
            SheetView sheet
            )
        {
            GrapeCity.Spreadsheet.IWorksheet ann =
                 sheet.Worksheet;
            GrapeCity.Spreadsheet.IRange range =
                 ann.ActiveCell;
            if (range != null)
            {
                GrapeCity.Spreadsheet.
                       API.PivotTables.IPivotCell ipivotCell;
                ipivotCell = range.PivotCell;
                return ipivotCell == null || GrapeCity.Spreadsheet.
                       PivotTables.PivotTableHelper.IsEditable(ipivotCell);
            }
            return false;
        }

        /// <summary>
        /// Shows the formula of a drawing object and records the object in formulaSource. Loading
        /// the same object again is skipped unless forceReload is set. Control shapes whose control
        /// supports a linked cell show that reference with a leading '=', so B2 becomes =B2. Other
        /// control shapes and ordinary shapes show their own formula through GetShapeFormula. Cell
        /// notes and objects that are not shapes show empty text.
        /// </summary>
        internal void LoadShapeFormula(object obj, bool forceReload)
        {
            if (!forceReload && formulaSource == obj)
            {
                return;
            }
            string ba;
            GrapeCity.Spreadsheet.FormControls.
                             ControlShape controlShape =
                                          obj as GrapeCity.Spreadsheet.FormControls.
                             ControlShape;
            if (controlShape == null)
            {
                GrapeCity.Spreadsheet.Drawing.
                       Shape shape;
                shape = obj as GrapeCity.Spreadsheet.Drawing.
                             Shape;
                if (shape != null)
                {
                    if (shape.Type != GrapeCity.Spreadsheet.
                                                       Drawing.ShapeType.CellNote)
                    {
                        ba = GetShapeFormula(obj as GrapeCity.Spreadsheet.
                                     Drawing.IShape);
                    }
                    else
                    {
                        ba = "";
                    }
                }
                else
                {
                    ba = "";
                }
            }
            else if (!controlShape.Control.
                                     IsLinkedCellSupported())
            {
                ba = GetShapeFormula(obj as GrapeCity.Spreadsheet.
                                     Drawing.IShape);
            }
            else
            {
                ba = controlShape.ControlFormat.
                                     LinkedCell;
                if (!string.IsNullOrEmpty(ba))
                {
                    ba = "=" + ba;
                }
            }
            // Clearing the edit indexes to -1 detaches the box from any cell position; the text
            // colour is then set to black.
            editRowIndex = -1;
            editColumnIndex = -1;
            formulaSource = obj;
            FormulaTextBox.SetFormulaText(ba, false, true);
            SetFormulaTextColor(Color.Black);
        }


        /// <summary>
        /// Returns the shape's formula with a leading '=', or an empty string when it has none;
        /// SUM(A1:A3) becomes =SUM(A1:A3).
        /// </summary>
        string GetShapeFormula(
            GrapeCity.Spreadsheet.Drawing.
            IShape shape
            )
        {
            string formula =
                 shape.Formula;
            if (!string.IsNullOrEmpty(formula))
            {
                formula = "=" + formula;
            }
            else
            {
                formula = "";
            }
            return formula;
        }
        /// <summary>
        /// Passes row and column straight to SyncFormulaTextBox with false as the third argument.
        /// UpdateFormulaTextBox, by contrast, converts view indexes to model indexes first and
        /// passes true.
        /// </summary>
        void ShowFormulaAt(int row, int column)
        {
            SyncFormulaTextBox(row, column, false);
        }

        #endregion
    }
}
