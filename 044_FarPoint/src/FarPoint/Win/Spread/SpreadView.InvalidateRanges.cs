/*
 * Turns a changed cell range into repaint requests on the spread control. Each method maps a
 * row/column range onto the pixel segments and bands of every viewport, where -1 means the whole
 * axis. It then builds rectangles and either passes them to spreadControl.Invalidate or, on the
 * header and footer paths when collectDirtyRects is set, queues them through AddDirtyRect. Body
 * ranges pass through a chain of overloads into InvalidateRangeInternal, which uses FindRowRange
 * and FindColumnRange to locate the edge segments and may widen the columns through
 * ExpandForDiagonalLines. Chart shapes, an open editor and a drop-down button that overlap a
 * repainted rectangle are invalidated as well.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Repaints column header cells in the given range for each column viewport from -1 through
        /// layout.RowCount. Row extents come from GetRowSegments and column extents from
        /// GetColumnPane for that viewport. Each rectangle is clipped to the viewport's header area
        /// before it is invalidated or queued in PendingHeaderRects.
        /// </summary>
        protected internal void InvalidateColumnHeaderCells(int row, int column, int rowCount, int columnCount)
        {
            // Any of these states suppresses the repaint entirely, and nothing is queued in the
            // dirty-rectangle lists either.
            if (this.LayoutSuspended || this.invalidationDeferred || this.pendingSheet != null)
            {
                return;
            }

            // Band and segment lookups below need the per-pane caches; until both exist the method
            // returns without painting anything.
            if (this.paneBlocks == null || this.columnBandsByPane == null)
                return;
            // A hidden control, or a sheet that is in the middle of a redraw, gets no
            // invalidation.
            SheetView activeSheetView = this.GetSheetView();
            if (activeSheetView == null || this.spreadControl == null || !this.spreadControl.Visible || activeSheetView.isRedrawing)
                return;
            // Row segments give the vertical Origin and Size of each header row. An empty list
            // means no row is laid out, so there is nothing to repaint.
            SegmentList rowModel = this.GetRowSegments(false);
            if (rowModel == null || rowModel.Count == 0)
                return;
            // Only layout.RowCount is used from this layout: it is the upper bound of the viewport
            // loop below.
            GridLayout layout = this.GetRowHeaderPane(true);
            // -1 is the whole-axis value: it selects every column header row, starting at row 0.
            if (row == -1)
            {
                row = 0;
                rowCount = activeSheetView.ColumnHeaderRowCount;
            }
            // -1 selects every column of the sheet.
            if (column == -1)
            {
                column = 0;
                columnCount = activeSheetView.ColumnCount;
            }
            else
            {
                // Only the count is capped at ColumnCount, not column + columnCount. For example,
                // column 5 with count 100 on a 20-column sheet gives count 20.
                columnCount = Math.Min(columnCount, activeSheetView.ColumnCount);
            }

            // These margins inflate each rectangle. They stay 0 unless enhanced border collapse is
            // on and the range is non-empty, in which case they become half the size of the
            // range's edge columns and rows.
            int excessivePixelWidth = 0;
            int excessivePixelHeight = 0;

            if (rowCount > 0 && columnCount > 0 && this.spreadControl.UsesEnhancedBorderCollapse())
            {
                // Half the width of the column that FindVisibleColumnBackward returns for the last
                // column of the range. For example, a 64-pixel column gives 32.
                excessivePixelWidth = activeSheetView.GetColumnWidth(this.FindVisibleColumnBackward(column + columnCount - 1, false, false)) / 2;

                // Half the width of the column that GetVisibleColumnIndex returns for the first
                // column. The larger of the two halves becomes the horizontal margin.
                int prevWidth = activeSheetView.GetColumnWidth(this.GetVisibleColumnIndex(column, false, false)) / 2;

                excessivePixelWidth = Math.Max(excessivePixelWidth, prevWidth);

                // The vertical margin starts as half the size of the segment for the first row of
                // the range.
                SheetSegment rm = rowModel.FindSegment(row);
                int ri = row;
                excessivePixelHeight = rm.Size / 2;

                // While that half is 0, the scan moves forward one row at a time but stops at the
                // last row of the range. This way zero-sized rows do not leave the margin at 0.
                while (excessivePixelHeight == 0 && ri < (row + rowCount - 1))
                {
                    rm = rowModel.FindSegment(++ri);
                    excessivePixelHeight = rm.Size / 2;
                }

                // The scan then runs backward from the last row to the first nonzero size, and the
                // larger half wins. For example, row sizes 0, 20, 30 give 10 forward and 15
                // backward, so the margin is 15.
                ri = row + rowCount - 1;
                rm = rowModel.FindSegment(ri);
                int v = rm.Size;

                while (v == 0 && ri > row)
                {
                    rm = rowModel.FindSegment(--ri);
                    v = rm.Size;
                }
                excessivePixelHeight = Math.Max(excessivePixelHeight, v / 2);
            }

            // heightChanged and fr are filled by the resize-zone helpers and live across all
            // viewports and runs. Once heightChanged is true, the span-offset repaint is skipped
            // for the rest of the call, and the last fr keeps being added to later rectangles.
            bool heightChanged = false;
            int fr = 0;

            // cMs holds this viewport's column bands and cv its spanned header cells. rect is the
            // viewport's header area: it starts at GetColumnViewportX, uses the header bottom and
            // height, and clips the left-to-right rectangles.
            for (int vp = -1; vp < layout.RowCount + 1; vp++)
            {
                AxisBandList cMs = this.GetColumnPane(vp, true);
                SpanList2 cv = this.GetColumnHeaderCellPane(vp);
                Rectangle rect = new Rectangle(this.GetColumnViewportX(vp), this.GetColumnHeaderBottom(), this.GetColumnViewportWidth(vp), this.GetColumnHeaderHeight());

                // This finds each run of consecutive row segments whose Index lies in [row, row +
                // rowCount). rmm is the first segment of the run and rms the last.
                for (int rmi = 0; rmi < rowModel.Count; rmi++)
                {
                    SheetSegment rmm = rowModel[rmi];
                    if (row <= rmm.Index && rmm.Index < row + rowCount)
                    {
                        SheetSegment rms = rmm;

                        // The inner loop advances rmi itself, so the outer loop resumes after the
                        // run instead of visiting its segments again.
                        for (; rmi + 1 < rowModel.Count; rmi++)
                        {
                            SheetSegment rmi1 = rowModel[rmi + 1];
                            if (row > rmi1.Index || rmi1.Index >= row + rowCount)
                                break;
                            rms = rmi1;
                        }

                        // The same run detection is applied to the column bands: cm is the first
                        // band inside [column, column + columnCount) and cs the last.
                        for (int cI = 0; cI < cMs.Count; cI++)
                        {
                            AxisBand cm = cMs[cI];
                            if (column <= cm.Index && cm.Index < column + columnCount)
                            {
                                AxisBand cs = cm;
                                for (; cI + 1 < cMs.Count; cI++)
                                {
                                    AxisBand cmsa = cMs[cI + 1];
                                    // A band past the end of the range still joins the run if
                                    // ResizeZeroIndicator is Enhanced and the band's Size is 0.
                                    // Zero-width columns that directly follow the range are
                                    // therefore painted with it.
                                    if (column > cmsa.Index || cmsa.Index >= column + columnCount && (this.ResizeZeroIndicator != ResizeZeroIndicator.Enhanced || cmsa.Size != 0))
                                        break;
                                    cs = cmsa;
                                }

                                // In left-to-right layout cm lies left of cs. The rectangle runs
                                // from cm.Start to the right edge of cs, and from rmm.Origin down
                                // to the bottom of rms.
                                if (this.IsLeftToRight())
                                {
                                    Rectangle r = new Rectangle(cm.Start, rmm.Origin, cs.Start + cs.Size - cm.Start, rms.Origin + rms.Size - rmm.Origin);
                                    r.Inflate(excessivePixelWidth, excessivePixelHeight);

                                    // AdjustColumnResizeZoneCore returns a left shift in offset
                                    // and extra width in offset2, and may set heightChanged and
                                    // fr. X moves left by offset, the width grows by offset2 and
                                    // the height by fr, and then the rectangle is clipped.
                                    int offset = 0;
                                    int offset2 = 0;
                                    this.AdjustColumnResizeZoneCore(cm, cs, ref offset, ref offset2, activeSheetView, ref heightChanged, ref fr);
                                    r.Width += offset2;
                                    r.X -= offset;
                                    r.Height += fr;

                                    r.Intersect(rect);

                                    // With collectDirtyRects set, the rectangle is added to
                                    // PendingHeaderRects through AddDirtyRect instead of being
                                    // invalidated at once.
                                    if (this.collectDirtyRects)
                                    {
                                        this.AddDirtyRect(ref this.PendingHeaderRects, r);
                                    }
                                    else
                                    {
                                        this.spreadControl.Invalidate(r);
                                    }

                                    // ComputeColumnSpanOffset reports a band offset in skip for
                                    // column cs.Index. When skip is nonzero and cI + skip indexes
                                    // a band in cMs, that band alone is repainted over the same
                                    // rows, after its own resize-zone adjustment.
                                    if (!heightChanged)
                                    {
                                        int skip = 0;
                                        this.ComputeColumnSpanOffset(activeSheetView, cs.Index, -1, ref skip);
                                        if (skip != 0 && cI + skip >= 0 && cI + skip < cMs.Count)
                                        {
                                            var cms = cMs[cI + skip];
                                            offset = 0;
                                            offset2 = 0;
                                            r = new Rectangle(cms.Start, rmm.Origin, cms.Size, rms.Origin + rms.Size - rmm.Origin);
                                            this.AdjustColumnResizeZone(cms, ref offset, ref offset2, activeSheetView, ref heightChanged, ref fr);
                                            r.Width += offset2;
                                            r.X -= offset;
                                            // Inflate(0, fr) moves the top up by fr and adds 2 *
                                            // fr to the height.
                                            r.Inflate(0, fr);
                                            if (this.collectDirtyRects)
                                            {
                                                this.AddDirtyRect(ref this.PendingHeaderRects, r);
                                            }
                                            else
                                            {
                                                this.spreadControl.Invalidate(r);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // In right-to-left layout the bands run the other way.
                                    // cs.Start is the left edge and the width reaches the right
                                    // edge of cm. This rectangle is clipped to rect before the
                                    // resize-zone adjustments are applied.
                                    Rectangle rp = new Rectangle(cs.Start, rmm.Origin, cm.Start + cm.Size - cs.Start, rms.Origin + rms.Size - rmm.Origin);
                                    rp.Inflate(excessivePixelWidth, excessivePixelHeight);
                                    rp.Intersect(rect);

                                    int width = 0;
                                    int width2 = 0;
                                    this.AdjustColumnResizeZoneCore(cm, cs, ref width, ref width2, activeSheetView, ref heightChanged, ref fr);
                                    rp.Width += width2;
                                    rp.X -= width;
                                    rp.Height += fr;
                                    if (this.collectDirtyRects)
                                    {
                                        this.AddDirtyRect(ref this.PendingHeaderRects, rp);
                                    }
                                    else
                                    {
                                        this.spreadControl.Invalidate(rp);
                                    }

                                    if (!heightChanged)
                                    {
                                        int skip = 0;
                                        this.ComputeColumnSpanOffset(activeSheetView, cs.Index, -1, ref skip);
                                        if (skip != 0 && cI + skip >= 0 && cI + skip < cMs.Count)
                                        {
                                            var cms = cMs[cI + skip];
                                            width = 0;
                                            width2 = 0;
                                            rp = new Rectangle(cms.Start, rmm.Origin, cms.Size, rms.Origin + rms.Size - rmm.Origin);
                                            this.AdjustColumnResizeZone(cms, ref width, ref width2, activeSheetView, ref heightChanged, ref fr);
                                            rp.Width += width2;
                                            rp.X -= width;
                                            rp.Inflate(0, fr);
                                            if (this.collectDirtyRects)
                                            {
                                                this.AddDirtyRect(ref this.PendingHeaderRects, rp);
                                            }
                                            else
                                            {
                                                this.spreadControl.Invalidate(rp);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Spanned header cells whose Row and Column lie in the range are repainted at
                // their full span bounds, which may reach past the range. The rectangle is built
                // through RectangleClamp.CreateClampedRectangle.
                for (int sh = 0; sh < cv.Count; sh++)
                {
                    CellSpan sp = cv[sh];
                    if (row <= sp.Row && sp.Row < row + rowCount && column <= sp.Column && sp.Column < column + columnCount)
                    {
                        Rectangle r = RectangleClamp.CreateClampedRectangle(sp.Left, sp.Top, sp.Width, sp.Height);
                        if (this.collectDirtyRects)
                        {
                            this.AddDirtyRect(ref this.PendingHeaderRects, r);
                        }
                        else
                        {
                            this.spreadControl.Invalidate(r);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repaints column footer cells with the same run detection and margins as the header path.
        /// -1 for row selects every footer row. Row extents come from GetColumnSegments and spans
        /// from GetRowHeaderCellRow. An explicit columnCount is used as given, and no clipping to a
        /// viewport rectangle is applied.
        /// </summary>
        protected internal void InvalidateColumnFooterCells(int row, int column, int rowCount, int columnCount)
        {
            // Suspended layout, deferred invalidation or a pending sheet suppresses the repaint.
            if (LayoutSuspended || invalidationDeferred || this.pendingSheet != null)
            {
                return;
            }

            // The pane caches are required for every band lookup below.
            if (this.paneBlocks == null || this.columnBandsByPane == null)
                return;

            SheetView activeSheetView = this.GetSheetView();
            if (activeSheetView == null || this.spreadControl == null || !this.spreadControl.Visible || activeSheetView.isRedrawing)
                return;
            // An empty segment list means there is nothing laid out to repaint.
            SegmentList rowModel = this.GetColumnSegments(false);
            if (rowModel == null || rowModel.Count == 0)
                return;
            GridLayout layout = this.GetRowHeaderPane(true);
            // -1 selects all ColumnFooterRowCount footer rows, starting at row 0.
            if (row == -1)
            {
                row = 0;
                rowCount = activeSheetView.ColumnFooterRowCount;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = activeSheetView.ColumnCount;
            }

            int excessivePixelWidth = 0;
            int excessivePixelHeight = 0;

            // The margins use the same half-size rules as the header path: the larger half of the
            // two edge column widths, and the first nonzero row size scanned from each end.
            if (this.spreadControl.UsesEnhancedBorderCollapse())
            {
                excessivePixelWidth = activeSheetView.GetColumnWidth(this.FindVisibleColumnBackward(column + columnCount - 1, false, false)) / 2;

                int prevWidth = activeSheetView.GetColumnWidth(this.GetVisibleColumnIndex(column, false, false)) / 2;

                excessivePixelWidth = Math.Max(excessivePixelWidth, prevWidth);

                SheetSegment rm = rowModel.FindSegment(row);
                int ri = row;
                excessivePixelHeight = rm.Size / 2;

                while (excessivePixelHeight == 0 && ri < (row + rowCount - 1))
                {
                    rm = rowModel.FindSegment(++ri);
                    excessivePixelHeight = rm.Size / 2;
                }

                ri = row + rowCount - 1;
                rm = rowModel.FindSegment(ri);
                int v = rm.Size;

                while (v == 0 && ri > row)
                {
                    rm = rowModel.FindSegment(--ri);
                    v = rm.Size;
                }
                excessivePixelHeight = Math.Max(excessivePixelHeight, v / 2);
            }

            // heightChanged persists across viewports and runs, so once it becomes true, no later
            // span-offset repaint happens in this call.
            bool heightChanged = false;

            // The viewport loop is the same as in the header path. cv holds the spanned cells
            // checked at the end of each viewport.
            for (int vp = -1; vp < layout.RowCount + 1; vp++)
            {
                AxisBandList cMs = this.GetColumnPane(vp, true);
                SpanList2 cv = this.GetRowHeaderCellRow(vp);

                for (int rmi = 0; rmi < rowModel.Count; rmi++)
                {
                    SheetSegment rmm = rowModel[rmi];
                    if (row <= rmm.Index && rmm.Index < row + rowCount)
                    {
                        SheetSegment rms = rmm;

                        // This extends the run of row segments that lie inside the range. It
                        // advances rmi, so the outer loop continues after the run.
                        for (; rmi + 1 < rowModel.Count; rmi++)
                        {
                            SheetSegment r = rowModel[rmi + 1];
                            if (row > r.Index || r.Index >= row + rowCount)
                                break;
                            rms = r;
                        }

                        for (int cI = 0; cI < cMs.Count; cI++)
                        {
                            AxisBand cm = cMs[cI];
                            if (column <= cm.Index && cm.Index < column + columnCount)
                            {
                                AxisBand cs = cm;
                                // Zero-size bands after the range join the run when
                                // ResizeZeroIndicator is Enhanced, as in the header path.
                                for (; cI + 1 < cMs.Count; cI++)
                                {
                                    AxisBand cmsa = cMs[cI + 1];
                                    if (column > cmsa.Index || cmsa.Index >= column + columnCount && (this.ResizeZeroIndicator != ResizeZeroIndicator.Enhanced || cmsa.Size != 0))
                                        break;
                                    cs = cmsa;
                                }

                                // fr is reset for each column run. On this path it is only passed
                                // through to the resize-zone helpers, and no rectangle is grown by
                                // it.
                                int fr = 0;

                                if (this.IsLeftToRight())
                                {
                                    // The left-to-right rectangle spans from cm.Start to the right
                                    // edge of cs and covers rows rmm through rms, inflated by the
                                    // border-collapse margins.
                                    Rectangle r = new Rectangle(cm.Start, rmm.Origin, cs.Start + cs.Size - cm.Start, rms.Origin + rms.Size - rmm.Origin);
                                    r.Inflate(excessivePixelWidth, excessivePixelHeight);

                                    int offset = 0;
                                    int offset2 = 0;
                                    this.AdjustColumnResizeZoneCore(cm, cs, ref offset, ref offset2, activeSheetView, ref heightChanged, ref fr);
                                    r.Width += offset2;
                                    r.X -= offset;

                                    // When collecting, the main rectangle is queued in
                                    // PendingBodyRects.
                                    if (this.collectDirtyRects)
                                    {
                                        this.AddDirtyRect(ref this.PendingBodyRects, r);
                                    }
                                    else
                                    {
                                        this.spreadControl.Invalidate(r);
                                    }

                                    // As in the header path, ComputeColumnSpanOffset can name one
                                    // more band in cMs to repaint over the same rows.
                                    if (!heightChanged)
                                    {
                                        int skip = 0;
                                        this.ComputeColumnSpanOffset(activeSheetView, cs.Index, -1, ref skip);
                                        if (skip != 0 && cI + skip >= 0 && cI + skip < cMs.Count)
                                        {
                                            var cms = cMs[cI + skip];
                                            offset = 0;
                                            offset2 = 0;
                                            r = new Rectangle(cms.Start, rmm.Origin, cms.Size, rms.Origin + rms.Size - rmm.Origin);
                                            this.AdjustColumnResizeZone(cms, ref offset, ref offset2, activeSheetView, ref heightChanged, ref fr);
                                            r.Width += offset2;
                                            r.X -= offset;
                                            if (this.collectDirtyRects)
                                            {
                                                this.AddDirtyRect(ref this.PendingHeaderRects, r);
                                            }
                                            else
                                            {
                                                this.spreadControl.Invalidate(r);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // In right-to-left layout cs is the leftmost band, so the
                                    // rectangle starts at cs.Start and ends at the right edge of
                                    // cm.
                                    Rectangle rp = new Rectangle(cs.Start, rmm.Origin, cm.Start + cm.Size - cs.Start, rms.Origin + rms.Size - rmm.Origin);
                                    rp.Inflate(excessivePixelWidth, excessivePixelHeight);

                                    int width = 0;
                                    int width2 = 0;
                                    this.AdjustColumnResizeZoneCore(cm, cs, ref width, ref width2, activeSheetView, ref heightChanged, ref fr);
                                    rp.Width += width2;
                                    rp.X -= width;

                                    if (this.collectDirtyRects)
                                    {
                                        this.AddDirtyRect(ref this.PendingBodyRects, rp);
                                    }
                                    else
                                    {
                                        this.spreadControl.Invalidate(rp);
                                    }

                                    if (!heightChanged)
                                    {
                                        int skip = 0;
                                        this.ComputeColumnSpanOffset(activeSheetView, cs.Index, -1, ref skip);
                                        if (skip != 0 && cI + skip >= 0 && cI + skip < cMs.Count)
                                        {
                                            var cms = cMs[cI + skip];
                                            width = 0;
                                            width2 = 0;
                                            rp = new Rectangle(cms.Start, rmm.Origin, cms.Size, rms.Origin + rms.Size - rmm.Origin);
                                            this.AdjustColumnResizeZone(cms, ref width, ref width2, activeSheetView, ref heightChanged, ref fr);
                                            rp.Width += width2;
                                            rp.X -= width;
                                            if (this.collectDirtyRects)
                                            {
                                                this.AddDirtyRect(ref this.PendingHeaderRects, rp);
                                            }
                                            else
                                            {
                                                this.spreadControl.Invalidate(rp);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Spanned cells whose Row and Column lie in the range are repainted at their full
                // clamped bounds, and queued in PendingBodyRects when collecting.
                for (int cI = 0; cI < cv.Count; cI++)
                {
                    CellSpan cF = cv[cI];
                    if (row <= cF.Row && cF.Row < row + rowCount && column <= cF.Column && cF.Column < column + columnCount)
                    {
                        Rectangle r = RectangleClamp.CreateClampedRectangle(cF.Left, cF.Top, cF.Width, cF.Height);
                        if (this.collectDirtyRects)
                        {
                            this.AddDirtyRect(ref this.PendingBodyRects, r);
                        }
                        else
                        {
                            this.spreadControl.Invalidate(r);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repaints the area around the active cell: rows from the active row - 1 to the active row
        /// + 1, and in cell mode also one column to either side. The searches start at those
        /// indexes and look for visible rows and columns. Returns at once without RootContainer or
        /// an active sheet.
        /// </summary>
        internal void InvalidateActiveCells()
        {
            if (this.RootContainer == null)
                return;
            var activeSheetView = this.GetSheetView();
            if (activeSheetView != null)
            {
                // Row selection applies in RowMode. It also applies in any mode other than Normal
                // and ReadOnly, provided the selection unit is not Column. In that case whole rows
                // are repainted in every column viewport.
                bool usingRowSelection = activeSheetView.EffectiveOperationMode == OperationMode.RowMode ||
                    (activeSheetView.EffectiveSelectionUnit != SelectionUnit.Column && activeSheetView.EffectiveOperationMode != OperationMode.Normal &&
                    activeSheetView.EffectiveOperationMode != OperationMode.ReadOnly);
                if (usingRowSelection)
                {
                    // row comes from FindVisibleRowBackward on ActiveRowIndex - 1, never below 0,
                    // and row2 from FindVisibleRowForward on ActiveRowIndex + 1, never above
                    // RowCount - 1. For example, active row 5 starts the searches at rows 4 and 6.
                    int row = this.FindVisibleRowBackward(Math.Max(0, activeSheetView.ActiveRowIndex - 1), false);
                    int row2 = this.FindVisibleRowForward(Math.Min(activeSheetView.RowCount - 1, activeSheetView.ActiveRowIndex + 1), false);
                    // Nothing is invalidated when the searches return row2 before row.
                    if (row2 >= row)
                    {
                        int vpCnt = this.GetColumnViewportCount();
                        // i runs from -1 to vpCnt - 1, or up to vpCnt when
                        // FrozenTrailingColumnCount is nonzero. Each pass repaints the rows
                        // between the viewport's left and right columns, and the row header cells
                        // for those rows.
                        for (int i = -1; i <= (vpCnt - ((activeSheetView.FrozenTrailingColumnCount == 0) ? 1 : 0)); i++)
                        {
                            int column = this.GetViewportLeftColumn(i);
                            this.InvalidateRange(row, column, row2 - row + 1, this.GetViewportRightColumn(i) - column + 1, true);
                            this.InvalidateRowHeaderCells(row, -1, row2 - row + 1, -1);
                        }
                    }
                }
                else
                {
                    // Cell mode builds a block from the visible neighbours on each side of the
                    // active row and column. For example, active cell (5, 3) starts the searches
                    // at rows 4 and 6 and columns 2 and 4.
                    int row = this.FindVisibleRowBackward(Math.Max(0, activeSheetView.ActiveRowIndex - 1), false);
                    int column = this.FindVisibleColumnBackward(Math.Max(0, activeSheetView.ActiveColumnIndex - 1), false, false);
                    int row2 = this.FindVisibleRowForward(Math.Min(activeSheetView.RowCount - 1, activeSheetView.ActiveRowIndex + 1), false);
                    int column2 = this.GetVisibleColumnIndex(Math.Min(activeSheetView.ColumnCount - 1, activeSheetView.ActiveColumnIndex + 1), false, false);
                    // The block is repainted only when both searches return ends in ascending
                    // order.
                    if (row2 >= row && column2 >= column)
                        this.InvalidateRange(row, column, row2 - row + 1, column2 - column + 1, true);
                }
            }
        }

        /// <summary>
        /// Invalidates every chart shape whose zoomed rectangle, grown by its outline thickness
        /// plus 10, intersects bounds. Each hit also repaints the other charts that overlap the
        /// grown rectangle. A thickness of -1 counts as 1, and shapes whose thickness is then 0 or
        /// less are skipped.
        /// </summary>
        private void InvalidateChartShapes(SheetView sheet, Rectangle bounds)
        {
            foreach (FarPoint.Win.Spread.DrawingSpace.PSObject cShape in sheet.DrawingContainer.ContainedObjects)
            {
                if (cShape is FarPoint.Win.Spread.Chart.ChartShape)
                {
                    // ShapeOutlineThickness is truncated to int before the checks.
                    int outlineThickness = (int)((FarPoint.Win.Spread.Chart.ChartShape)cShape).ShapeOutlineThickness;
                    outlineThickness = outlineThickness == -1 ? 1 : outlineThickness;

                    if (outlineThickness > 0)
                    {
                        // For example, a thickness of 2 becomes 12, so a 100x50 rectangle grows to
                        // 124x74 around the same centre.
                        outlineThickness += 10;
                        // Rectangle.Round turns the floating-point zoomed rectangle into whole
                        // pixels before it is inflated and tested.
                        Rectangle r = Rectangle.Round(cShape.ZoomedRectangle);
                        r.Inflate(outlineThickness, outlineThickness);
                        if (bounds.IntersectsWith(r))
                        {
                            cShape.InvalidateBounds(r);
                            this.InvalidateOverlappingShapes(sheet, cShape, r);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks DrawingContainer and ContainedObjects for null and emptiness.
        /// InvalidateChartShapes and InvalidateOverlappingShapes then iterate ContainedObjects
        /// without checking again.
        /// </summary>
        internal void InvalidateDrawingObjects(SheetView sheet, Rectangle bounds)
        {
            if (sheet.DrawingContainer != null && sheet.DrawingContainer.ContainedObjects != null && sheet.DrawingContainer.ContainedObjects.Count > 0)
            {
                this.InvalidateChartShapes(sheet, bounds);
            }
        }

        /// <summary>
        /// Second pass over the other chart shapes. It uses GetClientRectangle rather than the
        /// zoomed rectangle, applies no -1 mapping, and needs a thickness above 1. It only
        /// invalidates and does not search further, so only shapes that directly overlap bounds are
        /// repainted.
        /// </summary>
        private void InvalidateOverlappingShapes(SheetView sheet, FarPoint.Win.Spread.DrawingSpace.PSObject shape, Rectangle bounds)
        {
            foreach (FarPoint.Win.Spread.DrawingSpace.PSObject cShape in sheet.DrawingContainer.ContainedObjects)
            {
                if ((cShape is FarPoint.Win.Spread.Chart.ChartShape) && shape != cShape)
                {
                    int outlineThickness = (int)((FarPoint.Win.Spread.Chart.ChartShape)cShape).ShapeOutlineThickness;
                    if (outlineThickness > 1)
                    {
                        outlineThickness += 10;
                        Rectangle r = cShape.GetClientRectangle();
                        r.Inflate(outlineThickness, outlineThickness);
                        if (bounds.IntersectsWith(r))
                        {
                            cShape.InvalidateBounds(r);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always repaints: equivalent to InvalidateRange with repaint true.
        /// </summary>
        protected internal void InvalidateCells(int row, int column, int rowCount, int columnCount)
        {
            this.InvalidateRange(row, column, rowCount, columnCount, true);
        }

        /// <summary>
        /// With repaint false, InvalidateRangeInternal invalidates the whole visible control
        /// instead of computing rectangles.
        /// </summary>
        internal void InvalidateRange(int row, int column, int rowCount, int columnCount, bool repaint)
        {
            this.InvalidateRangeWithFlags(row, column, rowCount, columnCount, repaint, false);
        }

        /// <summary>
        /// fullPreviewRow asks for the preview row to be painted across the full viewport width.
        /// Padding defaults to 0 here.
        /// </summary>
        internal void InvalidateRangeWithFlags(int row, int column, int rowCount, int columnCount, bool repaint, bool fullPreviewRow)
        {
            this.InvalidateRangeWithPadding(row, column, rowCount, columnCount, repaint, fullPreviewRow, 0, 0);
        }

        /// <summary>
        /// The padding inflates each rectangle on both sides. The -2 viewport arguments select
        /// every row and column viewport.
        /// </summary>
        internal void InvalidateRangeWithPadding(int row, int column, int rowCount, int columnCount, bool repaint, bool fullPreviewRow, int paddingX, int paddingY)
        {
            this.InvalidateRangeInternal(-2, -2, row, column, rowCount, columnCount, repaint, fullPreviewRow, paddingX, paddingY);
        }

        /// <summary>
        /// Limits the repaint to one row viewport and one column viewport, with the cell range
        /// taken from reference, and always repaints.
        /// </summary>
        internal void InvalidateReference(int rowViewport, int columnViewport, GrapeCity.Spreadsheet.Reference reference)
        {
            this.InvalidateRangeInternal(rowViewport, columnViewport, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount, true, false, 0, 0);
        }

        /// <summary>
        /// For each selected row viewport, binary searches find the range's first and last row
        /// segments, and for each selected column viewport its first and last bands. One rectangle
        /// spanning them is invalidated, grown by gridline shadow and padding and trimmed by
        /// leading viewport offsets. Cached span cells that intersect the range follow. A viewport
        /// value of -2 selects all viewports.
        /// </summary>
        internal void InvalidateRangeInternal(int rowViewport, int columnViewport, int row, int column, int rowCount, int columnCount, bool repaint, bool fullPreviewRow, int paddingX, int paddingY)
        {
            if (this.LayoutSuspended || this.invalidationDeferred || this.pendingSheet != null)
            {
                return;
            }

            if (repaint)
            {
                SheetView activeSheetView;
                if (this.spreadControl == null || !this.spreadControl.Visible || ((activeSheetView = this.GetSheetView()) == null))
                    return;
                // Without the pane caches exact rectangles cannot be computed, so the whole
                // control is repainted instead.
                if (this.paneBlocks == null || this.columnBandsByPane == null)
                {
                    this.spreadControl.Invalidate();
                    return;
                }

                GridLayout layout = this.GetRowHeaderPane(true);
                // In collapsed mode the rectangle is extended by the vertical gridline's
                // GetRightThickness on the left side in left-to-right layout, or on the right side
                // in right-to-left layout, and by the top thickness above. Each of these is at
                // least 1 pixel. In separate mode all three are 0.
                bool isBorderCollapsedV = (this.borderCollapseMode != BorderCollapse.Separate);
                int verticalGridLineWidth = (this.IsRightToLeft() ? activeSheetView.VerticalGridLine.GetRightThickness() : activeSheetView.VerticalGridLine.GetLeftThickness());
                int verticalGridLineRightWidth = (this.IsRightToLeft() ? activeSheetView.VerticalGridLine.GetLeftThickness() : activeSheetView.VerticalGridLine.GetRightThickness());
                int horizontalGridLineHeight = activeSheetView.HorizontalGridLine.GetTopThickness();
                int horizontalGridLineBottomHeight = activeSheetView.HorizontalGridLine.GetBottomThickness();
                int leftShadowWidth = (!(isBorderCollapsedV && !this.IsRightToLeft()) ? 0 : (verticalGridLineRightWidth == 0 ? 1 : verticalGridLineRightWidth));
                int rightShadowWidth = (!(isBorderCollapsedV && this.IsRightToLeft()) ? 0 : (verticalGridLineWidth == 0 ? 1 : verticalGridLineWidth));
                int topShadowWidth = (!isBorderCollapsedV ? 0 : (horizontalGridLineHeight == 0 ? 1 : horizontalGridLineHeight));

                // -1 selects every row of the sheet.
                if (row == -1)
                {
                    row = 0;
                    rowCount = activeSheetView.RowCount;
                }
                // -1 selects every column of the sheet.
                if (column == -1)
                {
                    column = 0;
                    columnCount = activeSheetView.ColumnCount;
                }
                // end and right2 are exclusive bounds. For example, row 3 with rowCount 2 gives
                // end 5.
                int end = row + rowCount;
                int right2 = column + columnCount;

                // With enhanced border collapse, a range at the sheet's first or last row or
                // column gets padding of half that edge row's height or column's width. When a
                // padding is still 0, the range grows by one visible neighbour on each side
                // instead.
                if (rowCount > 0 && columnCount > 0 && this.spreadControl.UsesEnhancedBorderCollapse())
                {
                    if (row == 0)
                    {
                        paddingY = Math.Max(paddingY, activeSheetView.GetRowHeight(FindVisibleRowForward(row, false)) / 2);
                    }

                    if (end == activeSheetView.RowCount)
                    {
                        int ss = activeSheetView.GetRowHeight(FindVisibleRowBackward(end - 1, false)) / 2;
                        paddingY = Math.Max(paddingY, ss);
                    }

                    if (paddingY == 0)
                    {
                        // For example, rows 4–5 (end 6) become row 3 and end 7 when the searches
                        // return 3 and 6. The results are clamped to 0 and to RowCount.
                        row = Math.Max(0, FindVisibleRowBackward(row - 1, false));
                        end = Math.Min(activeSheetView.RowCount - 1, FindVisibleRowForward(end, false)) + 1;
                    }

                    if (column == 0)
                    {
                        paddingX = Math.Max(paddingX, activeSheetView.GetColumnWidth(this.GetVisibleColumnIndex(column, false, false)) / 2);
                    }

                    if (right2 == activeSheetView.ColumnCount)
                        paddingX = Math.Max(paddingX, activeSheetView.GetColumnWidth(this.FindVisibleColumnBackward(right2 - 1, false, false)) / 2);

                    if (paddingX == 0)
                    {
                        // The columns are widened the same way as the rows: column is clamped to
                        // 0, and right2 to ColumnCount.
                        column = Math.Max(0, this.FindVisibleColumnBackward(column - 1, false, false));
                        right2 = Math.Min(activeSheetView.ColumnCount - 1, this.GetVisibleColumnIndex(right2, false, false)) + 1;
                    }
                }

                // An open editor whose cell lies inside the range is repainted at its own bounds.
                // Here end and right2 themselves also count as inside.
                if (this.ActiveEditStateValue != null && this.ActiveEditStateValue.HasFields && (row <= this.ActiveEditStateValue.rowIndex && this.ActiveEditStateValue.rowIndex <= end) && (column <= this.ActiveEditStateValue.columnIndex && right2 >= this.ActiveEditStateValue.columnIndex))
                {
                    this.spreadControl.Invalidate(this.ActiveEditStateValue.bounds);
                }

                // rmds is indexed by row viewport + 1 and cmds by column viewport + 1, so viewport
                // -1 lands in slot 0. Slots of viewports that were not requested stay null.
                SegmentList[] rmds = new SegmentList[layout.ColumnCount + 2];
                AxisBandList[] cmds = new AxisBandList[layout.RowCount + 2];

                for (int xi = -1; xi < layout.ColumnCount + 1; xi++)
                {
                    if (rowViewport == -2 || xi == rowViewport)
                    {
                        rmds[xi + 1] = this.GetRowPane(xi, true);
                    }
                }

                for (int yi = -1; yi <= layout.RowCount; yi++)
                {
                    if (columnViewport == -2 || yi == columnViewport)
                    {
                        var cms = this.GetColumnPane(yi, true);
                        cmds[yi + 1] = cms;
                    }
                }
                // The original column range is kept because ExpandForDiagonalLines may widen it
                // for one row viewport, and each viewport restarts from these values. right2 only
                // grows across viewports.
                int ocol = column;
                int ocolCount = columnCount;

                for (int xi = -1; xi < layout.ColumnCount + 1; xi++)
                {
                    if (rowViewport == -2 || xi == rowViewport)
                    {
                        int trow = row;
                        int tRowCount = rowCount;

                        SegmentList rmd = rmds[xi + 1];
                        column = ocol;
                        columnCount = ocolCount;
                        this.ExpandForDiagonalLines(activeSheetView, layout, rmd, xi, row, ref column, rowCount, ref columnCount);
                        right2 = Math.Max(right2, column + columnCount);

                        // With vertical padding, if the range ends exactly at this viewport's
                        // first row segment, a one-row range at that segment is set up for the
                        // recursive call below.
                        if (paddingY > 0)
                        {
                            if (rmd.Count > 0 && row + rowCount == rmd[0].Index && row + rowCount == rmd[0].Index)
                            {
                                trow = rmd[0].Index;
                                tRowCount = 1;
                            }
                        }

                        int left = column;
                        int width = columnCount;

                        SheetSegment rm1 = null;
                        SheetSegment rm2 = null;

                        // With vertical padding the row search widens by one index on each side.
                        // FindRowRange takes an inclusive last index, hence r2 - 1. For example,
                        // row 4 and end 6 search rows 3 to 6.
                        int r1 = row;
                        int r2 = end;
                        if (paddingY > 0)
                        {
                            r1--;
                            r2++;
                        }

                        if (this.FindRowRange(rmd, r1, r2 - 1, ref rm1, ref rm2))
                        {
                            for (int yi = -1; yi <= layout.RowCount; yi++)
                            {
                                if (columnViewport == -2 || yi == columnViewport)
                                {
                                    var cms = cmds[yi + 1];
                                    // width2 is the viewport width, which is used when the preview
                                    // row is painted at full width.
                                    int width2 = this.GetViewportWidth(yi, true);

                                    AxisBand cm1 = null;
                                    AxisBand cm2 = null;

                                    int left2 = column;
                                    int right3 = right2;
                                    // With horizontal padding the column search widens by one
                                    // index on each side.
                                    if (paddingX > 0)
                                    {
                                        left2--;
                                        right3++;
                                    }

                                    if (this.FindColumnRange(cms, left2, right3, ref cm1, ref cm2))
                                    {
                                        Rectangle r3 = Rectangle.Empty;

                                        // The whole preview row is painted when preview rows are
                                        // visible and either fullPreviewRow is set or the range
                                        // starts at the preview row's column.
                                        bool wholePreviewRow = activeSheetView.PreviewRowInfo.Visible && (fullPreviewRow || column == activeSheetView.PreviewRowInfo.ColumnIndex);

                                        // The left-to-right rectangle runs from cm1 to the right
                                        // edge of cm2, plus the shadows. For example, cm1.Start
                                        // 100, cm2 at 180 with size 60 and a left shadow of 1 give
                                        // X 99 and width 141. Rows run from rm1 through rm2,
                                        // including rm2.Extra when preview rows show.
                                        if (!this.IsRightToLeft())
                                        {
                                            if (wholePreviewRow)
                                            {
                                                r3 = new Rectangle(cms[0].Start - leftShadowWidth, rm1.Origin - topShadowWidth, width2, rm2.Origin + rm2.Size + rm2.Extra - rm1.Origin + topShadowWidth);
                                            }
                                            else
                                            {
                                                r3 = new Rectangle(cm1.Start - leftShadowWidth, rm1.Origin - topShadowWidth, cm2.Start + cm2.Size - cm1.Start + leftShadowWidth + rightShadowWidth, rm2.Origin + rm2.Size - rm1.Origin + topShadowWidth + (activeSheetView.PreviewRowInfo.Visible ? rm2.Extra : 0));
                                            }
                                        }
                                        else
                                        {
                                            // In right-to-left layout cm2 is leftmost. The
                                            // full-width preview rectangle is aligned to the right
                                            // edge of the first band.
                                            if (wholePreviewRow)
                                            {
                                                r3 = new Rectangle((cms[0].Start + cms[0].Size - width2) - leftShadowWidth, rm1.Origin - topShadowWidth, width2, rm2.Origin + rm2.Size + rm2.Extra - rm1.Origin + topShadowWidth);
                                            }
                                            else
                                            {
                                                r3 = new Rectangle(cm2.Start - leftShadowWidth, rm1.Origin - topShadowWidth, cm1.Start + cm1.Size - cm2.Start + leftShadowWidth + rightShadowWidth, rm2.Origin + rm2.Size - rm1.Origin + topShadowWidth + (activeSheetView.PreviewRowInfo.Visible ? rm2.Extra : 0));
                                            }
                                        }

                                        if (r3 != Rectangle.Empty)
                                        {
                                            if (paddingX != 0 || paddingY != 0)
                                            {
                                                r3.Inflate(paddingX, paddingY);
                                            }

                                            // When the range starts at the viewport's first band,
                                            // a positive GetViewportLeftOffset is cut from the
                                            // left edge. This is skipped when horizontal child
                                            // relations exist, unless frozenEdgeMode is Top.
                                            if (!this.HasHorizontalChildRelations() || this.frozenEdgeMode == DragEdge.Top)
                                            {
                                                if (cm1 == cms[0])
                                                {
                                                    int offset = this.GetViewportLeftOffset(yi);
                                                    if (offset > 0)
                                                    {
                                                        r3.X += offset;
                                                        r3.Width -= offset;
                                                    }
                                                }
                                            }

                                            // The top edge is trimmed the same way by
                                            // GetViewportTopOffset when the range starts at the
                                            // first row segment.
                                            if (!this.HasVerticalChildRelations() || this.frozenEdgeMode == DragEdge.Top)
                                            {
                                                if (rm1 == rmd[0])
                                                {
                                                    int offset = this.GetViewportTopOffset(xi);
                                                    if (offset > 0)
                                                    {
                                                        r3.Y += offset;
                                                        r3.Height -= offset;
                                                    }
                                                }
                                            }

                                            // An overlapping editor is repainted at its own
                                            // bounds. Otherwise a non-empty drop-down button that
                                            // overlaps the rectangle is repainted.
                                            if (this.ActiveEditStateValue != null && this.ActiveEditStateValue.HasFields && r3.IntersectsWith(this.ActiveEditStateValue.bounds))
                                            {
                                                this.spreadControl.Invalidate(this.ActiveEditStateValue.bounds);
                                            }
                                            else if (this.DropDownButton != null)
                                            {
                                                if (!this.DropDownButton.Bounds2.IsEmpty && r3.IntersectsWith(this.DropDownButton.Bounds2))
                                                {
                                                    this.spreadControl.Invalidate(this.DropDownButton.Bounds2);
                                                }
                                            }

                                            this.spreadControl.Invalidate(r3);

                                            // Chart shapes are only invalidated while the
                                            // worksheet has no selected drawing objects.
                                            if (!((GrapeCity.Spreadsheet.Worksheet)activeSheetView.Worksheet).Drawing.ContainsSelectedDrawingObjects)
                                            {
                                                this.InvalidateDrawingObjects(activeSheetView, r3);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // This second pass over the column viewports handles the edge recursion
                        // and cached span cells for the current row viewport.
                        for (int yi = -1; yi <= layout.RowCount; yi++)
                        {
                            if (columnViewport == -2 || yi == columnViewport)
                            {
                                var cms = cmds[yi + 1];
                                // With horizontal padding, if the column range ends exactly at
                                // this viewport's first band, a one-column range at that band is
                                // used.
                                if (paddingX > 0 && cms.Count > 0 && column + columnCount == cms[0].Index && column + columnCount == cms[0].Index)
                                {
                                    left = cms[0].Index;
                                    width = 1;
                                }

                                // The method recurses only for this single viewport pair (xi, yi),
                                // passing the one-row or one-column range set up above with the
                                // same padding.
                                if (trow != row || left != column)
                                {
                                    this.InvalidateRangeInternal(xi, yi, trow, left, tRowCount, width, repaint, fullPreviewRow, paddingX, paddingY);
                                }

                                if (this.cellCache != null)
                                {
                                    // Cached spans for this viewport pair are repainted whenever
                                    // they intersect the range, even if they start outside it.
                                    SpanList2 cs = this.GetCellCache(xi, yi, false);
                                    if (cs != null)
                                    {
                                        for (int sci = 0, fs = cs.Count; sci < fs; sci++)
                                        {
                                            CellSpan sp = cs[sci];
                                            // A span intersects when its start lies inside the
                                            // range or it covers the range's first index, on both
                                            // axes. For example, a span at row 2 with RowCount 3
                                            // covers rows 2–4 and so intersects a range starting
                                            // at row 4.
                                            bool intersects = (row <= sp.Row && sp.Row < end) || sp.Row <= row && row < sp.Row + sp.RowCount;
                                            intersects &= (column <= sp.Column && sp.Column < right2) || sp.Column <= column && column < sp.Column + sp.ColumnCount;
                                            if (intersects)
                                            {
                                                // Span rectangles get the same shadow widths and
                                                // padding as the main rectangle.
                                                Rectangle r3 = new Rectangle(sp.Left - leftShadowWidth, sp.Top - topShadowWidth, sp.Width + leftShadowWidth + rightShadowWidth, sp.Height + topShadowWidth);
                                                if (r3 != Rectangle.Empty)
                                                {
                                                    if (paddingX != 0 || paddingY != 0)
                                                    {
                                                        r3.Inflate(paddingX, paddingY);
                                                    }

                                                    this.spreadControl.Invalidate(r3);
                                                    InvalidateDrawingObjects(activeSheetView, r3);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return;
            }
            // With repaint false the whole control is invalidated, but only while it is visible.
            if (this.spreadControl != null && this.spreadControl.Visible)
            {
                this.spreadControl.Invalidate();
            }
        }

        /// <summary>
        /// Binary search over segments, which must be ordered by ascending Index. It yields the
        /// first segment with Index at least first and, searching from there, the last with Index
        /// at most last. It returns false for an empty list or one lying wholly before first or
        /// after last.
        /// </summary>
        private bool FindRowRange(SegmentList segments, int first, int last, ref SheetSegment firstSegment, ref SheetSegment lastSegment)
        {
            int high = segments.Count - 1;
            if (high < 0)
                return false;
            int low = 0;
            int middle;
            SheetSegment lowSegment = segments[low];
            if (lowSegment.Index > last)
                return false;
            SheetSegment highSegment = segments[high];
            if (highSegment.Index < first)
                return false;
            if (lowSegment.Index < first)
            {
                do
                {
                    // Lower-bound phase, stopping early on an exact match. For example, with
                    // indexes 0, 2, 4, 6, 8 and first 3, it settles on the segment with Index 4.
                    middle = (low + high) / 2;
                    lowSegment = segments[middle];
                    if (lowSegment.Index == first)
                    {
                        high = middle;
                        break;
                    }
                    if (lowSegment.Index < first)
                        low = middle + 1;
                    else
                        high = middle;
                }
                while (low < high);
                // The upper-bound phase starts from the first segment's position rather than from
                // 0.
                firstSegment = segments[high];
                low = high;
                high = segments.Count - 1;
            }
            else
                firstSegment = lowSegment;
            if (highSegment.Index > last)
            {
                do
                {
                    // middle rounds up, so low = middle always makes progress. With the same
                    // indexes and last 7, it settles on Index 6.
                    middle = (low + 1 + high) / 2;
                    highSegment = segments[middle];
                    if (highSegment.Index == last)
                    {
                        low = middle;
                        break;
                    }
                    if (highSegment.Index > last)
                        high = middle - 1;
                    else
                        low = middle;
                }
                while (low < high);
                lastSegment = segments[low];
            }
            else
                lastSegment = highSegment;
            return true;
        }

        /// <summary>
        /// Same two-phase search as FindRowRange, applied to AxisBand indexes.
        /// </summary>
        private bool FindColumnRange(AxisBandList bands, int first, int last, ref AxisBand firstBand, ref AxisBand lastBand)
        {
            int high = bands.Count - 1;
            if (high < 0)
                return false;
            int low = 0;
            int middle;
            AxisBand lowBand = bands[low];
            if (lowBand.Index > last)
                return false;
            AxisBand highBand = bands[high];
            if (highBand.Index < first)
                return false;
            if (lowBand.Index < first)
            {
                do
                {
                    // Lower-bound phase for the first band with Index at least first.
                    middle = (low + high) / 2;
                    lowBand = bands[middle];
                    if (lowBand.Index == first)
                    {
                        high = middle;
                        break;
                    }
                    if (lowBand.Index < first)
                        low = middle + 1;
                    else
                        high = middle;
                }
                while (low < high);
                firstBand = bands[high];
                low = high;
                high = bands.Count - 1;
            }
            else
                firstBand = lowBand;
            if (highBand.Index > last)
            {
                do
                {
                    // Upper-bound phase with middle rounded up, converging on the last band with
                    // Index at most last.
                    middle = (low + 1 + high) / 2;
                    highBand = bands[middle];
                    if (highBand.Index == last)
                    {
                        low = middle;
                        break;
                    }
                    if (highBand.Index > last)
                        high = middle - 1;
                    else
                        low = middle;
                }
                while (low < high);
                lastBand = bands[low];
            }
            else
                lastBand = highBand;
            return true;
        }

        /// <summary>
        /// Sets column to 0 and columnCount to ColumnCount when any requested row laid out in this
        /// viewport has a diagonal line run, in RowRuns or ColumnRuns, within the requested
        /// columns. It changes nothing if the range already spans all columns, diagonal lines are
        /// off, the model is IGroupSupport, a table is being added, there are no rows, or
        /// DiagonalLines is null.
        /// </summary>
        private void ExpandForDiagonalLines(SheetView sheet, GridLayout layout, SegmentList rows, int rowViewport, int row, ref int column, int rowCount, ref int columnCount)
        {
            int segmentCount = 0;
            // segmentCount is assigned inside the condition, so it holds rows.Count whenever the
            // method continues past this check.
            if (column == 0 && columnCount == sheet.ColumnCount || (!sheet.EnableDiagonalLine || sheet.DataModel is IGroupSupport || sheet.isAddingTable || rows == null || (segmentCount = rows.Count) == 0 || this.DiagonalLines == null))
                return;
            TextRotationCache lines = this.GetDiagonalLine(rowViewport);
            if (lines.HasLayout)
            {
                // Only rows that are both requested and laid out are checked. For example, rows
                // 5–9 requested with 7–20 laid out checks rows 7 to 9.
                int firstRow = rows[0].Index;
                int lastRow = rows[segmentCount - 1].Index;
                int lastRequested = row + rowCount - 1;
                if (firstRow <= lastRequested && row <= lastRow)
                {
                    for (int index = Math.Max(row, firstRow), stop = Math.Min(lastRequested, lastRow); index <= stop; index++)
                    {
                        // The first row with a run in the requested columns ends the search and
                        // widens the range to every column.
                        if (lines.RowRuns.FindInRange(index, column, columnCount) != null || lines.ColumnRuns.FindInRange(index, column, columnCount) != null)
                        {
                            column = 0;
                            columnCount = sheet.ColumnCount;
                            return;
                        }
                    }
                }
            }
        }
    }
}
