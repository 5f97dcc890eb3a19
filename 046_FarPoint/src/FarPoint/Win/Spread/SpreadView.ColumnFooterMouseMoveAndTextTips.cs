/*
 * Handles pointer movement over a spreadsheet's column footer and shows or hides the text tips and
 * note tips that go with it. OnColumnFooterMouseMove hit-tests the pointer against column resize
 * handles first and footer cells second, sets the cursor, and repaints the footer column it leaves
 * and the one it enters. Over a cell's note indicator it raises a text-tip fetch request and shows
 * the returned text through ShowTextTip. ShowTextTip and its siblings all go through
 * PositionTextTip, which styles the tooltip window, clamps it into the screen's working area and
 * records it as the root workbook's CurrentTextTip; HideTextTip reverses this and clears the tip
 * tracking fields. LastFooterColumn and LastFooterRow keep the previously hovered footer cell
 * between calls, so only changed columns are repainted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView
	{
        /// <summary>
        /// Centers an item of the given size inside the available pixels that start at origin, and
        /// never returns less than origin. Enhanced header renderers round the half gap up, and
        /// other renderers use integer division, which rounds it down. For example, with available
        /// 11 and size 4 the gap is 7: enhanced renderers return origin + 4 and others return
        /// origin + 3. If size is larger than available, Math.Max clamps the result to origin.
        /// </summary>
        internal static int GetRendererOffset(FarPoint.Win.Spread.CellType.IRenderer renderer, int origin, int available, int size)
		{
			if ((renderer is FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer) || (renderer is FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer))
			{
				return (origin + Math.Max(0, (int) Math.Ceiling((double) (((float) (available - size)) / 2f))));
			}
			return (origin + Math.Max(0, (available - size) / 2));
		}

        /// <summary>
        /// Runs the hit tests in a fixed order of precedence: a resize handle in this pane, then
        /// one in pane -1 (tested only when this is pane 0), then FindColumnResizeHandle, and
        /// finally a footer cell. The first test that matches decides the cursor and the repaint
        /// work. The last branch runs when the pointer is over no handle and no cell. It resets the
        /// footer hover tracking to -1. After any branch, an active cell note is hidden.
        /// </summary>
        internal void OnColumnFooterMouseMove(int columnPane, MouseEventArgs e)
        {
            SheetView sheetView = GetSheetView();

            // Without a sheet there is nothing to hit-test, so the cursor and the repaint state
            // are left unchanged.
            if (sheetView == null)
            {
                return;
            }

            bool protect = ((sheetView.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0);
            // The cursor is replaced only when the legacy Protect flag is set, designer behaviour
            // is enabled, or the sheet is unlocked for column formatting. When none of these
            // holds, a resize hit still updates the footer repaint tracking but keeps the current
            // cursor.
            bool cursorModified = (protect || spreadControl.IsDesignerBehaviorEnabled || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns));

            // Every hit test is computed up front from e.X and e.Y, even though the branches below
            // read only some of them.
            global::BandRange t0;
            t0 = FindRowResizePane(e.Y);
            global::ColumnSegment x0, x1, x2;
            x0 = FindColumnPaneSegment(columnPane, e.X);
            x1 = HitTestColumnResize(columnPane, e.X);
            // Resize handles in pane -1 are tested only when the pointer is in pane 0, and they
            // are used only if that column is sizeable.
            x2 = columnPane == 0 ? HitTestColumnResize(-1, e.X) : null;
            // FindColumnResizeHandle is consulted only for panes -1 and 0; other panes get null
            // and can never take that branch.
            global::ColumnSegment f0 = columnPane == -1 || columnPane == 0 ? FindColumnResizeHandle(e.X) : null;
            global::CellSpanInfo os = GetColumnSpanRange(columnPane, e.X, e.Y);

            // A resize hit in this pane takes precedence over the cell under the pointer.
            if (x1 != null)
            {
                if (cursorModified)
                {
                    // Zero-width columns get the distinct zero-width cursor only when
                    // ResizeZeroIndicator is Enhanced, and a custom EnhancedResizeCursor is
                    // preferred over the built-in one.
                    if (x1.Width == 0 && this.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                    {
                        this.spreadControl.Cursor = this.EnhancedResizeCursor != null ? this.EnhancedResizeCursor : global::SpreadResources.CursorLoader.ColumnResizeZeroCursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.ResizeCursor != null ? this.ResizeCursor : Cursors.VSplit;
                    }
                }

                // When SkipFooterInvalidation is set, LastFooterColumn is left as it was, so the
                // next cell move compares against the older column.
                if (!this.SkipFooterInvalidation)
                {
                    // A value of -1 in LastFooterColumn means no column is tracked. Otherwise the
                    // old column is repainted before the newly hovered one, and LastFooterColumn
                    // then takes the new index.
                    if (this.LastFooterColumn != -1 && x1.Index != this.LastFooterColumn)
                    {
                        this.InvalidateColumnFooterCells(-1, LastFooterColumn, -1, 1);
                    }
                    if (x1.Index != this.LastFooterColumn)
                        InvalidateColumnFooterCells(-1, x1.Index, -1, 1);
                    this.LastFooterColumn = x1.Index;
                }
            }
            else if (x2 != null && sheetView.GetColumnSizeable(x2.Index))
            {
                if (cursorModified)
                {
                    if (x2.Width == 0 && this.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                    {
                        this.spreadControl.Cursor = this.EnhancedResizeCursor != null ? this.EnhancedResizeCursor : global::SpreadResources.CursorLoader.ColumnResizeZeroCursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.ResizeCursor != null ? this.ResizeCursor : Cursors.VSplit;
                    }
                }
            }
			else if (f0 != null)
			{
				if (cursorModified)
				{
					this.spreadControl.Cursor = this.ResizeCursor != null ? this.ResizeCursor : Cursors.VSplit;
				}
			}
            else if ((t0 != null) && (x0 != null))
            {
                int row, col, left, top, colSpan, rowSpan;

                // When span info is present with Mode 0, the cell index, position and extent come
                // from the span. Otherwise they come from the single band and segment under the
                // pointer.
                if(os != null && os.Mode==0)
                {
                    row = os.Level;
                    col = os.Depth;
                    left = os.ViewColumn;
                    top = os.ViewRow;
                    colSpan = os.ViewColumnCount;
                    rowSpan = os.ViewRowCount;
                }
                else
                {
                    row = t0.Origin;
                    col = x0.Index;
                    left = x0.Start;
                    top = t0.Start;
                    colSpan = x0.Width;
                    rowSpan = t0.Count;
                }


                // Repaints the previously hovered column when the pointer moved to another one.
                if (LastFooterColumn != -1 && col != LastFooterColumn)
                {
                    InvalidateColumnFooterCells(-1, LastFooterColumn, -1, 1);
                }
                // repaint footers for cell and row
                if (col != this.LastFooterColumn || ((this.CellSpanSelectionPolicy != CellSpanSelectionPolicy.Default) && (row != this.LastFooterRow)))
                {
                    InvalidateColumnFooterCells(-1, col, -1, 1);
                }
                this.LastFooterColumn = col;
                this.LastFooterRow = row;

                // The footer note and style models are indexed by model column, so the view column
                // is converted before lookup.
                int model_col = sheetView.GetModelColumnFromViewColumn(col);

                string s = sheetView.ColumnFooterDataModel.GetNote(row,model_col);

                // Moving to a cell other than the one that owns the visible tip closes the tip.
                if (this.LastTipRow != row || this.LastTipColumn != col)
                {
                    if (toolTip.Visible)
                    {
                        this.HideTextTip();
                    }
                }

                UpdateSplitBoxes(false);

                // see if cell has note

                if (CellNoteIndicatorVisible
                    && s != null &&  s.Length > 0 
                    && sheetView.ColumnFooter.Cells[row, col].NoteStyle != NoteStyle.Hidden
                    )
                {
                    // The indicator size comes from the composite footer style when one exists and
                    // from the cell otherwise. Each dimension is grown by 1, capped to the cell's
                    // span, then scaled. For example, a 5×5 indicator becomes 6×6; at
                    // ScaleDimensionX 1.5 it becomes 9×9, provided the span is at least 6 wide and
                    // 6 high.
                    int x;
                    Cell cell = sheetView.ColumnFooter.Cells[row, col];
                    Size indicatorSize = Size.Empty;
                    NoteIndicatorPosition indicatorPosition = NoteIndicatorPosition.TopRight;
                    if (cell != null)
                    {
                        // The alternating-row index is row modulo AltRowCount; with AltRowCount 2,
                        // row 3 uses alternate style 1.
                        StyleInfo si = sheetView.ColumnFooterStyleModel.GetCompositeInfo(row, model_col, row % sheetView.ColumnFooterStyleModel.AltRowCount, null);
                        if (si != null)
                        {
                            indicatorSize = si.NoteIndicatorSize;
                            indicatorPosition = si.NoteIndicatorPosition;
                        }
                        else
                        {
                            indicatorSize = cell.NoteIndicatorSize;
                            indicatorPosition = cell.NoteIndicatorPosition;
                        }
                        indicatorSize.Width += 1;
                        indicatorSize.Height += 1;
                    }
                    int width = Math.Min(indicatorSize.Width, colSpan);
                    int height = Math.Min(indicatorSize.Height, rowSpan);

                    // Both width and height are multiplied by ScaleDimensionX and passed through
                    // DoubleMath.CeilingRounded.
                    width = DoubleMath.CeilingRounded(width * this.ScaleDimensionX);
                    height = DoubleMath.CeilingRounded(height * this.ScaleDimensionX);
                    // get left and top of indicator
                    GetNoteIndicatorOrigin(sheetView, row, col, left, top, out x, out int y);
                    int[] indicatorOffsetAdjust = GetNoteIndicatorPoints(t0, x0, os, indicatorPosition, width, height);         

                    // In left-to-right layout the indicator sits flush with the cell's right edge.
                    // With x 100, colSpan 64, width 9 and no adjustment, it spans x 155 to 164. In
                    // right-to-left layout it starts at x itself.
                    Rectangle indicatorRectangle = new Rectangle(
                        x + colSpan - width + indicatorOffsetAdjust[0],
                        y + indicatorOffsetAdjust[1], width, height);
                    if (!IsLeftToRight())
                    {
                        indicatorRectangle = new Rectangle(x + indicatorOffsetAdjust[0], y + indicatorOffsetAdjust[1], width, height);
                    }
                    // mouse over the note indicator
                    if (IsNoteIndicatorHit(indicatorRectangle, indicatorPosition, new Point(e.X, e.Y)))
                    {
                        // The fetch event is raised only while no tip is visible, so repeated
                        // moves over the same indicator don't raise it again.
                        if (!toolTip.Visible)
                        {
                            TextTipFetchEventArgs args = new TextTipFetchEventArgs(this, s, row, col, false, F9KeyCode, true, false, false, true, true);
                            this.spreadControl.RequestTextTip(args);

                            // The event handler can suppress the tip by clearing ShowTip or by
                            // leaving TipText empty.
                            if (args.ShowTip && args.TipText != null && args.TipText.Length > 0)
                            {
                                // Records the footer region and this pane as the hover target for
                                // the shown tip.
                                this.hoverRowIndex = FooterRegionMarker;
                                this.hoverColumnIndex = columnPane;
                                // The tip is anchored right of the cell span plus
                                // RowSelectorImageDisabled and 10 pixels below the cell top. In
                                // right-to-left layout it sits left of the cell by the tip width.
                                // PointToScreen converts the point because the tip window is
                                // placed in screen coordinates.
                                Point topLeft = new Point(left + colSpan + RowSelectorImageDisabled + indicatorOffsetAdjust[0], top + 10 + indicatorOffsetAdjust[1]);
                                if (!IsLeftToRight())
                                {
                                    topLeft = new Point(left - args.TipWidth - RowSelectorImageDisabled + indicatorOffsetAdjust[0], top + 10 + indicatorOffsetAdjust[1]);
                                }
                                this.LastTipColumn = col;
                                this.LastTipRow = row;
                                topLeft = this.spreadControl.PointToScreen(topLeft);
                                // show the tooltip
                                this.ShowTextTip(topLeft, true, args.TipText, false, args.TipWidth, true, true);
                                this.IsTipShown = true;
                            }
                        }
                    }
                    else
                    {
                        // Leaving the indicator closes a note tip shown from here, or a locked
                        // tip, and clears IsTipShown so ordinary text tips can be considered
                        // below.
                        if ((this.IsTipShown && this.toolTip.Visible) || this.IsTipLocked)
                        {
                            this.HideTextTip();
                        }
                        this.IsTipShown = false;
                    }
                }

                // Ordinary text tips are considered only when no note tip is showing and
                // TextTipPolicy is not Off.
                if (!this.IsTipShown && this.TextTipPolicy != TextTipPolicy.Off)
                {
                    // The tip target column and width are taken from the span info when it exists
                    // and from the segment otherwise.
                    col = os != null ? os.Row : x0.Index;
                    colSpan = os != null ? os.ViewColumnCount : x0.Width;
                    // for tool tip that are shown by default, we show the tip
                    // every time the mouse moves to a new cell
                    if (this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.Fixed || this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.Floating)
                    {
                        this.SetTipTarget(FooterRegionMarker, columnPane, row, col, e.X, e.Y, left, top, colSpan, rowSpan);
                    }
                    else if (row == sheetView.ActiveRowIndex && col == sheetView.ActiveColumnIndex)
                    {
                        this.SetTipTarget(FooterRegionMarker, columnPane, row, col, e.X, e.Y, left, top, colSpan, rowSpan);
                    }
                    // or we show if the cell is the active cell
                    else if (row == sheetView.ActiveRowIndex && col == sheetView.ActiveColumnIndex)
                    {
                        this.SetTipTarget(FooterRegionMarker, columnPane, row, col, e.X, e.Y, left, top, colSpan, rowSpan);
                    }
                    // if we did not show a tip then close it current one is showing
                    else if (toolTip.Visible)
                    {
                        this.HideTextTip();
                    }
                }
                // Whatever happened with tips, the pointer over a footer cell gets the
                // column-footer cursor.
                this.spreadControl.Cursor = GetCursor(CursorType.ColumnFooter);
            }
            else
            {
                // Outside every handle and cell, the cursor is DefaultCellCursor (or
                // Cursors.Default) inside the visible region, and Cursors.Arrow elsewhere.
                if (this.VisibleRegion.IsVisible(new Point(e.X, e.Y)))
                {
                    if (this.DefaultCellCursor != null)
                    {
                        this.spreadControl.Cursor = this.DefaultCellCursor;
                    } else {
                        this.spreadControl.Cursor = Cursors.Default;
                    }
                }
                else
                {
                    this.spreadControl.Cursor = Cursors.Arrow;
                }
                // Repaints the last hovered column and resets both trackers to -1, so the next
                // cell entry always counts as a change.
                InvalidateColumnFooterCells(-1,this.LastFooterColumn, -1, 1);
                this.LastFooterColumn = -1;
                this.LastFooterRow = -1;
            }

            // Any active cell note is hidden on every footer move and then dropped. When the sheet
            // has more than one view, views listed in SpreadViews are invalidated so the note also
            // disappears from their surfaces.
            if (activeCellNote != null)
            {
                activeCellNote.Visible = false;
                // now clear active note
                activeCellNote = null;
                // this is only for two or more views on one model
                if (sheetView.SpreadViews.Count > 1)
                {
                    for (int i = 0; i < sheetView.SpreadViews.Count - 1; i++)
                    {
                        ((SpreadView)sheetView.SpreadViews[i]).spreadControl.Invalidate();
                    }
                }
            }
        }
        /// <summary>
        /// Gets the origin of the note indicator of a column footer cell in pixels.
        /// </summary>
        /// <param name="sheetView">The sheet view.</param>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="left">The left of the cell.</param>
        /// <param name="top">The top of the cell.</param>
        /// <param name="x">The x value.</param>
        /// <param name="y">The y value.</param>
        private void GetNoteIndicatorOrigin(
            SheetView sheetView,
            int row,
            int column,
            int left,
            int top,
            out int x,
            out int y)
        {
            // setup border pixels based on style
            GridLine vertex = sheetView.HorizontalGridLine;
            // GetGridLineSizes receives the vertical grid line before the horizontal one.
            GridLine verteny = sheetView.VerticalGridLine;
            bool isRTL = this.IsRightToLeftLayout();

            int leftOut = 0;
            int rightOut = 0;
            int topOut = 0;
            int bottomOut = 0;

            // Gets the grid line thickness on each side of the cell. Only topOut and leftOut are
            // used in the final origin.
            this.GetGridLineSizes(
                sheetView,
                verteny,
                vertex,
                out topOut,
                out leftOut,
                out rightOut,
                out bottomOut);

            int left2pix = 0;
            int right2pix = 0;
            int top2pix = 0;
            // convert to pixels
            this.ComputeBorderSizes(
                leftOut,
                rightOut,
                bottomOut,
                out left2pix,
                out right2pix,
                out top2pix);

            // cell border effects top and right
            StyleInfo CellInfo = sheetView.ColumnFooterStyleModel.GetCompositeInfo(row, sheetView.GetModelColumnFromViewColumn(column), row % sheetView.ColumnFooterStyleModel.AltRowCount, null);
            // The cell's composite footer border can be thicker than the grid lines and push the
            // indicator inward.
            IBorder bd = CellInfo.Border;
            int leftout2 = 0;
            int rightout2 = 0;
            int topout2 = 0;
            int botout2 = 0;

            this.GetBorderGridSizes(
                sheetView,
                bd,
                verteny,
                vertex,
                out topout2,
                out leftout2,
                out rightout2,
                out botout2);
            // left
            if (!isRTL)
            {
                // The offset is the larger of the grid line size and the border size minus the
                // pixel offset. With leftOut 1, leftout2 3 and left2pix 1, the offset is max(1, 2)
                // = 2, so x = left - 2. Right-to-left layout adds the same offset instead.
                x = left - Math.Max(leftOut, leftout2 - left2pix);
            }
            // right
            else
            {
                x = left + Math.Max(leftOut, leftout2 - left2pix);
            }
            // top
            y = top + Math.Max(topOut, topout2 - top2pix);
            
        }

        /// <summary>
        /// Returns true for the Normal and RowMode operation modes, and false when no sheet is
        /// available.
        /// </summary>
        private bool IsRowMode()
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return false;
            }
            OperationMode mode = sheetView.OperationModeInternal;
            return (mode == OperationMode.Normal || mode == OperationMode.RowMode);
        }

        /// <summary>
        /// As the assignments show, x acts as the row pane and y as the column pane. Offsets and
        /// the top/bottom rows come from the row pane; the left/right columns come from the column
        /// pane.
        /// </summary>
        private void SetViewportState(SheetView sheetView, int x, int y)
        {
            sheetView.ControlContainer.XOffset = this.GetViewportX(y);
            sheetView.ControlContainer.YOffset = this.GetViewportY(x);
            sheetView.ControlContainer.RowPane = x;
            sheetView.ControlContainer.ColumnPane = y;
            sheetView.ControlContainer.LeftColumn = this.GetViewportLeftColumn(y);
            sheetView.ControlContainer.TopRow = this.GetViewportTopRow(x);
            sheetView.ControlContainer.RightColumn = this.GetViewportRightColumn(y);
            sheetView.ControlContainer.BottomRow = this.GetViewportBottomRow(x);
        }

        #region Charts Mouse Move

        /// <summary>
        /// Returns true when the drawing layer consumed the move, so the caller can stop normal
        /// cell processing. With a windowless element active, the move is forwarded to the drawing
        /// container that holds it. Without one, the move is consumed only when a drawing child
        /// lies under the pointer.
        /// </summary>
        private bool ProcessDrawingMouseMove(SheetView sheetView, int rowPane, int columnPane, MouseEventArgs e)
        {
            if (sheetView.DrawingContainer != null)
            {
                if (this.spreadControl.windowlessElement != null)
                {
                    SheetView sheet = sheetView;
                    SpreadView view = this;
                    // Climbs to parent sheets, and parentView2 views in step, until a container
                    // holding the element is found. The climb stops at the top-level sheet even if
                    // none holds it.
                    while (sheet != null && sheet.Parent != null &&
                        !sheet.DrawingContainer.ContainedObjects.Contains(this.spreadControl.windowlessElement))
                    {
                        sheet = sheet.Parent;
                        view = view.parentView2;
                    }
                    sheet.DrawingContainer.UpdateViewport(view, rowPane, columnPane, false, true);
                    sheet.DrawingContainer.MouseMoveColumnPane = columnPane;
                    sheet.DrawingContainer.MouseMoveRowPane = rowPane;
                    sheet.DrawingContainer.DoMouseMove(this.spreadControl, e);
                    // When the control reports the mouse processing as skipped, the chart data
                    // highlight is cleared and the move counts as handled.
                    if (this.spreadControl.MouseProcessingSkipped)
                    {
                        SetChartDataIndicatorHover(SpreadView.ChartDataIndicatorHoveringType.None, -1);
                        return true;
                    }
                }
                else
                {
                    // The point is adjusted for the viewport because drawing children are located
                    // in container coordinates.
                    Point p = sheetView.DrawingContainer.AdjustPointForViewport(new Point(e.X, e.Y));
                    if (null != sheetView.DrawingContainer.ChildContains(p, true))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the drag-zone hit for a selected range by passing its rectangle and four edge
        /// flags to GetSheetDragZone. The flags say whether the hit column is the range's first
        /// column, the hit row its first row, tempColumn its last column, and tempRow its last row.
        /// </summary>
        private SpreadView.ChartHitKind CreateHitInfo(SheetView sheetView, int rowPane, int columnPane, global::BandRange row, global::ColumnSegment column, FarPoint.Win.Spread.Model.CellRange range, Point point)
        {
            Rectangle rect = GetRangeRectangle(rowPane, columnPane, range);
            FarPoint.Win.Spread.Model.CellRange span = sheetView.GetSpanCell(row.Origin, column.Index);
            int tempRow = row.Origin, tempColumn = column.Index;
            // When a span starts at the range's top-left corner, the last row and column come from
            // the span, so a merged cell counts as reaching the range's far edges. A 1×1 range
            // instead uses its own single cell.
            if (span != null && span.Row == range.Row && span.Column == range.Column)
            {
                tempRow = ((range.ColumnCount == 1 && range.RowCount == 1) ? range.Row + range.RowCount - 1 : span.Row + span.RowCount - 1);
                tempColumn = ((range.ColumnCount == 1 && range.RowCount == 1) ? range.Column + range.ColumnCount - 1 : span.Column + span.ColumnCount - 1);
            }

            // A row of -1 means whole columns, so the range starts at row 0 and covers RowCount
            // rows; column -1 works the same way. For example, Row -1, Column 2 and ColumnCount 3
            // give r0 0, r1 2 and a last column of 4.
            int r0 = range.Row == -1 ? 0 : range.Row;
            int r1 = range.Column == -1 ? 0 : range.Column;
            int r2 = range.Row == -1 ? sheetView.RowCount : range.RowCount;
            int r3 = range.Column == -1 ? sheetView.ColumnCount : range.ColumnCount;

            return GetSheetDragZone(point.X, point.Y, rowPane, columnPane, row.Origin, column.Index, rect.Left, rect.Top, rect.Width, rect.Height, r1 == column.Index, r0 == row.Origin, r1 + r3 - 1 == tempColumn, r0 + r2 - 1 == tempRow);
        }
        #endregion

        #region Charts

        /// <summary>
        /// Does nothing when both the type and the series are unchanged. Otherwise it invalidates
        /// the ranges of the old highlight before switching and those of the new highlight after,
        /// so both repaint.
        /// </summary>
        private void SetChartDataIndicatorHover(SpreadView.ChartDataIndicatorHoveringType type, int seriesIndex)
        {
            if (type != ChartDataIndicatorType || seriesIndex != this.ActiveSeriesIndex)
            {
                foreach (FarPoint.Win.Spread.Chart.SheetCellRange range in this.EnumerateChartDataRanges(ChartDataIndicatorType))
                {
                    this.InvalidateRangeCore(range.ToRangeReference(), false);
                }
                ChartDataIndicatorType = type;
                this.ActiveSeriesIndex = seriesIndex;
                foreach (FarPoint.Win.Spread.Chart.SheetCellRange range in this.EnumerateChartDataRanges(ChartDataIndicatorType))
                {
                    this.InvalidateRangeCore(range.ToRangeReference(), false);
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets a ToolTip string corresponding to the location indicated.
        /// </summary>
        /// <param name="sheetView">The sheet view for which to retrieve the tool tip (required).</param>
        /// <param name="row">The row index of the cell for which to retrieve the tool tip.</param>
        /// <param name="column">The column index of the cell for which to retrieve the tool tip.</param>
        /// <returns>A string containing the tool tip text.</returns>
        private string GetViewCellText(SheetView sheetView, int row, int column)
        {
            // Converts view indices to model indices, because GetModelCellText reads the data
            // model directly.
            int modelRow = sheetView.GetModelRowFromViewRow(row);
            int modelColumn = sheetView.GetModelColumnFromViewColumn(column);

            return GetModelCellText(sheetView, modelRow, modelColumn);
        }

        /// <summary>
        /// Gets a ToolTip string corresponding to the location indicated.
        /// </summary>
        /// <param name="sheetView">The sheet view for which to retrieve the tool tip (required).</param>
        /// <param name="row">The row index of the cell for which to retrieve the tool tip.</param>
        /// <param name="column">The column index of the cell for which to retrieve the tool tip.</param>
        /// <returns>A string containing the tool tip text.</returns>
        private string GetModelCellText(SheetView sheetView, int row, int column)
        {
            //Fast path - return if no error support
            if (sheetView.DataModel is FarPoint.Win.Spread.Model.IDataSourceSupport)
            {
                FarPoint.Win.Spread.Model.IDataSourceSupport dataSourceModel = (FarPoint.Win.Spread.Model.IDataSourceSupport)sheetView.DataModel;
                if (dataSourceModel.DataSource != null)
                {
                    // With a bound data source, a column index of -1 counts as bound, so row-level
                    // text is still looked up.
                    bool columnBound = (column > -1) ? dataSourceModel.IsColumnBound(column) : true;
                    bool rowBound = true;

                    if (!columnBound && (dataSourceModel as FarPoint.Win.Spread.Model.IUnboundRowSupport) != null)
                        rowBound = ((FarPoint.Win.Spread.Model.IUnboundRowSupport)dataSourceModel).IsRowBound(row);

                    // Cells in an unbound column get no error text.
                    if (!columnBound || !rowBound)
                        return string.Empty;
                }
            }

            //Slower path - call out to the model.
            string toolTipString = string.Empty;
            // The model's own error text is tried first: row error text when column is negative,
            // cell error text otherwise.
            if (sheetView.Models.Data as FarPoint.Win.Spread.Model.IErrorTextSupport != null)
            {
                FarPoint.Win.Spread.Model.IErrorTextSupport errorModel = (FarPoint.Win.Spread.Model.IErrorTextSupport)sheetView.Models.Data;
                if (column < 0)
                    toolTipString = errorModel.GetRowErrorText(row);
                else
                    toolTipString = errorModel.GetCellErrorText(row, column);
            }
            //Slowest path - lookup IEditableObject and get IDataErrorInfo
            if (string.IsNullOrEmpty(toolTipString))
            {
                FarPoint.Win.Spread.Model.IEditableObjectSupport editableModel = sheetView.Models.Data as FarPoint.Win.Spread.Model.IEditableObjectSupport;
                if (null != editableModel)
                {
                    System.ComponentModel.IEditableObject dataObject = editableModel.GetItem(row);
                    System.ComponentModel.IDataErrorInfo dataErrorInfo = dataObject as System.ComponentModel.IDataErrorInfo;
                    if (dataErrorInfo != null)
                    {
                        try
                        {
                            string propertyName = string.Empty;
                            if (column > -1)
                            {
                                propertyName = editableModel.GetDataColumnName(column);
                                if (!string.IsNullOrEmpty(propertyName))
                                    toolTipString = dataErrorInfo[propertyName];
                            }
                            else
                            {
                                toolTipString = dataErrorInfo.Error;
                            }
                        }
                        catch { }
                    }
                }
            }

            return toolTipString;
        }

        /// <summary>
        /// Passes -1 for both indicator indices, so no note styling is applied, and resizing to the
        /// minimum height is enabled.
        /// </summary>
        internal void ShowTextTip(Point location, bool isNoteTip, string text, bool multipleLines, int tipWidth, bool wordWrap, bool below)
        {
            this.ShowTextTipAt(location, isNoteTip, text, multipleLines, tipWidth, wordWrap, below, -1, -1);
        }
        
        private void ShowTextTipAt(Point location, bool isNoteTip, string text, bool multipleLines, int tipWidth, bool wordWrap, bool below, int rowForIndicatorCell, int columnForIndicatorCell)
        {
            this.PositionTextTip(location, isNoteTip, text, multipleLines, tipWidth, wordWrap, below, rowForIndicatorCell, columnForIndicatorCell, true);
        }

        /// <summary>
        /// Like ShowTextTip, but the caller chooses whether a short single-line note tip is raised
        /// to the 75-pixel minimum height.
        /// </summary>
        private void ShowTextTipPinned(Point location, bool isNoteTip, string text, bool multipleLines, int tipWidth, bool wordWrap, bool below, bool autoResize)
        {
            this.PositionTextTip(location, isNoteTip, text, multipleLines, tipWidth, wordWrap, below, -1, -1, autoResize);
        }

        /// <summary>
        /// Styles the tooltip as a note tip (near-aligned, tipAppearance colours, zoom-scaled
        /// width) or as a plain tip (centered, Info background, placed relative to the pointer). It
        /// then clamps the tip into the screen's working area and shows it. Finally it makes the
        /// tip the root workbook's only current text tip.
        /// </summary>
        private void PositionTextTip(
            Point location, 
            bool isNoteTip, 
            string text, 
            bool multipleLines, 
            int tipWidth, 
            bool wordWrap, 
            bool below, 
            int rowForIndicatorCell, 
            int columnForIndicatorCell,
            bool autoResize
            )
        {
            global::SpreadToolTip2 tooltip = GetValidToolTip();

            // all of these calls below need to be there when the tool tip is created
            // for the first time
            if (this.NeedsHandleRecreate)
            {
                if (!tooltip.IsHandleCreated)
                {
                    tooltip.EnsureHandle();
                }
                this.NeedsHandleRecreate = false;
            }
            // find screen size.
            Rectangle rect = Screen.GetWorkingArea(location);

            Point p0 = tooltip.Location;

            if (isNoteTip)
            {
                // The previous text and line mode decide whether the height must be measured
                // again.
                string text1 = tooltip.Text;
                bool flag1 = tooltip.MultipleLines;
                tooltip.MultipleLines = multipleLines;

                if (tooltip.BackColor != this.tipAppearance.BackColor)
                {
                    tooltip.BackColor = this.tipAppearance.BackColor;
                }
                if (tooltip.ForeColor != this.tipAppearance.ForeColor)
                {
                    tooltip.ForeColor = this.tipAppearance.ForeColor;
                }
                if (tooltip.Font != this.tipAppearance.Font)
                {
                    tooltip.Font = this.tipAppearance.Font;
                }

                tooltip.WordWrap = wordWrap;
                tooltip.HorizontalAlignment = StringAlignment.Near;
                tooltip.VerticalAlignment = StringAlignment.Near;

                SheetView sheetView = GetSheetView();
                // there is zooming with toolTip, so changing w.r.t zoom factor.
                tooltip.TipWidth = sheetView != null ? (int)(tipWidth * sheetView.ScaleDimensionX) : tipWidth;
                if (sheetView != null)
                    tooltip.ScaleFactor = sheetView.ScaleDimensionX;

                // if we have a valid row & col index (from note indicator mouse over) and a sheetview, then:
                // this is to change format of tooltip if it has the note based on cell's note indicator appearance
                if (rowForIndicatorCell >= 0 && columnForIndicatorCell >= 0 && sheetView != null && sheetView.NotesContainer != null)
                {
                    int model_row = sheetView.GetModelRowFromViewRow(rowForIndicatorCell);
                    int model_col = sheetView.GetModelColumnFromViewColumn(columnForIndicatorCell);
                    // get the note structure
                    FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note = sheetView.NotesContainer.FindNoteAt(model_row, model_col);

                    if (note != null)
                    {
                        if (note.BackColor != Color.Transparent && note.BackColor != SystemColors.Info)
                        {
                            tooltip.BackColor = note.BackColor;
                        }
                        if (note.ForeColor != Color.Transparent && note.ForeColor != SystemColors.InfoText)
                        {
                            tooltip.ForeColor = note.ForeColor;
                        }
                        if (note.Font != null && note.Font != Control.DefaultFont)
                        {
                            tooltip.Font = note.Font;
                        }

                        tooltip.WordWrap = note.TextWrap;
                        tooltip.MultipleLines = false;
                        tooltip.TipWidth = note.Width;

                        switch (note.AlignHorz)
                        {
                            case FarPoint.Win.HorizontalAlignment.Left:
                                tooltip.HorizontalAlignment = StringAlignment.Near;
                                break;

                            case FarPoint.Win.HorizontalAlignment.Center:
                                tooltip.HorizontalAlignment = StringAlignment.Center;
                                break;
                            case FarPoint.Win.HorizontalAlignment.Right:
                                tooltip.HorizontalAlignment = StringAlignment.Far;
                                break;
                        }
                        switch (note.AlignVert)
                        {
                            case FarPoint.Win.VerticalAlignment.Top:
                                tooltip.VerticalAlignment = StringAlignment.Near;
                                break;
                            case FarPoint.Win.VerticalAlignment.Center:
                                tooltip.VerticalAlignment = StringAlignment.Center;
                                break;
                            case FarPoint.Win.VerticalAlignment.Bottom:
                                tooltip.VerticalAlignment = StringAlignment.Far;
                                break;
                        }
                    }
                }
                tooltip.Text = text;
                p0 = location;
                // The height is remeasured only for single-line tips whose text changed or that
                // were multi-line before. With autoResize, a measured height of 40 becomes 75,
                // while 90 stays 90.
                if (!multipleLines && (flag1 || text1 != text))
                {
                    SizeF size1 = tooltip.MeasureText();
                    if (size1.Height < 75f & autoResize)
                    {
                        tooltip.Height = 75;
					}
					else
					{
                        tooltip.Height = (int) size1.Height;
					}
                }
				// Any background image is disposed so the note text is drawn instead.
				if (tooltip.BackgroundImage != null)
				{
                    tooltip.BackgroundImage.Dispose();
                    tooltip.BackgroundImage = null;
                }
            }
            else
            {
                // The width is reset to 80 and the text is set only when no background image is
                // present.
                if (tooltip.BackgroundImage == null)
                {
                    tooltip.TipWidth = 80;
                }
                tooltip.MultipleLines = true;

                if (tooltip.BackColor != SystemColors.Info)
                {
                    tooltip.BackColor = SystemColors.Info;
                }
                if (tooltip.ForeColor != this.tipAppearance.ForeColor)
                {
                    tooltip.ForeColor = this.tipAppearance.ForeColor;
                }
                if (tooltip.Font != this.tipAppearance.Font)
                {
                    tooltip.Font = this.tipAppearance.Font;
                }

                tooltip.WordWrap = false;
                tooltip.HorizontalAlignment = StringAlignment.Center;
                tooltip.VerticalAlignment = StringAlignment.Center;

                SheetView sheetView = GetSheetView();

                tooltip.ScaleFactor = sheetView.ScaleDimensionX;

				if (tooltip.BackgroundImage == null)
				{
                    tooltip.Text = text;
                }
                // In left-to-right layout a tip below the point starts 20 pixels lower and
                // TipWidth + 10 to the left; a tip above sits Height + 10 higher and 20 to the
                // right.
                if (IsLeftToRight())
                {
                    if (below)
                    {
                        p0.Y = location.Y + 20;
                        p0.X = location.X - tooltip.TipWidth - 10;
                    }
                    else
                    {
                        p0.Y = location.Y - tooltip.Height - 10;
                        p0.X = location.X + 20;
                    }
                }
                else
                {
                    if (below)
                    {
                        p0.Y = location.Y + 20;
                        p0.X = SystemInformation.VerticalScrollBarWidth + location.X + 10;
                    }
                    else
                    {
                        // Shifting location right by TipWidth + 20 and then subtracting the same
                        // amount leaves p0.X at the original x. With x 500 and TipWidth 80,
                        // location.X becomes 600 and p0.X becomes 500.
                        location.X = location.X + tooltip.TipWidth + 20;
                        p0.Y = location.Y - tooltip.Height - 10;
                        p0.X = location.X - tooltip.TipWidth - 20;
                    }
                    tooltip.RightToLeft = RightToLeft.Yes;
                }

                // Invalidate followed by Update repaints the tip at once, before it is moved and
                // shown.
                tooltip.Invalidate();
                tooltip.Update();
            }

            // basically what we are doing here is setting the required test tip
            // location depending on the text we received from the fetch event.
            int i = rect.Width / 200;
            if (p0.X + tooltip.TipWidth > rect.Left + rect.Width - i)
            {
                p0.X = rect.Left + rect.Width - tooltip.TipWidth - i;
            }
            if (p0.X < rect.Left + i)
            {
                p0.X = rect.Left + i;
            }
            if (p0.X + tooltip.TipWidth + i > rect.Width + rect.Left)
            {
                tooltip.TipWidth = rect.Width + rect.Left - i - p0.X;
            }

            // Vertical clamping uses a margin of 1/200 of the height, moves the tip up off the
            // bottom and then down past the top, and never changes the height.
            int j = rect.Height / 200;
            if (p0.Y + tooltip.Height > rect.Top + rect.Height - j)
            {
                p0.Y = rect.Top + rect.Height - tooltip.Height - j;
            }
            if (p0.Y < rect.Top + j)
            {
                p0.Y = rect.Top + j;
            }

            // Get this showing and locked in the right position
            tooltip.Location = p0;

            // The tip becomes a form owned by the control's form, so Windows Forms keeps it above
            // that form.
            Form form = this.spreadControl.FindForm();
            if ((form != null) && (tooltip.ParentForm != form))
            {
                form.AddOwnedForm(tooltip);
            }

            // The tip is kept topmost only during edit mode while focus is outside the form.
            bool flag = this.spreadControl.EditMode && (form != null) && (!form.ContainsFocus);
            if (tooltip.TopMost != flag)
            {
                tooltip.TopMost = flag;
            }

            tooltip.ShowTip();

            // Note tips capture the mouse; HideTextTip releases the capture.
            if (isNoteTip)
            {
                this.spreadControl.Capture = true;
            }

            if (form != null)
            {
                // The first time the tip is shown over a topmost form, it is brought to front and
                // the form is reactivated. IsToolTipActivated prevents this from happening again.
                if (!this.IsToolTipActivated && form.TopMost)
                {
                    this.IsToolTipActivated = true;
                    tooltip.BringToFront();
                    form.Activate();
                }
                if (isNoteTip)
                {
                    // Note tips subscribe OnSpreadLayout to the form's Deactivate event, and
                    // HideTextTip unsubscribes it.
                    form.Deactivate += new EventHandler(this.OnSpreadLayout);
                }
            }
            // Only one text tip is current across the root workbook, so a different tip already
            // shown there is hidden first.
            if ((GetRootWorkbook().CurrentTextTip != null) && (GetRootWorkbook().CurrentTextTip != tooltip))
            {
                GetRootWorkbook().CurrentTextTip.Hide();
            }

            HideToolTip(null, 0);

            GetRootWorkbook().CurrentTextTip = tooltip;
        }

        private void HideTextTip()
        {
            // The root's CurrentTextTip is hidden only when it is another view's tip. It is
            // cleared from the root in either case.
            SpreadView root = GetRootWorkbook();
            if (root.CurrentTextTip != null)
            {
                // sometimes we try to release an extra time
                if (root.CurrentTextTip != toolTip)
                {
                    root.CurrentTextTip.Hide();
                    root.CurrentTextTip.BackgroundImage = null;
                    if (this.spreadControl.Capture)
                    {
                        this.spreadControl.Capture = false;
                    }
                }
                root.CurrentTextTip = null;
            }
            // This view's own tip is hidden only if visible. That path also resets the tip row,
            // column and footer index to -1, releases mouse capture and removes the Deactivate
            // handler added for note tips.
            if (this.toolTip.Visible)
            {
                toolTip.Hide();
                this.LastTipRow = -1;
                this.LastTipColumn = -1;
                this.LastTipFooterIndex = -1;
                toolTip.BackgroundImage = null;
                if (this.spreadControl.Capture)
                {
                    this.spreadControl.Capture = false;
                }
                Form form = this.spreadControl.FindForm();
                if (form != null)
                {
                    form.Deactivate -= new EventHandler(this.OnSpreadLayout);
                }
            }
            // These flags are cleared even when no tip was visible, so callers can use this method
            // to reset tip state.
            this.IsTipShown = false;
            this.IsTipLocked = false;
        }

        /// <summary>
        /// Hides and drops the active cell note, and does nothing when there is none. Unlike the
        /// footer mouse move, it does not invalidate other views.
        /// </summary>
        private void ClearActiveCellNote()
        {
            if (activeCellNote != null)
            {
                activeCellNote.Visible = false;
                activeCellNote = null;
            }
        }
	}
}
