/*
 * Handles mouse movement over the row header, column header and column footer of a sheet view: it
 * picks the cursor, tracks which header cell is hovered, and shows or hides note, error and text
 * tips. Each handler first finds the sheet and works out whether rows or columns may be resized.
 * It then checks for a resize line in the pointer's viewport, then in the frozen viewport, then
 * for a resize handle, in that order, before falling back to the header cell under the pointer. On
 * a cell hit, the old and new hovered cells are invalidated so the hover painting follows the
 * pointer, and then note indicators, error icons (row header only) and text tips are checked. Tip
 * state is shared across the handlers through currentSheetIndex, currentColumnIndex, TipRowIndex,
 * TipColumnIndex, IsTipPending and IsTipShowing, and each handler that runs to its end hides any
 * active cell note.
 */
namespace FarPoint.Win.Spread
{
    public partial class SpreadView : global::System.Runtime.Serialization.ISerializable, global::System.IDisposable, global::IFormulaContext
    {
        /// <summary>
        /// Row header handler for one row viewport. The frozen-viewport resize check runs only for
        /// viewport 0, and the two handle checks only for viewports -1 and 0. The first hit in the
        /// if/else chain wins: a resize line in this viewport, then a frozen resize line, then
        /// either handle, then a header cell. When none of these is hit, the pointer is outside all
        /// header cells and the hover state is cleared.
        /// </summary>
        internal void HandleRowHeaderMouseMove(int rowViewportIndex, global::System.Windows.Forms.MouseEventArgs e)
        {
            // Without a sheet there is nothing to hit-test, so the move is ignored and no state
            // changes.
            global::FarPoint.Win.Spread.SheetView sheet = this.GetSheetView();
            if (sheet == null)
            {
                return;
            }

            // Resizing is allowed when the workbook's legacy Protect behavior flag is set, when
            // the control ignores protection, or when the worksheet lock permits FormatRows.
            // canResize only gates the resize cursors below; hover tracking and tip hiding on
            // resize lines happen either way.
            bool isLegacyProtect = (sheet.Worksheet.WorkbookCore.LegacyBehaviorsCore & global::GrapeCity.Spreadsheet.LegacyBehaviors.Protect) != 0;
            bool canResize = isLegacyProtect || this.spreadControl.IgnoreProtection || this.IsEditAllowed(sheet.Worksheet, global::GrapeCity.Spreadsheet.WorksheetLocks.FormatRows);
            // A tip shown earlier records its row viewport and horizontal offset (see the tip
            // branches below). If the pointer is now in a different viewport or at a different
            // offset, a visible ActionButton tip is hidden, unless an error tip is pending.
            if (this.currentSheetIndex != rowViewportIndex || this.currentColumnIndex != this.HitTestHorizontalOffset)
            {
                if (!this.IsTipPending && this.ActionButton.Visible)
                {
                    this.HideTip();
                }
            }

            this.UpdatePanelState(false);
            // Every hit test is computed up front from the same point, and the if/else chain below
            // takes the first non-null result. Computing them all first keeps the precedence in
            // one place.
            global::SheetSegment rowSegment = this.GetRowSegmentByViewport(rowViewportIndex, e.Y);
            global::AxisBand columnBand = this.GetColumnSegmentEnd(e.X);
            global::SheetSegment resizeRow = this.FindRowResizeAt(rowViewportIndex, e.Y);
            global::SheetSegment frozenResizeRow = rowViewportIndex == 0 ? this.FindRowResizeAt(-1, e.Y) : null;
            global::SheetSegment handleRow = rowViewportIndex == -1 || rowViewportIndex == 0 ? this.FindRowResizeHandle(e.Y) : null;
            global::SheetSegment handleRowAt = rowViewportIndex == -1 || rowViewportIndex == 0 ? this.FindRowResizeHandleAt(e.Y) : null;
            // When span is non-null with Kind 0, its row, column and rectangle replace the single
            // row segment and column band in the cell branch.
            global::CellSpan span = this.GetRowHeaderCellEnd(rowViewportIndex, e.X, e.Y);
            // A resize line in this viewport is ignored while IsDragFilling2 is set, so the chain
            // falls through to the frozen, handle and cell checks.
            if (resizeRow != null && !this.IsDragFilling2)
            {
                if (canResize)
                {
                    // A row of size 0 under the resize line gets the zero-resize cursor only when
                    // ResizeZeroIndicator is Enhanced; every other case uses the split cursor. In
                    // both cases the instance cursor field is used when it is not null, otherwise
                    // the built-in cursor.
                    if (resizeRow.Size == 0 && this.ResizeZeroIndicator == global::FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                    {
                        this.spreadControl.Cursor = this.rowResizeZeroCursor != null ? this.rowResizeZeroCursor : global::SpreadResources.CursorFactory.RowResizeZeroCursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.SplitCursor != null ? this.SplitCursor : global::System.Windows.Forms.Cursors.HSplit;
                    }
                }

                // Unlike the other resize branches, this one hides the tip only when ShowRowErrors
                // is on and no error tip is pending.
                if (this.ActionButton.Visible && this.ShowRowErrors && !this.IsTipPending)
                {
                    this.HideTip();
                }

                // Hover is not moved while isResizing is set. Otherwise the hover follows the row
                // at the resize line. For example, if row 4 was hovered and the pointer reaches
                // the line of row 5, rows 4 and 5 are both invalidated and HoverRowHeaderRow
                // becomes 5. On the next move over the same line, nothing is invalidated.
                if (!this.isResizing)
                {
                    if (this.HoverRowHeaderRow != -1 && resizeRow.Index != this.HoverRowHeaderRow)
                    {
                        this.InvalidateRowHeaderCells(this.HoverRowHeaderRow, -1, 1, -1);
                    }

                    if (resizeRow.Index != this.HoverRowHeaderRow)
                    {
                        this.InvalidateRowHeaderCells(resizeRow.Index, -1, 1, -1);
                    }

                    this.HoverRowHeaderRow = resizeRow.Index;
                }
            }
            else if (frozenResizeRow != null)
            {
                // Resize line in the frozen rows, reachable only from viewport 0. The cursor rule
                // matches the branch above, but the hover row is left unchanged and nothing is
                // invalidated.
                if (canResize)
                {
                    if (frozenResizeRow.Size == 0 && this.ResizeZeroIndicator == global::FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                    {
                        this.spreadControl.Cursor = this.rowResizeZeroCursor != null ? this.rowResizeZeroCursor : global::SpreadResources.CursorFactory.RowResizeZeroCursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.SplitCursor != null ? this.SplitCursor : global::System.Windows.Forms.Cursors.HSplit;
                    }
                }

                // Any visible tip is hidden here without checking IsTipPending.
                if (this.ActionButton.Visible)
                {
                    this.HideTip();
                }
            }
            else if (handleRow != null)
            {
                // Resize handles always take the plain split cursor; a row of size 0 is not
                // considered for them.
                if (canResize)
                {
                    this.spreadControl.Cursor = this.SplitCursor != null ? this.SplitCursor : global::System.Windows.Forms.Cursors.HSplit;
                }

                if (this.ActionButton.Visible)
                {
                    this.HideTip();
                }
            }
            else if (handleRowAt != null)
            {
                // Second handle test, reached only when FindRowResizeHandle found nothing. Its
                // branch sets the same cursor and hides the tip in the same way as the branch
                // above.
                if (canResize)
                {
                    this.spreadControl.Cursor = this.SplitCursor != null ? this.SplitCursor : global::System.Windows.Forms.Cursors.HSplit;
                }

                if (this.ActionButton.Visible)
                {
                    this.HideTip();
                }
            }
            else if (rowSegment != null && columnBand != null)
            {
                // The pointer is over a header cell. x, y, width and height are the cell rectangle
                // in control coordinates that the icon, note and tip geometry below are built
                // from.
                int row;
                int column;
                int x;
                int y;
                int width;
                int height;
                // A Kind 0 span gives the whole span rectangle, so the cell is treated as one area
                // rather than as the single row and column under the pointer.
                if (span != null && span.Kind == 0)
                {
                    row = span.Row;
                    column = span.Column;
                    x = span.X;
                    y = span.Y;
                    width = span.Width;
                    height = span.Height;
                }
                else
                {
                    // Example: a row segment with Index 3, Origin 40 and Size 20, plus a column
                    // band with Index 0, Start 0 and Size 35, gives row 3, column 0 and the
                    // rectangle (0, 40, 35, 20).
                    row = rowSegment.Index;
                    column = columnBand.Index;
                    x = columnBand.Start;
                    y = rowSegment.Origin;
                    width = columnBand.Size;
                    height = rowSegment.Size;
                }

                // The previously hovered row is repainted when the pointer has moved to a
                // different row, so its hover look is cleared.
                if (this.HoverRowHeaderRow != -1 && row != this.HoverRowHeaderRow)
                {
                    this.InvalidateRowHeaderCells(this.HoverRowHeaderRow, -1, 1, -1);
                }

                // The new row is repainted when it is newly hovered. Under a non-Default
                // CellSpanSelectionPolicy, it is also repainted when the column differs from
                // AnchorPane, which holds the header column from the previous move.
                if (row != this.HoverRowHeaderRow || this.CellSpanSelectionPolicy != global::FarPoint.Win.Spread.CellSpanSelectionPolicy.Default && column != this.AnchorPane)
                {
                    this.InvalidateRowHeaderCells(row, -1, 1, -1);
                }

                // These two fields are the hover state the next move compares against. Both are
                // reset to -1 once the pointer leaves every header cell.
                this.HoverRowHeaderRow = row;
                this.AnchorPane = column;
                // The error message is fetched with -1 as the column argument. An empty or null
                // result means no error tip applies to this row.
                string errorMessage = this.GetCellErrorMessage(sheet, row, -1);
                global::AxisBandList columnPanes = this.GetColumnPanes();
                // iconBounds starts as the whole cell rectangle and is narrowed to the error icon
                // rectangle below.
                global::System.Drawing.Rectangle iconBounds = new global::System.Drawing.Rectangle(x, y, width, height);
                global::FarPoint.Win.Spread.Appearance appearance = new global::FarPoint.Win.Spread.Appearance();
                // This appearance carries only the row's CellPadding; it is passed to the cell
                // type when the icon rectangle is measured.
                appearance.CellPadding = sheet.Rows[row].CellPadding;
                int modelRow = sheet.GetModelRowFromViewRow(row);
                // The style is looked up by model row, while the alternating-row index uses the
                // view row: for example, view row 5 with AltRowCount 2 gives index 1. AltRowCount
                // must be non-zero, or the modulo throws.
                global::FarPoint.Win.Spread.StyleInfo style = sheet.RowHeaderStyleModel.GetCompositeInfo(modelRow, column, row % sheet.RowHeaderStyleModel.AltRowCount, null);
                // Error icon handling runs only when AllowColumnDrag is set and the hovered column
                // equals the last index of GetColumnPanes(). Otherwise a pending tip is just
                // hidden.
                if (this.AllowColumnDrag && column == columnPanes.Count - 1)
                {
                    // A cell type implementing IErrorIconSupport supplies its own icon rectangle.
                    // The Graphics is created only for that call and disposed right after it.
                    global::FarPoint.Win.Spread.CellType.IErrorIconSupport errorIconSupport = style.CellType as global::FarPoint.Win.Spread.CellType.IErrorIconSupport;
                    if (errorIconSupport != null)
                    {
                        global::System.Drawing.Graphics graphics = this.spreadControl.CreateGraphics();
                        iconBounds = errorIconSupport.GetErrorIconBound(graphics, appearance, iconBounds, this.ScaleDimensionX);
                        if (graphics != null)
                        {
                            graphics.Dispose();
                        }
                    }
                    else
                    {
                        // Fallback icon: a 12 by 11 box scaled by ScaleDimensionX, whose left edge
                        // is 17 units in from the cell's right edge and whose top is 5 units above
                        // the vertical middle. Example at scale 1 for cell (0, 40, 35, 20): left
                        // is 0 + 35 - 17 = 18 and top is 40 + 10 - 5 = 45, giving (18, 45, 12,
                        // 11).
                        iconBounds = new global::System.Drawing.Rectangle(iconBounds.Left + iconBounds.Width - (int)(17f * this.ScaleDimensionX), iconBounds.Top + iconBounds.Height / 2 - (int)(5f * this.ScaleDimensionX), (int)(12f * this.ScaleDimensionX), (int)(11f * this.ScaleDimensionX));
                    }

                    // The error tip is triggered by this icon rectangle, not by the whole cell.
                    bool overIcon = iconBounds.Contains(e.Location);
                    // Any background image on ActionButton is disposed and cleared on each pass
                    // through this branch, before the tip logic runs.
                    if (this.ActionButton.BackgroundImage != null)
                    {
                        this.ActionButton.BackgroundImage.Dispose();
                        this.ActionButton.BackgroundImage = null;
                    }

                    // With an error message present, leaving the icon hides a pending tip and
                    // clears IsTipPending. Entering the icon with no tip pending raises
                    // TextTipFetch. ShowTip and TipText are read back from the event arguments
                    // afterwards, and the tip appears only when ShowTip is true and the text is
                    // not empty.
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        if (this.IsTipPending && !overIcon)
                        {
                            this.HideTip();
                            this.IsTipPending = false;
                        }

                        if (!this.IsTipPending & overIcon)
                        {
                            global::FarPoint.Win.Spread.TextTipFetchEventArgs tipArgs = new global::FarPoint.Win.Spread.TextTipFetchEventArgs(this, errorMessage, row, column, false, this.FillTipDuration, true, true, false, false, true);
                            this.spreadControl.RaiseTextTipFetch(tipArgs);
                            if (tipArgs.ShowTip && tipArgs.TipText != null && tipArgs.TipText.Length > 0)
                            {
                                // The viewport and horizontal offset are stored so that the check
                                // at the top of this method can hide the tip once the pointer
                                // moves to another viewport.
                                this.currentSheetIndex = rowViewportIndex;
                                this.currentColumnIndex = this.HitTestHorizontalOffset;
                                this.ActionButton.Text = tipArgs.TipText;
                                // The tip is anchored at the icon's right edge, halfway down it,
                                // then converted to screen coordinates before ShowTip.
                                global::System.Drawing.Point tipLocation = new global::System.Drawing.Point(iconBounds.Right, iconBounds.Top + iconBounds.Height / 2);
                                tipLocation = this.spreadControl.PointToScreen(tipLocation);
                                // The fourth argument is true only when TipWidth still equals
                                // FillTipDuration after the event.
                                this.ShowTip(tipLocation, true, tipArgs.TipText, tipArgs.TipWidth == this.FillTipDuration, tipArgs.TipWidth, tipArgs.WrapText, true);
                                // IsTipPending marks an error tip as up. It blocks re-raising the
                                // fetch on later moves and changes the tip hiding in other
                                // branches.
                                this.IsTipPending = true;
                            }
                        }
                    }
                    else
                    {
                        // Without an error message, a pending tip is hidden and IsTipPending is
                        // cleared only when the root workbook view still has an active tip window.
                        global::FarPoint.Win.Spread.SpreadView rootView = this.GetRootWorkbook();
                        if (this.IsTipPending && rootView != null && rootView.ActiveTipWindow != null && (string.IsNullOrEmpty(errorMessage) || !overIcon))
                        {
                            this.HideTip();
                            this.IsTipPending = false;
                        }
                    }
                }
                else if (this.IsTipPending)
                {
                    // Outside the last pane, or without AllowColumnDrag, a pending tip is hidden
                    // here but IsTipPending is left as it is.
                    this.HideTip();
                }

                // The note is read with the model row and the view column.
                string note = sheet.RowHeaderDataModel.GetNote(modelRow, column);
                // Moving to a cell other than the one whose note tip was last shown hides that
                // tip. This happens only under AllowColumnDrag, with no error tip pending and the
                // ActionButton visible.
                if (this.TipRowIndex != row || this.TipColumnIndex != column)
                {
                    if (this.AllowColumnDrag && !this.IsTipPending && this.ActionButton.Visible)
                    {
                        this.HideTip();
                    }
                }

                // The note indicator hit test runs only when indicators are shown, the note is not
                // empty, and the cell's NoteStyle is not NoIndicator.
                if (this.CellNoteIndicatorVisible && note != null && note.Length != 0 && sheet.RowHeader.Cells[row, column].NoteStyle != global::FarPoint.Win.Spread.NoteStyle.NoIndicator)
                {
                    global::FarPoint.Win.Spread.Cell cell = sheet.RowHeader.Cells[row, column];
                    global::System.Drawing.Size indicatorSize = global::System.Drawing.Size.Empty;
                    global::FarPoint.Win.Spread.NoteIndicatorPosition indicatorPosition = global::FarPoint.Win.Spread.NoteIndicatorPosition.TopRight;
                    // Indicator size and position come from the composite style when there is one,
                    // otherwise from the cell. With no cell they stay Size.Empty and TopRight, and
                    // only with a cell is each dimension enlarged by one.
                    if (cell != null)
                    {
                        if (style != null)
                        {
                            indicatorSize = style.NoteIndicatorSize;
                            indicatorPosition = style.NoteIndicatorPosition;
                        }
                        else
                        {
                            indicatorSize = cell.NoteIndicatorSize;
                            indicatorPosition = cell.NoteIndicatorPosition;
                        }

                        indicatorSize.Width++;
                        indicatorSize.Height++;
                    }

                    // The indicator is clipped to the cell size before it is scaled, then rounded
                    // up. Example: a style size of 6x6 becomes 7x7. In a 35x20 cell at
                    // ScaleDimensionX 1.5, ceil(10.5) gives 11 by 11.
                    int indicatorWidth = global::System.Math.Min(indicatorSize.Width, width);
                    int indicatorHeight = global::System.Math.Min(indicatorSize.Height, height);
                    indicatorWidth = global::DoubleMath.CeilToInt(indicatorWidth * this.ScaleDimensionX);
                    indicatorHeight = global::DoubleMath.CeilToInt(indicatorHeight * this.ScaleDimensionX);
                    // GetNoteIndicatorOffsets adjusts both the indicator rectangle and the note
                    // tip position for the indicator position and span. offsets[0] is the x shift
                    // and offsets[1] the y shift.
                    int[] offsets = this.GetNoteIndicatorOffsets(rowSegment, columnBand, span, indicatorPosition, indicatorWidth, indicatorHeight);
                    // Left-to-right layout right-aligns the indicator in the cell; right-to-left
                    // places it at the cell's left edge. Example, left-to-right with x 0, width
                    // 35, indicator width 11 and zero offsets: the left edge is 24.
                    global::System.Drawing.Rectangle indicatorBounds = new global::System.Drawing.Rectangle(x + width - indicatorWidth + offsets[0], y + offsets[1], indicatorWidth, indicatorHeight);
                    if (!this.IsLeftToRight())
                    {
                        indicatorBounds = new global::System.Drawing.Rectangle(x + offsets[0], y + offsets[1], indicatorWidth, indicatorHeight);
                    }

                    // The note tip is shown only while no ActionButton tip is visible, so an error
                    // tip shown earlier stays in place.
                    if (this.IsPointInNoteIndicator(indicatorBounds, indicatorPosition, new global::System.Drawing.Point(e.X, e.Y)))
                    {
                        if (!this.ActionButton.Visible)
                        {
                            global::FarPoint.Win.Spread.TextTipFetchEventArgs noteArgs = new global::FarPoint.Win.Spread.TextTipFetchEventArgs(this, note, row, column, false, this.FillTipDuration, true, true, false, false, true);
                            this.spreadControl.RaiseTextTipFetch(noteArgs);
                            if (noteArgs.ShowTip && noteArgs.TipText != null && noteArgs.TipText.Length > 0)
                            {
                                this.currentSheetIndex = rowViewportIndex;
                                this.currentColumnIndex = this.HitTestHorizontalOffset;
                                // The note tip is placed past the cell's right edge, or in
                                // right-to-left layout left of the cell by the tip width. It is
                                // moved by RowSelectorImageDisabled and sits 10 pixels below the
                                // cell top, plus the indicator offsets.
                                global::System.Drawing.Point noteLocation = new global::System.Drawing.Point(x + width + global::FarPoint.Win.Spread.SpreadView.RowSelectorImageDisabled + offsets[0], y + 10 + offsets[1]);
                                if (!this.IsLeftToRight())
                                {
                                    noteLocation = new global::System.Drawing.Point(x - noteArgs.TipWidth - global::FarPoint.Win.Spread.SpreadView.RowSelectorImageDisabled + offsets[0], y + 10 + offsets[1]);
                                }

                                // TipRowIndex and TipColumnIndex record the cell that owns the
                                // note tip; the cell-change check above compares against them.
                                this.TipRowIndex = row;
                                this.TipColumnIndex = column;
                                noteLocation = this.spreadControl.PointToScreen(noteLocation);
                                this.ShowTip(noteLocation, true, noteArgs.TipText, false, noteArgs.TipWidth, true, true);
                                // IsTipShowing marks a note tip and stops the text-tip logic below
                                // from running while it is up.
                                this.IsTipShowing = true;
                            }
                        }
                    }
                    else
                    {
                        // Off the indicator, the note tip is hidden if it is visible. Under
                        // AllowColumnDrag a pending tip is also hidden. IsTipShowing is always
                        // cleared here.
                        if (this.IsTipShowing && this.ActionButton.Visible || this.AllowColumnDrag && this.IsTipPending)
                        {
                            this.HideTip();
                        }

                        this.IsTipShowing = false;
                    }
                }

                // Text tips apply only while no note tip is showing. Column and width are reset to
                // the single column band, while x, y and height still come from the span when one
                // was used.
                if (!this.IsTipShowing && this.TextTipPolicy != global::FarPoint.Win.Spread.TextTipPolicy.Off)
                {
                    column = columnBand.Index;
                    width = columnBand.Size;
                    // Fixed and Floating policies target whichever header cell is hovered. Any
                    // other non-Off policy targets only the cell at the sheet's active row and
                    // column, and elsewhere a visible tip is hidden.
                    if (this.TextTipPolicy == global::FarPoint.Win.Spread.TextTipPolicy.Fixed || this.TextTipPolicy == global::FarPoint.Win.Spread.TextTipPolicy.Floating)
                    {
                        this.SetTipTarget(rowViewportIndex, this.HitTestHorizontalOffset, row, column, e.X, e.Y, x, y, width, height);
                    }
                    else if (row == sheet.ActiveRowIndex && column == sheet.ActiveColumnIndex)
                    {
                        this.SetTipTarget(rowViewportIndex, this.HitTestHorizontalOffset, row, column, e.X, e.Y, x, y, width, height);
                    }
                    else if (this.ActionButton.Visible)
                    {
                        this.HideTip();
                    }
                }

                // The expand hit test uses the row header's grid line settings. Over the expand
                // area the arrow cursor replaces the row header cursor.
                bool overExpand = this.IsRowHeaderExpandHit(e.X, e.Y, span, rowSegment, columnBand, sheet.RowHeaderVerticalGridLine, sheet.RowHeaderHorizontalGridLine);
                if (overExpand)
                {
                    this.spreadControl.Cursor = global::System.Windows.Forms.Cursors.Arrow;
                }
                else
                {
                    this.spreadControl.Cursor = this.GetCursor(global::FarPoint.Win.Spread.CursorType.RowHeader);
                }
            }
            else
            {
                // No header cell is under the pointer. The cursor depends on whether the point
                // lies in clipRegion, then the hovered row is repainted and the hover state is
                // reset to -1.
                if (this.clipRegion.IsVisible(e.Location))
                {
                    this.spreadControl.Cursor = this.defaultCursor2 != null ? this.defaultCursor2 : global::System.Windows.Forms.Cursors.Default;
                }
                else
                {
                    this.spreadControl.Cursor = this.arrowCursor != null ? this.arrowCursor : global::System.Windows.Forms.Cursors.Arrow;
                }

                this.InvalidateRowHeaderCells(this.HoverRowHeaderRow, -1, 1, -1);
                this.HoverRowHeaderRow = -1;
                this.AnchorPane = -1;
            }

            // Any active cell note is hidden and released on every move that reaches this point.
            // With more than one view on the sheet, the controls of the views at indices 0 to
            // Count - 2 in SpreadViews are invalidated.
            if (this.activeCellNote != null)
            {
                this.activeCellNote.Visible = false;
                this.activeCellNote = null;
                if (sheet.SpreadViews.Count > 1)
                {
                    for (int i = 0; i < sheet.SpreadViews.Count - 1; i++)
                    {
                        ((global::FarPoint.Win.Spread.SpreadView)sheet.SpreadViews[i]).spreadControl.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Column header counterpart of the row handler. An active drag fill can take the move
        /// first. After that come resize lines and one handle test, and otherwise table header
        /// buttons and drag-fill buttons are tested before the usual header cell hover, note, text
        /// tip and filter/sort button logic. There is no error-icon logic here.
        /// </summary>
        internal void HandleColumnHeaderMouseMove(int columnViewportIndex, global::System.Windows.Forms.MouseEventArgs e)
        {
            global::FarPoint.Win.Spread.SheetView sheet = this.GetSheetView();
            if (sheet == null)
            {
                return;
            }

            // The same resize permission test as for rows, but using the FormatColumns lock.
            bool isLegacyProtect = (sheet.Worksheet.WorkbookCore.LegacyBehaviorsCore & global::GrapeCity.Spreadsheet.LegacyBehaviors.Protect) != 0;
            bool canResize = isLegacyProtect || this.spreadControl.IgnoreProtection || this.IsEditAllowed(sheet.Worksheet, global::GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns);
            // When a fill drag is active, undo is enabled and a fill state exists,
            // UpdateDragFillHover decides the move. A true result returns at once, leaving the
            // cursor, hover, tips and any active cell note unchanged.
            global::FillRegion fillRegion = this.GetActiveDragFillState();
            if (this.IsFillDragActive && this.UndoEnabled && fillRegion != null && this.UpdateDragFillHover(fillRegion, e.X, e.Y))
            {
                return;
            }

            // Here the horizontal offset is compared with currentSheetIndex and the viewport with
            // currentColumnIndex, the reverse of the row handler. A visible tip is hidden when
            // either differs, with no IsTipPending check.
            if (this.currentSheetIndex != this.HitTestHorizontalOffset || this.currentColumnIndex != columnViewportIndex)
            {
                if (this.ActionButton.Visible)
                {
                    this.HideTip();
                }
            }

            this.UpdatePanelState(false);
            // The row comes from GetRowSegmentEnd at e.Y and the column band from this column
            // viewport, mirroring the row handler's lookups.
            global::SheetSegment rowSegment = this.GetRowSegmentEnd(e.Y);
            global::AxisBand columnBand = this.GetColumnSegmentByViewport(columnViewportIndex, e.X);
            global::AxisBand resizeColumn = this.FindColumnResizeAt(columnViewportIndex, e.X);
            global::AxisBand frozenResizeColumn = columnViewportIndex == 0 ? this.FindColumnResizeAt(-1, e.X) : null;
            global::AxisBand handleColumn = columnViewportIndex == -1 || columnViewportIndex == 0 ? this.FindColumnResizeHandle(e.X) : null;
            global::CellSpan span = this.GetColumnHeaderCellEnd(columnViewportIndex, e.X, e.Y);
            // hasTableButton and table carry the table check from the final branch through to the
            // cursor choice at its end.
            bool hasTableButton = false;
            global::FarPoint.Win.Spread.TableView table = null;
            if (resizeColumn != null)
            {
                if (canResize)
                {
                    // A column of size 0 takes the zero-resize cursor only when
                    // ResizeZeroIndicator is Enhanced. Otherwise expandCursor is used, or VSplit
                    // when that field is null.
                    if (resizeColumn.Size == 0 && this.ResizeZeroIndicator == global::FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                    {
                        this.spreadControl.Cursor = this.columnResizeZeroCursor != null ? this.columnResizeZeroCursor : global::SpreadResources.CursorFactory.ColumnResizeZeroCursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.expandCursor != null ? this.expandCursor : global::System.Windows.Forms.Cursors.VSplit;
                    }
                }

                if (this.ActionButton.Visible)
                {
                    this.HideTip();
                }

                // Hover moves to the resize column unless isClipboardBusy is set, and repaints the
                // old and new columns in the same way as the row handler.
                if (!this.isClipboardBusy)
                {
                    if (this.HoverColumnHeaderColumn != -1 && resizeColumn.Index != this.HoverColumnHeaderColumn)
                    {
                        this.InvalidateColumnHeaderCells(-1, this.HoverColumnHeaderColumn, -1, 1);
                    }

                    if (resizeColumn.Index != this.HoverColumnHeaderColumn)
                    {
                        this.InvalidateColumnHeaderCells(-1, resizeColumn.Index, -1, 1);
                    }

                    this.HoverColumnHeaderColumn = resizeColumn.Index;
                }
            }
            else if (frozenResizeColumn != null && sheet.GetColumnSizeable(frozenResizeColumn.Index))
            {
                // A frozen resize line counts only if that column is sizeable. The hovered column
                // is repainted, but HoverColumnHeaderColumn keeps its value.
                this.InvalidateColumnHeaderCells(-1, this.HoverColumnHeaderColumn, -1, 1);
                if (canResize)
                {
                    if (frozenResizeColumn.Size == 0 && this.ResizeZeroIndicator == global::FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                    {
                        this.spreadControl.Cursor = this.columnResizeZeroCursor != null ? this.columnResizeZeroCursor : global::SpreadResources.CursorFactory.ColumnResizeZeroCursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.expandCursor != null ? this.expandCursor : global::System.Windows.Forms.Cursors.VSplit;
                    }
                }

                if (this.ActionButton.Visible)
                {
                    this.HideTip();
                }
            }
            else if (handleColumn != null)
            {
                // The resize handle takes the plain column resize cursor; a column of size 0 is
                // not considered here.
                if (canResize)
                {
                    this.spreadControl.Cursor = this.expandCursor != null ? this.expandCursor : global::System.Windows.Forms.Cursors.VSplit;
                }

                if (this.ActionButton.Visible)
                {
                    this.HideTip();
                }
            }
            else
            {
                // Table header buttons are looked up only when IsWorking is not set, and only for
                // the table at the sheet's active cell. The button key combines this viewport, the
                // table's first data row and the column.
                if (columnBand != null && !this.IsWorking)
                {
                    global::FarPoint.Win.Spread.SheetView tableSheet = sheet;
                    global::FarPoint.Win.Spread.TableView activeTable = sheet.GetTable(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                    table = activeTable;
                    // A button is looked for only when the table header is visible and the hovered
                    // column falls inside the table's data range.
                    if (this.IsTableHeaderVisible(tableSheet, activeTable) && table.DataRange.IntersectColumn(columnBand.Index))
                    {
                        hasTableButton = this.buttonsByCell.ContainsKey(new global::FarPoint.Win.Spread.SpreadView.CellKey(0, columnViewportIndex, table.DataRange.Row, columnBand.Index));
                    }
                }

                bool overCellButton = false;
                if (hasTableButton)
                {
                    // The pointer must be inside the button's Bounds2 to count as over it.
                    if (this.buttonsByCell[new global::FarPoint.Win.Spread.SpreadView.CellKey(0, columnViewportIndex, table.DataRange.Row, columnBand.Index)].Bounds2.Contains(e.Location))
                    {
                        overCellButton = true;
                    }
                }

                // A drag-fill button uses row -1 in its key and is checked only when no table
                // button was hit.
                if (!overCellButton && columnBand != null && !this.IsWorking && this.dragFillStateByKey.ContainsKey(new global::FarPoint.Win.Spread.SpreadView.CellKey(0, columnViewportIndex, -1, columnBand.Index)))
                {
                    if (this.dragFillStateByKey[new global::FarPoint.Win.Spread.SpreadView.CellKey(0, columnViewportIndex, -1, columnBand.Index)].Bounds2.Contains(e.Location))
                    {
                        overCellButton = true;
                    }
                }

                // Over either kind of button the hand cursor is shown, and the hovered column is
                // repainted and reset to -1.
                if (overCellButton)
                {
                    this.spreadControl.Cursor = global::System.Windows.Forms.Cursors.Hand;
                    if (this.HoverColumnHeaderColumn != -1)
                    {
                        this.InvalidateColumnHeaderCells(-1, this.HoverColumnHeaderColumn, -1, 1);
                        this.HoverColumnHeaderColumn = -1;
                    }
                }
                else if (rowSegment != null && columnBand != null)
                {
                    int row;
                    int column;
                    int x;
                    int y;
                    int width;
                    int height;
                    // A Kind 0 span supplies the whole span rectangle and its anchor row and
                    // column; otherwise the single row segment and column band are used.
                    if (span != null && span.Kind == 0)
                    {
                        row = span.Row;
                        column = span.Column;
                        x = span.X;
                        y = span.Y;
                        width = span.Width;
                        height = span.Height;
                    }
                    else
                    {
                        row = rowSegment.Index;
                        column = columnBand.Index;
                        x = columnBand.Start;
                        y = rowSegment.Origin;
                        width = columnBand.Size;
                        height = rowSegment.Size;
                    }

                    // The previously hovered column is repainted when the pointer has moved to a
                    // different column.
                    if (this.HoverColumnHeaderColumn != -1 && column != this.HoverColumnHeaderColumn)
                    {
                        this.InvalidateColumnHeaderCells(-1, this.HoverColumnHeaderColumn, -1, 1);
                    }

                    // A Kind 0 span repaints all of its ColumnCount columns on every move, even
                    // when the hover is unchanged. Otherwise the single column repaints under the
                    // same rule as rows, with AnchorColumn3 holding the row from the previous
                    // move.
                    if (span != null && span.Kind == 0)
                    {
                        this.InvalidateColumnHeaderCells(-1, column, -1, span.ColumnCount);
                    }
                    else if (column != this.HoverColumnHeaderColumn || this.CellSpanSelectionPolicy != global::FarPoint.Win.Spread.CellSpanSelectionPolicy.Default && row != this.AnchorColumn3)
                    {
                        this.InvalidateColumnHeaderCells(-1, column, -1, 1);
                    }

                    this.HoverColumnHeaderColumn = column;
                    this.AnchorColumn3 = row;
                    // Column header notes use the view row and the model column, the mirror of the
                    // row header.
                    int modelColumn = sheet.GetModelColumnFromViewColumn(column);
                    string note = sheet.ColumnHeaderDataModel.GetNote(row, modelColumn);
                    if (this.TipRowIndex != row || this.TipColumnIndex != column)
                    {
                        if (this.ActionButton.Visible)
                        {
                            this.HideTip();
                        }
                    }

                    // The indicator geometry matches the row header branch. Here the composite
                    // style is fetched only when the cell exists.
                    if (this.CellNoteIndicatorVisible && note != null && note.Length != 0 && sheet.ColumnHeader.Cells[row, column].NoteStyle != global::FarPoint.Win.Spread.NoteStyle.NoIndicator)
                    {
                        global::FarPoint.Win.Spread.Cell cell = sheet.ColumnHeader.Cells[row, column];
                        global::System.Drawing.Size indicatorSize = global::System.Drawing.Size.Empty;
                        global::FarPoint.Win.Spread.NoteIndicatorPosition indicatorPosition = global::FarPoint.Win.Spread.NoteIndicatorPosition.TopRight;
                        if (cell != null)
                        {
                            global::FarPoint.Win.Spread.StyleInfo style = sheet.ColumnHeaderStyleModel.GetCompositeInfo(row, modelColumn, row % sheet.ColumnHeaderStyleModel.AltRowCount, null);
                            if (style != null)
                            {
                                indicatorSize = style.NoteIndicatorSize;
                                indicatorPosition = style.NoteIndicatorPosition;
                            }
                            else
                            {
                                indicatorSize = cell.NoteIndicatorSize;
                                indicatorPosition = cell.NoteIndicatorPosition;
                            }

                            indicatorSize.Width++;
                            indicatorSize.Height++;
                        }

                        // Clip the indicator to the cell, then scale and round up. A 7-pixel
                        // indicator in a 5-pixel-wide cell at scale 2 becomes 10 pixels wide.
                        int indicatorWidth = global::System.Math.Min(indicatorSize.Width, width);
                        int indicatorHeight = global::System.Math.Min(indicatorSize.Height, height);
                        indicatorWidth = global::DoubleMath.CeilToInt(indicatorWidth * this.ScaleDimensionX);
                        indicatorHeight = global::DoubleMath.CeilToInt(indicatorHeight * this.ScaleDimensionX);
                        int[] offsets = this.GetNoteIndicatorOffsets(rowSegment, columnBand, span, indicatorPosition, indicatorWidth, indicatorHeight);
                        global::System.Drawing.Rectangle indicatorBounds = new global::System.Drawing.Rectangle(x + width - indicatorWidth + offsets[0], y + offsets[1], indicatorWidth, indicatorHeight);
                        if (!this.IsLeftToRight())
                        {
                            indicatorBounds = new global::System.Drawing.Rectangle(x + offsets[0], y + offsets[1], indicatorWidth, indicatorHeight);
                        }

                        if (this.IsPointInNoteIndicator(indicatorBounds, indicatorPosition, new global::System.Drawing.Point(e.X, e.Y)))
                        {
                            // As in the row header, the note tip is shown only while no
                            // ActionButton tip is visible.
                            if (!this.ActionButton.Visible)
                            {
                                global::FarPoint.Win.Spread.TextTipFetchEventArgs noteArgs = new global::FarPoint.Win.Spread.TextTipFetchEventArgs(this, note, row, column, false, this.FillTipDuration, true, false, true, false, true);
                                this.spreadControl.RaiseTextTipFetch(noteArgs);
                                if (noteArgs.ShowTip && noteArgs.TipText != null && noteArgs.TipText.Length > 0)
                                {
                                    // The tip location is stored in the same reversed order as the
                                    // check at the top of this method, so that check can match it
                                    // on later moves.
                                    this.currentSheetIndex = this.HitTestHorizontalOffset;
                                    this.currentColumnIndex = columnViewportIndex;
                                    global::System.Drawing.Point noteLocation = new global::System.Drawing.Point(x + width + global::FarPoint.Win.Spread.SpreadView.RowSelectorImageDisabled + offsets[0], y + 10 + offsets[1]);
                                    if (!this.IsLeftToRight())
                                    {
                                        noteLocation = new global::System.Drawing.Point(x - noteArgs.TipWidth - global::FarPoint.Win.Spread.SpreadView.RowSelectorImageDisabled + offsets[0], y + 10 + offsets[1]);
                                    }

                                    this.TipColumnIndex = column;
                                    this.TipRowIndex = row;
                                    noteLocation = this.spreadControl.PointToScreen(noteLocation);
                                    this.ShowTip(noteLocation, true, noteArgs.TipText, false, noteArgs.TipWidth, true, true);
                                    this.IsTipShowing = true;
                                }
                            }
                        }
                        else
                        {
                            // Off the indicator, a pending tip is hidden whether or not
                            // AllowColumnDrag is set, unlike in the row header.
                            if (this.IsTipShowing && this.ActionButton.Visible || this.IsTipPending)
                            {
                                this.HideTip();
                            }

                            this.IsTipShowing = false;
                        }
                    }

                    // For text tips a span supplies its AnchorColumn and full Width, so the tip
                    // targets the span's anchor column. The active-cell test below compares that
                    // anchor column.
                    if (!this.IsTipShowing && this.TextTipPolicy != global::FarPoint.Win.Spread.TextTipPolicy.Off)
                    {
                        column = span != null ? span.AnchorColumn : columnBand.Index;
                        width = span != null ? span.Width : columnBand.Size;
                        if (this.TextTipPolicy == global::FarPoint.Win.Spread.TextTipPolicy.Fixed || this.TextTipPolicy == global::FarPoint.Win.Spread.TextTipPolicy.Floating)
                        {
                            this.SetTipTarget(this.HitTestHorizontalOffset, columnViewportIndex, row, column, e.X, e.Y, x, y, width, height);
                        }
                        else if (row == sheet.ActiveRowIndex && column == sheet.ActiveColumnIndex)
                        {
                            this.SetTipTarget(this.HitTestHorizontalOffset, columnViewportIndex, row, column, e.X, e.Y, x, y, width, height);
                        }
                        else if (this.ActionButton.Visible)
                        {
                            this.HideTip();
                        }
                    }

                    // For a table header with a button, the plain column header cursor is used
                    // when the owner's operation mode is Normal or ReadOnly, cell selection blocks
                    // are allowed and the selection unit is Cell. In that case the filter/sort
                    // button test is skipped.
                    if (hasTableButton && (table.Owner.EffectiveOperationMode == global::FarPoint.Win.Spread.OperationMode.Normal || table.Owner.EffectiveOperationMode == global::FarPoint.Win.Spread.OperationMode.ReadOnly) && (this.SelectionBlockFlags & global::FarPoint.Win.Spread.SelectionBlockOptions.Cells) == global::FarPoint.Win.Spread.SelectionBlockOptions.Cells && table.Owner.EffectiveSelectionUnit == global::FarPoint.Win.Spread.SelectionUnit.Cell)
                    {
                        this.spreadControl.Cursor = this.GetCursor(global::FarPoint.Win.Spread.CursorType.ColumnHeader);
                    }
                    else
                    {
                        // Otherwise, when the column allows filtering or auto sort, the renderer
                        // comes from the composite style, or from the active skin when the style
                        // has none. Only a ColumnHeaderRenderer gets the button hit test.
                        bool overButton = false;
                        bool allowFilter = sheet.GetColumnAllowFilter(column);
                        bool allowSort = sheet.GetColumnAllowAutoSort(column);
                        if (allowFilter | allowSort)
                        {
                            global::FarPoint.Win.Spread.StyleInfo headerStyle = sheet.ColumnHeaderStyleModel.GetCompositeInfo(row, modelColumn, row % sheet.ColumnHeaderStyleModel.AltRowCount, null);
                            global::FarPoint.Win.Spread.CellType.IRenderer renderer = headerStyle.Renderer;
                            if (renderer == null)
                            {
                                renderer = this.spreadControl.ActiveSkin?.ColumnHeaderRenderer;
                            }

                            if (renderer is global::FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)
                            {
                                // Each allowed feature adds one scaled button width, so the strip
                                // is one or two buttons wide.
                                int buttonsWidth = 0;
                                int buttonSize = global::FarPoint.Win.Spread.CellType.ColumnHeaderRenderer.GetFilterSortButtonSize(this.ScaleDimensionX);
                                if (allowFilter)
                                {
                                    buttonsWidth += buttonSize;
                                }

                                if (allowSort)
                                {
                                    buttonsWidth += buttonSize;
                                }

                                int buttonTop = global::FarPoint.Win.Spread.SpreadView.GetCenteredHeaderOffset(renderer, y, height, buttonSize);
                                // The strip checked is at the cell's right end, and in
                                // right-to-left layout the strip at its left end is also checked.
                                // Example: both features allowed, button size 16, x 100, width 80:
                                // the right strip runs from 148 to 180, and e.Y must lie between
                                // buttonTop and buttonTop + 16.
                                if (this.IsRightToLeft() && e.X >= x && e.X <= x + buttonsWidth || e.X >= x + width - buttonsWidth && e.X <= x + width)
                                {
                                    if (e.Y >= buttonTop && e.Y <= buttonTop + buttonSize)
                                    {
                                        this.spreadControl.Cursor = global::System.Windows.Forms.Cursors.Arrow;
                                        overButton = true;
                                    }
                                }
                            }
                        }

                        // When no filter or sort button is under the pointer, the regular column
                        // header cursor applies.
                        if (!overButton)
                        {
                            this.spreadControl.Cursor = this.GetCursor(global::FarPoint.Win.Spread.CursorType.ColumnHeader);
                        }
                    }
                }
                else
                {
                    // No header cell is under the pointer. Outside clipRegion this uses
                    // Cursors.Arrow directly rather than arrowCursor, and the hover state is
                    // cleared.
                    if (this.clipRegion.IsVisible(e.Location))
                    {
                        this.spreadControl.Cursor = this.defaultCursor2 != null ? this.defaultCursor2 : global::System.Windows.Forms.Cursors.Default;
                    }
                    else
                    {
                        this.spreadControl.Cursor = global::System.Windows.Forms.Cursors.Arrow;
                    }

                    this.InvalidateColumnHeaderCells(-1, this.HoverColumnHeaderColumn, -1, 1);
                    this.HoverColumnHeaderColumn = -1;
                    this.AnchorColumn3 = -1;
                }
            }

            // Same cleanup as the row handler: the active cell note is hidden and released, and
            // the other views' controls are invalidated.
            if (this.activeCellNote != null)
            {
                this.activeCellNote.Visible = false;
                this.activeCellNote = null;
                if (sheet.SpreadViews.Count > 1)
                {
                    for (int i = 0; i < sheet.SpreadViews.Count - 1; i++)
                    {
                        ((global::FarPoint.Win.Spread.SpreadView)sheet.SpreadViews[i]).spreadControl.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the top of a box of the given size centered vertically in a header, never above
        /// top. Plain renderers halve with integer division, which rounds toward zero; the enhanced
        /// column and row header renderers round the half up. Example: top 10, height 25, size 16
        /// gives 14 for plain and 15 for enhanced. If size exceeds height, the result is top.
        /// </summary>
        internal static int GetCenteredHeaderOffset(global::FarPoint.Win.Spread.CellType.IRenderer renderer, int top, int height, int size)
        {
            if (!(renderer is global::FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer) && !(renderer is global::FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer))
            {
                return top + global::System.Math.Max(0, (height - size) / 2);
            }

            return top + global::System.Math.Max(0, (int)global::System.Math.Ceiling((double)((height - size) / 2f)));
        }

        /// <summary>
        /// Column footer counterpart of the column header handler. It keeps the same resize
        /// precedence but has no drag-fill, table or filter/sort checks, and no tip is hidden on
        /// resize lines. UpdatePanelState runs only once a footer cell is hit, after the hover
        /// update.
        /// </summary>
        internal void HandleColumnFooterMouseMove(int columnViewportIndex, global::System.Windows.Forms.MouseEventArgs e)
        {
            global::FarPoint.Win.Spread.SheetView sheet = this.GetSheetView();
            if (sheet == null)
            {
                return;
            }

            // The same FormatColumns permission as the column header; it only gates the resize
            // cursors.
            bool isLegacyProtect = (sheet.Worksheet.WorkbookCore.LegacyBehaviorsCore & global::GrapeCity.Spreadsheet.LegacyBehaviors.Protect) != 0;
            bool canResize = isLegacyProtect || this.spreadControl.IgnoreProtection || this.IsEditAllowed(sheet.Worksheet, global::GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns);
            global::SheetSegment rowSegment = this.GetRowHeaderSegmentEnd(e.Y);
            global::AxisBand columnBand = this.GetColumnSegmentByViewport(columnViewportIndex, e.X);
            global::AxisBand resizeColumn = this.FindColumnResizeAt(columnViewportIndex, e.X);
            global::AxisBand frozenResizeColumn = columnViewportIndex == 0 ? this.FindColumnResizeAt(-1, e.X) : null;
            global::AxisBand handleColumn = columnViewportIndex == -1 || columnViewportIndex == 0 ? this.FindColumnResizeHandle(e.X) : null;
            global::CellSpan span = this.GetRowHeaderCellRowEnd(columnViewportIndex, e.X, e.Y);
            if (resizeColumn != null)
            {
                if (canResize)
                {
                    if (resizeColumn.Size == 0 && this.ResizeZeroIndicator == global::FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                    {
                        this.spreadControl.Cursor = this.columnResizeZeroCursor != null ? this.columnResizeZeroCursor : global::SpreadResources.CursorFactory.ColumnResizeZeroCursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.expandCursor != null ? this.expandCursor : global::System.Windows.Forms.Cursors.VSplit;
                    }
                }

                // Hover moves to the resize column unless isClipboardBusy is set, repainting the
                // old and new footer columns.
                if (!this.isClipboardBusy)
                {
                    if (this.HoverColumnFooterColumn != -1 && resizeColumn.Index != this.HoverColumnFooterColumn)
                    {
                        this.InvalidateColumnFooterCells(-1, this.HoverColumnFooterColumn, -1, 1);
                    }

                    if (resizeColumn.Index != this.HoverColumnFooterColumn)
                    {
                        this.InvalidateColumnFooterCells(-1, resizeColumn.Index, -1, 1);
                    }

                    this.HoverColumnFooterColumn = resizeColumn.Index;
                }
            }
            else if (frozenResizeColumn != null && sheet.GetColumnSizeable(frozenResizeColumn.Index))
            {
                // A frozen resize line counts only if the column is sizeable. Unlike the column
                // header, nothing is repainted here and the hover column stays as it is.
                if (canResize)
                {
                    if (frozenResizeColumn.Size == 0 && this.ResizeZeroIndicator == global::FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                    {
                        this.spreadControl.Cursor = this.columnResizeZeroCursor != null ? this.columnResizeZeroCursor : global::SpreadResources.CursorFactory.ColumnResizeZeroCursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.expandCursor != null ? this.expandCursor : global::System.Windows.Forms.Cursors.VSplit;
                    }
                }
            }
            else if (handleColumn != null)
            {
                // The footer resize handle only sets the column resize cursor and leaves the hover
                // and tips untouched.
                if (canResize)
                {
                    this.spreadControl.Cursor = this.expandCursor != null ? this.expandCursor : global::System.Windows.Forms.Cursors.VSplit;
                }
            }
            else if (rowSegment != null && columnBand != null)
            {
                int row;
                int column;
                int x;
                int y;
                int width;
                int height;
                // A Kind 0 span supplies the footer cell rectangle; otherwise the row segment and
                // column band are used.
                if (span != null && span.Kind == 0)
                {
                    row = span.Row;
                    column = span.Column;
                    x = span.X;
                    y = span.Y;
                    width = span.Width;
                    height = span.Height;
                }
                else
                {
                    row = rowSegment.Index;
                    column = columnBand.Index;
                    x = columnBand.Start;
                    y = rowSegment.Origin;
                    width = columnBand.Size;
                    height = rowSegment.Size;
                }

                if (this.HoverColumnFooterColumn != -1 && column != this.HoverColumnFooterColumn)
                {
                    this.InvalidateColumnFooterCells(-1, this.HoverColumnFooterColumn, -1, 1);
                }

                // The new footer column is repainted when it is newly hovered. Under a non-Default
                // CellSpanSelectionPolicy it is also repainted when the row differs from
                // AnchorRow3.
                if (column != this.HoverColumnFooterColumn || this.CellSpanSelectionPolicy != global::FarPoint.Win.Spread.CellSpanSelectionPolicy.Default && row != this.AnchorRow3)
                {
                    this.InvalidateColumnFooterCells(-1, column, -1, 1);
                }

                this.HoverColumnFooterColumn = column;
                this.AnchorRow3 = row;
                // Footer notes use the view row and the model column.
                int modelColumn = sheet.GetModelColumnFromViewColumn(column);
                string note = sheet.ColumnFooterDataModel.GetNote(row, modelColumn);
                if (this.TipRowIndex != row || this.TipColumnIndex != column)
                {
                    if (this.ActionButton.Visible)
                    {
                        this.HideTip();
                    }
                }

                // In this handler the panel state update happens only on a footer cell hit, after
                // the hover fields are set.
                this.UpdatePanelState(false);
                if (this.CellNoteIndicatorVisible && note != null && note.Length != 0 && sheet.ColumnFooter.Cells[row, column].NoteStyle != global::FarPoint.Win.Spread.NoteStyle.NoIndicator)
                {
                    global::FarPoint.Win.Spread.Cell cell = sheet.ColumnFooter.Cells[row, column];
                    global::System.Drawing.Size indicatorSize = global::System.Drawing.Size.Empty;
                    global::FarPoint.Win.Spread.NoteIndicatorPosition indicatorPosition = global::FarPoint.Win.Spread.NoteIndicatorPosition.TopRight;
                    if (cell != null)
                    {
                        // The composite footer style is fetched only when the cell exists. Both
                        // sources feed the size and position, which are then enlarged by one.
                        global::FarPoint.Win.Spread.StyleInfo style = sheet.ColumnFooterStyleModel.GetCompositeInfo(row, modelColumn, row % sheet.ColumnFooterStyleModel.AltRowCount, null);
                        if (style != null)
                        {
                            indicatorSize = style.NoteIndicatorSize;
                            indicatorPosition = style.NoteIndicatorPosition;
                        }
                        else
                        {
                            indicatorSize = cell.NoteIndicatorSize;
                            indicatorPosition = cell.NoteIndicatorPosition;
                        }

                        indicatorSize.Width++;
                        indicatorSize.Height++;
                    }

                    int indicatorWidth = global::System.Math.Min(indicatorSize.Width, width);
                    int indicatorHeight = global::System.Math.Min(indicatorSize.Height, height);
                    indicatorWidth = global::DoubleMath.CeilToInt(indicatorWidth * this.ScaleDimensionX);
                    indicatorHeight = global::DoubleMath.CeilToInt(indicatorHeight * this.ScaleDimensionX);
                    // Footer indicator bounds start from gridX and gridY given by
                    // ComputeGridOffsets rather than the raw x and y. The note tip position below
                    // still uses x and y.
                    this.ComputeGridOffsets(sheet, row, column, x, y, out int gridX, out int gridY);
                    int[] offsets = this.GetNoteIndicatorOffsets(rowSegment, columnBand, span, indicatorPosition, indicatorWidth, indicatorHeight);
                    global::System.Drawing.Rectangle indicatorBounds = new global::System.Drawing.Rectangle(gridX + width - indicatorWidth + offsets[0], gridY + offsets[1], indicatorWidth, indicatorHeight);
                    if (!this.IsLeftToRight())
                    {
                        indicatorBounds = new global::System.Drawing.Rectangle(gridX + offsets[0], gridY + offsets[1], indicatorWidth, indicatorHeight);
                    }

                    if (this.IsPointInNoteIndicator(indicatorBounds, indicatorPosition, new global::System.Drawing.Point(e.X, e.Y)))
                    {
                        // The note tip is shown only while no ActionButton tip is visible; the
                        // event's ShowTip and TipText decide whether it appears.
                        if (!this.ActionButton.Visible)
                        {
                            global::FarPoint.Win.Spread.TextTipFetchEventArgs noteArgs = new global::FarPoint.Win.Spread.TextTipFetchEventArgs(this, note, row, column, false, this.FillTipDuration, true, false, false, true, true);
                            this.spreadControl.RaiseTextTipFetch(noteArgs);
                            if (noteArgs.ShowTip && noteArgs.TipText != null && noteArgs.TipText.Length > 0)
                            {
                                // The footer records FooterArea in currentSheetIndex, whereas the
                                // header handlers record a viewport or an offset there.
                                this.currentSheetIndex = global::FarPoint.Win.Spread.SpreadView.FooterArea;
                                this.currentColumnIndex = columnViewportIndex;
                                global::System.Drawing.Point noteLocation = new global::System.Drawing.Point(x + width + global::FarPoint.Win.Spread.SpreadView.RowSelectorImageDisabled + offsets[0], y + 10 + offsets[1]);
                                if (!this.IsLeftToRight())
                                {
                                    noteLocation = new global::System.Drawing.Point(x - noteArgs.TipWidth - global::FarPoint.Win.Spread.SpreadView.RowSelectorImageDisabled + offsets[0], y + 10 + offsets[1]);
                                }

                                this.TipColumnIndex = column;
                                this.TipRowIndex = row;
                                noteLocation = this.spreadControl.PointToScreen(noteLocation);
                                this.ShowTip(noteLocation, true, noteArgs.TipText, false, noteArgs.TipWidth, true, true);
                                this.IsTipShowing = true;
                            }
                        }
                    }
                    else
                    {
                        // Off the indicator, a visible note tip or a pending tip is hidden and
                        // IsTipShowing is cleared.
                        if (this.IsTipShowing && this.ActionButton.Visible || this.IsTipPending)
                        {
                            this.HideTip();
                        }

                        this.IsTipShowing = false;
                    }
                }

                // Text tips in the footer target FooterArea with this viewport. A span supplies
                // its anchor column and width.
                if (!this.IsTipShowing && this.TextTipPolicy != global::FarPoint.Win.Spread.TextTipPolicy.Off)
                {
                    column = span != null ? span.AnchorColumn : columnBand.Index;
                    width = span != null ? span.Width : columnBand.Size;
                    if (this.TextTipPolicy == global::FarPoint.Win.Spread.TextTipPolicy.Fixed || this.TextTipPolicy == global::FarPoint.Win.Spread.TextTipPolicy.Floating)
                    {
                        this.SetTipTarget(global::FarPoint.Win.Spread.SpreadView.FooterArea, columnViewportIndex, row, column, e.X, e.Y, x, y, width, height);
                    }
                    else if (row == sheet.ActiveRowIndex && column == sheet.ActiveColumnIndex)
                    {
                        this.SetTipTarget(global::FarPoint.Win.Spread.SpreadView.FooterArea, columnViewportIndex, row, column, e.X, e.Y, x, y, width, height);
                    }
                    else if (this.ActionButton.Visible)
                    {
                        this.HideTip();
                    }
                }

                // Every footer cell hit ends with the column footer cursor; there is no expand or
                // button area in the footer.
                this.spreadControl.Cursor = this.GetCursor(global::FarPoint.Win.Spread.CursorType.ColumnFooter);
            }
            else
            {
                // No footer cell is under the pointer. The cursor depends on clipRegion, and the
                // footer hover state is reset to -1.
                if (this.clipRegion.IsVisible(e.Location))
                {
                    this.spreadControl.Cursor = this.defaultCursor2 != null ? this.defaultCursor2 : global::System.Windows.Forms.Cursors.Default;
                }
                else
                {
                    this.spreadControl.Cursor = global::System.Windows.Forms.Cursors.Arrow;
                }

                this.InvalidateColumnFooterCells(-1, this.HoverColumnFooterColumn, -1, 1);
                this.HoverColumnFooterColumn = -1;
                this.AnchorRow3 = -1;
            }

            // Same active cell note cleanup as the header handlers.
            if (this.activeCellNote != null)
            {
                this.activeCellNote.Visible = false;
                this.activeCellNote = null;
                if (sheet.SpreadViews.Count > 1)
                {
                    for (int i = 0; i < sheet.SpreadViews.Count - 1; i++)
                    {
                        ((global::FarPoint.Win.Spread.SpreadView)sheet.SpreadViews[i]).spreadControl.Invalidate();
                    }
                }
            }
        }
    }
}
