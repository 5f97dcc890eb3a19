/*
 * Handles one mouse move over a single viewport pane of a sheet. It first hides comment popups,
 * bottom panels and tips that belong to another pane, then offers the event in turn to the
 * split-box tooltip, the hosted control container, the validation note, the input handler, the
 * notes container and mouse forwarding; any of these can end processing early. If none consumes
 * it, the method hit-tests the cell under the pointer and, from that cell's style, value and cell
 * type, chooses the cursor and drives hover comments, note and error tips, hyperlink hover,
 * reserved-object tooltips, formula-reference hover, chart-data indicators and validation-icon
 * tips. Fields such as HoverCellRow, HoverCellColumn, IsTipShowing, IsTipPending, activeCellNote,
 * linkTipIndex and lastFocusedRange carry hover state from one move to the next.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using FarPoint.Win.Spread.CellType;

    public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
    {
        /// <summary>
        /// Returns true only when the input handler consumes the move. Every other path returns
        /// false, including the paths where an overlay, control or forwarder has already handled
        /// it, so callers cannot use the result to tell "handled" from "ignored". rowViewport and
        /// columnViewport identify the pane under the pointer and are passed on to every geometry
        /// query below.
        /// </summary>
        internal bool HandleMouseMove(int rowViewport, int columnViewport, MouseEventArgs e)
        {
            // Without a sheet view there is nothing to hit-test, so the method returns before any
            // hover state is changed.
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return false;
            }
            // currentSheetIndex and currentColumnIndex hold the pane pair recorded when a note or
            // error tip was last shown. Moving into a different pane hides a visible tip at once,
            // unless a tip is still pending.
            if ((this.currentSheetIndex != rowViewport) || (this.currentColumnIndex != columnViewport))
            {
                if (this.ActionButton.Visible && !this.IsTipPending)
                {
                    this.HideTip();
                }
            }
            // The comment popup stores the pane it was opened from. Leaving that pane only
            // schedules a hide, so the popup can still close on its own delay instead of vanishing
            // on the first move.
            if (this.commentPopup != null)
            {
                if ((this.commentPopup.viewportRow != rowViewport) || (this.commentPopup.viewportColumn != columnViewport))
                {
                    if (this.commentPopup.Visible)
                    {
                        this.commentPopup.ScheduleHide();
                    }
                }
            }
            // The bottom panel follows the same pane rule as the comment popup: it is scheduled to
            // hide, not closed at once, when the pointer moves to another pane.
            if (this.bottomPanel != null)
            {
                if ((this.bottomPanel.viewportRow != rowViewport) || (this.bottomPanel.viewportColumn != columnViewport))
                {
                    if (this.bottomPanel.Visible)
                    {
                        this.bottomPanel.ScheduleHide();
                    }
                }
            }
            // A pointer over the split box takes priority over every cell-level behavior. The
            // method always returns from here, whether or not the tooltip was shown this time.
            if (this.CanPaintNote(sheetView) && this.IsPointOverSplitBox(e.Location, rowViewport, columnViewport))
            {
                // MouseToolTipVisible stops the tooltip from being rebuilt on every move while the
                // pointer stays on the box. The flag is cleared again at the next branch once the
                // pointer leaves.
                if (!this.MouseToolTipVisible)
                {
                    this.spreadControl.Cursor = System.Windows.Forms.Cursors.Arrow;
                    Rectangle buttonBounds = this.ActiveEditStateValue.bounds;
                    this.Invalidate(buttonBounds);
                    // The tooltip is anchored just beyond the button's top-right corner. For
                    // example, bounds at (100, 20) with size 16x16 put the tip at (118, 22).
                    Point point2 = new Point(buttonBounds.Right + 2, buttonBounds.Top + 2);
                    this.ShowTooltip(rowViewport, columnViewport, this.ActiveEditStateValue.rowIndex, this.ActiveEditStateValue.columnIndex, global::SpreadResources.Resources.GetString("SpreadCardViewButton.ToolTipTitle"), global::SpreadResources.Resources.GetString("SpreadCardViewButton.ToolTip"), point2, -1, null);
                    this.MouseToolTipVisible = true;
                }
                return false;
            }
            if (this.MouseToolTipVisible && (this.ActiveEditStateValue != null) && this.ActiveEditStateValue.HasFields)
            {
                this.MouseToolTipVisible = false;
                this.Invalidate(this.ActiveEditStateValue.bounds);
                this.ShowTooltip(rowViewport, columnViewport, this.ActiveEditStateValue.rowIndex, this.ActiveEditStateValue.columnIndex, null, null, Point.Empty, 200, null);
            }
            // The control container must receive this pane's geometry before DoMouseMove, because
            // its hit test maps the mouse point through the viewport. If a hosted control marks
            // the event handled, chart-indicator hover is cleared and cell processing stops.
            if (sheetView.ControlContainer != null)
            {
                this.ApplyViewportToContainer(sheetView, rowViewport, columnViewport);
                sheetView.ControlContainer.DoMouseMove(this.spreadControl, e);
                if (this.spreadControl.MouseEventHandled)
                {
                    this.SetHoveredChartData(ChartDataIndicatorHoveringType.None, -1);
                    return false;
                }
            }
            // overNote records whether the pointer lies inside a note object that did not consume
            // the move. Later steps use it to skip tip targeting, reserved-object lookup,
            // formula-reference hits and chart-indicator hits, so a note drawn over a cell blocks
            // the cell's own hover feedback.
            bool overNote = false;
            if (sheetView.validationNote != null)
            {
                // The validation note sees every move, but it cannot stop the rest of the
                // processing.
                sheetView.validationNote.DoMouseMove(this.spreadControl, e);
            }
            // The input handler is consulted only while IsWorkingState(false) is false. This is
            // the only place where the method returns true.
            if (!this.IsWorkingState(false) && this.spreadControl.InputHandler.TryHandleMouseMove(this, rowViewport, columnViewport, sheetView.Worksheet, e))
            {
                return true;
            }
            // The notes container is given the full pane geometry before its hit test: the pixel
            // offsets, the pane indexes, the visible row and column range and the scroll offsets.
            // Without these values, note positions would be measured against the wrong origin.
            if (sheetView.NotesContainer != null)
            {
                sheetView.NotesContainer.XOffset = this.GetViewportX(columnViewport);
                sheetView.NotesContainer.YOffset = this.GetViewportY(rowViewport);
                sheetView.NotesContainer.RowPane = rowViewport;
                sheetView.NotesContainer.ColumnPane = columnViewport;
                sheetView.NotesContainer.LeftColumn = this.GetViewportLeftColumn(columnViewport);
                sheetView.NotesContainer.TopRow = this.GetViewportTopRow(rowViewport);
                sheetView.NotesContainer.RightColumn = this.GetViewportRightColumn(columnViewport);
                sheetView.NotesContainer.BottomRow = this.GetViewportBottomRow(rowViewport);
                sheetView.NotesContainer.LeftOffset = this.GetViewportLeftOffset(columnViewport);
                sheetView.NotesContainer.TopOffset = this.GetViewportTopOffset(rowViewport);
                sheetView.NotesContainer.DoMouseMove(this.spreadControl, e);
                // When a note consumes the move, chart hover is cleared. A visible tip is hidden
                // only when a windowless object is active, so an ordinary tip survives a move over
                // a note.
                if (this.spreadControl.MouseEventHandled)
                {
                    this.SetHoveredChartData(ChartDataIndicatorHoveringType.None, -1);
                    if ((this.spreadControl.ActiveWindowlessObject != null) && this.ActionButton.Visible)
                    {
                        this.HideTip();
                    }
                    return false;
                }
                // The note did not consume the move but lies under the pointer. Processing
                // continues with overNote set.
                if (sheetView.NotesContainer.ChildContains(new Point(e.X, e.Y), true) != null)
                {
                    overNote = true;
                }
            }
            // A forwarder that takes the move ends processing. Like the other early exits, this
            // returns false.
            if (this.TryForwardMouseMove(sheetView, rowViewport, columnViewport, e))
            {
                return false;
            }
            bool useStyleLock = (this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            int row;
            int column;
            int cellX;
            int cellY;
            int cellWidth;
            int cellHeight;
            global::SheetSegment rowSegment;
            global::AxisBand columnBand;
            global::CellSpan cellSpan;
            // HitTestCell reports the view row and column, the cell's pixel bounds, the row
            // segment, the column band and any span at the pointer. A false result means the
            // pointer is outside the cells, which leads to the gray-area branch at the end.
            if (this.HitTestCell(out row, out column, out cellX, out cellY, out cellWidth, out cellHeight, out rowSegment, out columnBand, out cellSpan))
            {
                // Model coordinates are used for data lookups: comments, values, cell notes and
                // validation conditions. View coordinates are used for invalidation, hover
                // tracking and styles.
                int modelRowFromViewRow = sheetView.GetModelRowFromViewRow(row);
                // For a span of Kind 0, the anchor column supplies the model column. For example,
                // a span anchored at view column 3 that covers columns 3 to 5 maps a pointer at
                // column 5 to column 3, so the data lookups read the anchor cell.
                int columnIndex = ((cellSpan != null) && (cellSpan.Kind == 0)) ? cellSpan.AnchorColumn : column;
                int modelColumnFromViewColumn = sheetView.GetModelColumnFromViewColumn(columnIndex);
                global::RalraNoWorkbook workbook = sheetView.Worksheet.SpreadBook;
                GrapeCity.Spreadsheet.ICommentThreaded threadedComment = null;
                // Hover comments are looked up only for a data model without group support, a
                // top-level view (no parentView), the enhanced shape engine and a layout that is
                // not suspended. HoverComment is assigned on every such move; the "as" cast leaves
                // it null when the cell holds no Comment.
                if (!(sheetView.DataModel is FarPoint.Win.Spread.Model.IGroupSupport) && (this.parentView == null) &&
                    this.spreadControl.Features.EnhancedShapeEngine && !this.IsLayoutSuspended)
                {
                    ((GrapeCity.Spreadsheet.Workbook)workbook).HoverComment = ((GrapeCity.Spreadsheet.Workbook)workbook).ActiveSheet.Cells[modelRowFromViewRow, modelColumnFromViewColumn].Comment as GrapeCity.Spreadsheet.Comment;
                    // A threaded comment is kept only when it is not a legacy comment.
                    // threadedComment stays null in every other case, which later decides whether
                    // the comment editor opens.
                    GrapeCity.Spreadsheet.CommentBase commentBase = ((GrapeCity.Spreadsheet.Workbook)workbook).ActiveSheet.Cells[row, column].CommentThreaded as GrapeCity.Spreadsheet.CommentBase;
                    if ((commentBase != null) && !commentBase.IsLegacyComment())
                    {
                        threadedComment = commentBase;
                    }
                }
                global::ThreadedCommentPopup previousPopup = this.commentPopup;
                // The hover cell changed, ignoring the -1 initial values. Both the old and the new
                // cell are invalidated so that hover-dependent drawing is repainted in both
                // places.
                if (((this.HoverCellRow != -1) && (row != this.HoverCellRow)) || ((this.HoverCellColumn != -1) && (column != this.HoverCellColumn)))
                {
                    this.InvalidateCells(this.HoverCellRow, this.HoverCellColumn, 1, 1);
                    this.InvalidateCells(row, column, 1, 1);
                    // The comment editor opens for a cell that has a threaded comment, or for the
                    // active cell reference when it belongs to this worksheet. The inner test
                    // skips the call when a hidden popup is already pending to show for that same
                    // anchor, so the pending show is not restarted; auto-hide popups are always
                    // refreshed.
                    if ((threadedComment != null) || (!this.ActiveCellReference.IsEmpty && ReferenceEquals(this.ActiveCellReference.Worksheet, sheetView.Worksheet) && (this.ActiveCellReference.Range.Row == row) && (this.ActiveCellReference.Range.Column == column)))
                    {
                        if ((this.commentPopup == null) || (!this.commentPopup.Visible && (!((global::AutoHidePopup)this.commentPopup).IsPendingShow || this.ActiveCellReference.IsEmpty || (this.commentPopup.AnchorRow != this.ActiveCellReference.Range.Row) || (this.commentPopup.AnchorColumn != this.ActiveCellReference.Range.Column))) || this.commentPopup.AutoHideEnabled)
                        {
                            this.ShowCommentEditor(rowViewport, columnViewport, row, column, threadedComment, false, false, true, false);
                        }
                    }
                    else
                    {
                        // Moving onto a cell without a comment schedules auto-hide popups to
                        // close. A popup is left open while the screen cursor is inside it, so the
                        // user can move the pointer from the cell into the popup.
                        if ((this.commentPopup != null) && this.commentPopup.AutoHideEnabled &&
                            !this.commentPopup.ClientRectangle.Contains(this.commentPopup.PointToClient(System.Windows.Forms.Cursor.Position)))
                        {
                            this.commentPopup.ScheduleHide();
                        }
                        if ((this.bottomPanel != null) && this.bottomPanel.AutoHideEnabled &&
                            !this.bottomPanel.ClientRectangle.Contains(this.bottomPanel.PointToClient(System.Windows.Forms.Cursor.Position)))
                        {
                            this.bottomPanel.ScheduleHide();
                        }
                        // A tip is hidden here only while it is both showing and pending.
                        // IsTipShowing and validationTipShown are reset in all cases, so the next
                        // cell starts without a tip.
                        if (this.IsTipShowing && this.ActionButton.Visible && this.IsTipPending)
                        {
                            this.HideTip();
                        }
                        this.IsTipShowing = false;
                        if (this.validationTipShown && this.ActionButton.Visible && this.IsTipPending)
                        {
                            this.HideTip();
                        }
                        this.validationTipShown = false;
                        // The notes container is refreshed only when it actually holds objects.
                        if ((sheetView.NotesContainer != null) && (sheetView.NotesContainer.ContainedObjects.Count > 0))
                        {
                            sheetView.NotesContainer.Update();
                        }
                    }
                }
                else if ((threadedComment != null) && (((this.HoverCellRow < 0) && (row >= 0)) || ((this.HoverCellColumn < 0) && (column >= 0))))
                {
                    if ((this.commentPopup == null) || (!this.commentPopup.Visible && !this.commentPopup.locked && (!((global::AutoHidePopup)this.commentPopup).IsPendingShow || this.ActiveCellReference.IsEmpty || (this.commentPopup.AnchorRow != this.ActiveCellReference.Range.Row) || (this.commentPopup.AnchorColumn != this.ActiveCellReference.Range.Column))) || this.commentPopup.AutoHideEnabled)
                    {
                        this.ShowCommentEditor(rowViewport, columnViewport, row, column, threadedComment, false, false, true, false);
                    }
                }
                // The hover cell is recorded only after both comparisons above, because they
                // depend on the previous values.
                this.HoverCellRow = row;
                this.HoverCellColumn = column;
                // The previous popup is scheduled to hide when it is not visible and is either
                // auto-hiding or anchored, unlocked, at the active cell, and only if its anchor
                // differs from the new hover cell. Hovering back over the anchor therefore keeps
                // it alive.
                if ((previousPopup != null) && !previousPopup.Visible && (previousPopup.AutoHideEnabled || (!previousPopup.locked && !this.ActiveCellReference.IsEmpty && (previousPopup.AnchorRow == this.ActiveCellReference.Range.Row) && (previousPopup.AnchorColumn == this.ActiveCellReference.Range.Column))))
                {
                    if ((previousPopup.AnchorRow != row) || (previousPopup.AnchorColumn != column))
                    {
                        previousPopup.ScheduleHide();
                    }
                }
                // The style format is resolved once. It supplies the note settings, the
                // appearance, the cell type, the border and the lock state used below.
                GrapeCity.Spreadsheet.StyleFormat format = sheetView.GetStyleFormat(row, column);
                global::CellStyleInfo styleInfo = GrapeCity.Spreadsheet.Win.StyleUtils.GetExtendData(ref format) as global::CellStyleInfo;
                Appearance viewAppearanceWithState = this.CreateAppearance(ref format);
                // flag2 is true when no modeless form is showing. While one is open, table lookup,
                // filter hit info and the focus-overlay check are skipped.
                bool flag2 = !this.IsModelessFormShowing;
                TableView table = flag2 ? sheetView.GetTable(row, column) : null;
                global::CellStateFlags hitTestResult = null;
                global::SpreadWorksheetAdapter worksheet = sheetView.Worksheet;
                // The drag-fill indicator needs edits allowed, input not suspended, selection
                // allowed for this single cell, a hit on the indicator and a mode other than
                // ReadOnly. Holding Control with a DragFillMode of ControlSeries or higher selects
                // the alternate cursor; any visible tip is hidden.
                if (this.AllowEdits && !this.spreadControl.InputHandler.IsSuspended && this.IsCellSelectionAllowed(sheetView, row, column, row, column) && this.IsDragFillIndicatorHit(rowViewport, columnViewport, e.X, e.Y) && (sheetView.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly))
                {
                    if ((this.DragFillMode >= DragFillMode.ControlSeries) && ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) != 0))
                    {
                        this.spreadControl.Cursor = (this.AlternateCursor != null) ? this.AlternateCursor : FillNativeCursor.Cursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = (this.DefaultCursor != null) ? this.DefaultCursor : ArrowCursorSource.Cursor;
                    }
                    if (this.ActionButton.Visible)
                    {
                        this.HideTip();
                    }
                }
                else
                {
                    // Once a filter resize cursor is set, resizeCursorSet keeps the cursor chain
                    // below from overwriting it.
                    bool resizeCursorSet = false;
                    if (flag2)
                    {
                        // The filter resize cursor needs filter buttons hit, protection that
                        // permits it (the Protect legacy flag off, or FormatColumns allowed), no
                        // work in progress, no edit overflow and a mode other than ReadOnly. Bound
                        // tables get a horizontal resize cursor; other tables get a diagonal one
                        // that is mirrored for right-to-left layout.
                        hitTestResult = this.GetFilterHitInfo(table, row, column, cellX, cellY, cellWidth, cellHeight, e.Location);
                        if ((hitTestResult != null) && (((worksheet.SpreadBook.EffectiveLegacyBehaviors & LegacyBehaviors.Protect) == 0) || this.IsEditAllowed(worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns)) && !this.IsWorking && hitTestResult.FilterButtons && !this.EffectiveAllowEditOverflow && (sheetView.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly))
                        {
                            if (table.BoundTable.IsBinding())
                            {
                                this.spreadControl.Cursor = System.Windows.Forms.Cursors.SizeWE;
                            }
                            else
                            {
                                this.spreadControl.Cursor = (this.spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes) ? System.Windows.Forms.Cursors.SizeNESW : System.Windows.Forms.Cursors.SizeNWSE;
                            }
                            resizeCursorSet = true;
                        }
                    }
                    // The branches that follow form a priority chain, and the first match sets the
                    // cursor: drag-drop, focus overlay, cell button, filter hit kinds, drop-down
                    // button, and finally the general cell handling.
                    if (!resizeCursorSet)
                    {
                        // Because of the && order, ApplyActiveSelectionRange is evaluated only
                        // after every cheaper condition has passed. A visible tip is hidden while
                        // the drag cursor shows.
                        if (!this.IsModelessFormShowing && this.EffectiveAllowDragDrop && !this.spreadControl.InputHandler.IsSuspended && this.IsCellSelectionAllowed(sheetView, row, column, row, column) && (sheetView.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly) && this.ApplyActiveSelectionRange(e.X, e.Y, row, column, cellX, cellY, cellWidth, cellHeight))
                        {
                            this.spreadControl.Cursor = (this.customDragCursor != null) ? this.customDragCursor : DefaultDragCursor.Cursor;
                            if (this.ActionButton.Visible)
                            {
                                this.HideTip();
                            }
                        }
                        else if (flag2 && (sheetView.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly) && !this.IsWorking && this.focusOverlay.Bounds2.Contains(e.X, e.Y))
                        {
                            this.spreadControl.Cursor = System.Windows.Forms.Cursors.Arrow;
                        }
                        else if ((sheetView.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly) && !this.IsWorking && this.buttonsByCell.ContainsKey(new SpreadView.CellKey(rowViewport, columnViewport, rowSegment.Index, columnBand.Index)) && this.buttonsByCell[new SpreadView.CellKey(rowViewport, columnViewport, rowSegment.Index, columnBand.Index)].Bounds2.Contains(e.Location))
                        {
                            this.spreadControl.Cursor = System.Windows.Forms.Cursors.Hand;
                        }
                        else if ((hitTestResult != null) && !hitTestResult.IsPlain)
                        {
                            if (this.IsCellSelectionAllowed(sheetView, row, column, row, column))
                            {
                                if (hitTestResult.BandedRows)
                                {
                                    this.spreadControl.Cursor = (this.spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes) ? groupBarCursorRtl.Cursor : ((groupBarCursor != null) ? groupBarCursor.Cursor : null);
                                }
                                else if (hitTestResult.TotalsShown)
                                {
                                    this.spreadControl.Cursor = (this.spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes) ? rowSelectionCursorRtl.Cursor : rowSelectionCursor.Cursor;
                                }
                                else if (hitTestResult.HeaderShown)
                                {
                                    this.spreadControl.Cursor = (columnSelectionCursor != null) ? columnSelectionCursor.Cursor : null;
                                }
                                else
                                {
                                    this.spreadControl.Cursor = sharedNativeCursor.Cursor;
                                }
                            }
                        }
                        else if (!this.IsModelessFormShowing && (sheetView.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly) && !this.IsWorking && this.DropDownButton.Bounds2.Contains(e.X, e.Y))
                        {
                            this.spreadControl.Cursor = System.Windows.Forms.Cursors.Arrow;
                        }
                        else
                        {
                            // By default the working area is the cell bounds. While animating, it
                            // is clipped to the pane: with a pane spanning x from 0 to 200 and a
                            // cell at x 180 with width 50, the area becomes x 180 with width 20.
                            // If the two rectangles do not overlap, Intersect yields an empty
                            // rectangle.
                            int areaX = cellX;
                            int areaY = cellY;
                            int areaWidth = cellWidth;
                            int areaHeight = cellHeight;
                            if (this.IsAnimating)
                            {
                                Rectangle viewportRect = new Rectangle(this.GetViewportX(columnViewport), this.GetViewportY(rowViewport), this.GetViewportWidth(columnViewport, true), this.GetViewportHeight(rowViewport, true));
                                Rectangle visibleRect = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                                visibleRect.Intersect(viewportRect);
                                areaX = visibleRect.X;
                                areaY = visibleRect.Y;
                                areaWidth = visibleRect.Width;
                                areaHeight = visibleRect.Height;
                            }
                            string note = sheetView.GetNote(row, column);
                            string errorMessage = this.GetCellErrorMessage(sheetView, row, column);
                            bool overNoteIndicator = false;
                            NoteStyle noteStyle = (styleInfo != null) ? styleInfo.NoteStyle : NoteStyle.PopupNote;
                            // The note indicator counts only when the cell is not the one being
                            // edited in this pane, indicators are enabled, the note is non-empty
                            // and the note style is a popup or sticky popup. Editing the active
                            // cell in this pane therefore suppresses its indicator.
                            bool showNoteIndicator = (!this.EditMode || (this.GetActiveRowPane() != rowViewport) || (this.GetActiveColumnPane() != columnViewport) || (this.ActiveRow != row) || (this.ActiveColumn != column))
                                && this.CellNoteIndicatorVisible && !string.IsNullOrEmpty(note)
                                && ((noteStyle == NoteStyle.PopupNote) || (noteStyle == NoteStyle.PopupStickyNote));
                            if (showNoteIndicator || (!this.AllowRowDrag && !string.IsNullOrEmpty(errorMessage)))
                            {
                                Cell cell = sheetView.Cells[row, column];
                                Size indicatorSize = Size.Empty;
                                // The stored indicator size is grown by 1 pixel each way. When the
                                // cell is null, Size.Empty stays in place, so the indicator is
                                // zero-sized and cannot be hit.
                                if (cell != null)
                                {
                                    indicatorSize = (styleInfo != null) ? styleInfo.NoteIndicatorSize : cell.NoteIndicatorSize;
                                    indicatorSize.Width++;
                                    indicatorSize.Height++;
                                }
                                // The size is clamped to the area and then scaled and rounded up.
                                // For example, a 7x7 size becomes 8x8; in an area 5 pixels wide
                                // the width becomes 5, and at a scale of 1.5 the width becomes
                                // ceil(7.5) = 8 and the height ceil(12) = 12. Both dimensions use
                                // ScaleDimensionX.
                                int indicatorWidth = Math.Min(indicatorSize.Width, areaWidth);
                                int indicatorHeight = Math.Min(indicatorSize.Height, areaHeight);
                                indicatorWidth = global::DoubleMath.CeilToInt(indicatorWidth * this.ScaleDimensionX);
                                indicatorHeight = global::DoubleMath.CeilToInt(indicatorHeight * this.ScaleDimensionX);
                                // The position comes from the style info when it exists, otherwise
                                // from the cell, and defaults to TopRight when neither is
                                // available.
                                NoteIndicatorPosition indicatorPosition = (styleInfo != null) ? styleInfo.NoteIndicatorPosition : ((cell != null) ? cell.NoteIndicatorPosition : NoteIndicatorPosition.TopRight);
                                int[] offsets = this.ComputeNoteIndicatorOffsets(rowSegment, columnBand, cellSpan, indicatorPosition, indicatorWidth, indicatorHeight, true, rowViewport, columnViewport);
                                // In left-to-right layout the indicator sits against the area's
                                // right edge. For example, areaX 100, width 60, indicator width 8
                                // and zero offsets give x = 152. In right-to-left layout it sits
                                // against the left edge.
                                Rectangle indicatorBounds = new Rectangle(areaX + areaWidth - indicatorWidth + offsets[0], areaY + offsets[1], indicatorWidth, indicatorHeight);
                                if (!this.IsLeftToRight())
                                {
                                    indicatorBounds = new Rectangle(areaX + offsets[0], areaY + offsets[1], indicatorWidth, indicatorHeight);
                                }
                                // Over the indicator the cursor becomes an arrow, and one tip kind
                                // is chosen in priority order: the error message, then a sticky
                                // note, then a popup note.
                                if (this.IsPointInNoteIndicator(indicatorBounds, indicatorPosition, new Point(e.X, e.Y)))
                                {
                                    overNoteIndicator = true;
                                    this.spreadControl.Cursor = System.Windows.Forms.Cursors.Arrow;
                                    if (!this.AllowRowDrag && !string.IsNullOrEmpty(errorMessage))
                                    {
                                        if (!this.ActionButton.Visible)
                                        {
                                            TextTipFetchEventArgs errorArgs = new TextTipFetchEventArgs(this, errorMessage, row, column, false, this.FillTipDuration, true, false, false, false, true);
                                            this.spreadControl.RaiseTextTipFetch(errorArgs);
                                            if (errorArgs.ShowTip && (errorArgs.TipText != null) && (errorArgs.TipText.Length > 0))
                                            {
                                                this.currentSheetIndex = rowViewport;
                                                this.currentColumnIndex = columnViewport;
                                                // The tip is placed RowSelectorImageDisabled pixels
                                                // past the area's right edge and 10 pixels below its
                                                // top. In right-to-left layout it sits that far left
                                                // of the area, shifted by its own width. The point
                                                // is converted to screen coordinates before showing.
                                                Point tipLocation = new Point(areaX + areaWidth + RowSelectorImageDisabled + offsets[0], areaY + 10 + offsets[1]);
                                                if (!this.IsLeftToRight())
                                                {
                                                    tipLocation = new Point(areaX - RowSelectorImageDisabled - errorArgs.TipWidth + offsets[0], areaY + 10 + offsets[1]);
                                                }
                                                tipLocation = this.spreadControl.PointToScreen(tipLocation);
                                                this.ShowTipAt(tipLocation, true, errorArgs.TipText, false, errorArgs.TipWidth, true, true, row, column);
                                                this.IsTipShowing = true;
                                            }
                                        }
                                    }
                                    else if (noteStyle == NoteStyle.PopupStickyNote)
                                    {
                                        // A sticky note is found in the notes container by model
                                        // coordinates and is created and added only when it is
                                        // missing. Switching to a different note hides the
                                        // previous one first, so only one note is active at a
                                        // time.
                                        if (!string.IsNullOrEmpty(note) && (sheetView.NotesContainer != null))
                                        {
                                            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote cellNote = sheetView.NotesContainer.FindCellNote(modelRowFromViewRow, modelColumnFromViewColumn);
                                            if (cellNote == null)
                                            {
                                                cellNote = sheetView.CreateCellNote(modelRowFromViewRow, modelColumnFromViewColumn, row, column, note);
                                                sheetView.NotesContainer.AddCellNote(cellNote);
                                            }
                                            if (cellNote != this.activeCellNote)
                                            {
                                                this.HideCellNote();
                                                this.activeCellNote = cellNote;
                                            }
                                        }
                                        // The width passed to the event is the note's width in
                                        // unscaled units, rounded half up. For example, a width of
                                        // 151 at a scale of 2 gives (int)(75.5 + 0.5) = 76.
                                        TextTipFetchEventArgs stickyArgs = new TextTipFetchEventArgs(this, this.activeCellNote.Comment, row, column, true, (int)((this.activeCellNote.Width / sheetView.ScaleDimensionX) + 0.5), true, false, false, false, true);
                                        this.spreadControl.RaiseTextTipFetch(stickyArgs);
                                        if (stickyArgs.ShowTip && (stickyArgs.TipText != null) && (stickyArgs.TipText.Length > 0))
                                        {
                                            this.activeCellNote.DisplayText = stickyArgs.TipText;
                                            this.activeCellNote.Visible = true;
                                            this.IsTipShowing = true;
                                            // After the sticky note becomes visible, the controls
                                            // of the sheet's views, from the first up to but not
                                            // including the last in the list, are invalidated so
                                            // they repaint.
                                            if (sheetView.SpreadViews.Count > 1)
                                            {
                                                for (int viewIndex = 0; viewIndex < (sheetView.SpreadViews.Count - 1); viewIndex++)
                                                {
                                                    ((SpreadView)sheetView.SpreadViews[viewIndex]).spreadControl.Invalidate();
                                                }
                                            }
                                        }
                                    }
                                    else if (!this.ActionButton.Visible)
                                    {
                                        // The popup-note tip follows the same event, placement and
                                        // pane-recording rules as the error tip above. It is
                                        // skipped while the tip button is already visible.
                                        TextTipFetchEventArgs noteArgs = new TextTipFetchEventArgs(this, note, row, column, false, this.FillTipDuration, true, false, false, false, true);
                                        this.spreadControl.RaiseTextTipFetch(noteArgs);
                                        if (noteArgs.ShowTip && (noteArgs.TipText != null) && (noteArgs.TipText.Length > 0))
                                        {
                                            this.currentSheetIndex = rowViewport;
                                            this.currentColumnIndex = columnViewport;
                                            Point tipLocation = new Point(areaX + areaWidth + RowSelectorImageDisabled + offsets[0], areaY + 10 + offsets[1]);
                                            if (!this.IsLeftToRight())
                                            {
                                                tipLocation = new Point(areaX - RowSelectorImageDisabled - noteArgs.TipWidth + offsets[0], areaY + 10 + offsets[1]);
                                            }
                                            tipLocation = this.spreadControl.PointToScreen(tipLocation);
                                            this.ShowTipAt(tipLocation, true, noteArgs.TipText, false, noteArgs.TipWidth, true, true, row, column);
                                            this.IsTipShowing = true;
                                        }
                                    }
                                }
                                else
                                {
                                    this.IsTipShowing = false;
                                }
                            }
                            // With AllowRowDrag set, errors use an icon. Its bounds come from the
                            // cell type's IErrorIconSupport, measured through a temporary Graphics
                            // that is disposed right after; cell types without that support use
                            // the default icon rectangle.
                            if (this.AllowRowDrag && !string.IsNullOrEmpty(errorMessage))
                            {
                                FarPoint.Win.Spread.CellType.IErrorIconSupport errorIconSupport = global::StyleBridge.GetCellType(ref format) as FarPoint.Win.Spread.CellType.IErrorIconSupport;
                                Rectangle errorIconBounds = Rectangle.Empty;
                                if (errorIconSupport != null)
                                {
                                    Graphics graphics = this.spreadControl.CreateGraphics();
                                    errorIconBounds = errorIconSupport.GetErrorIconBound(graphics, viewAppearanceWithState, new Rectangle(areaX, areaY, areaWidth, areaHeight), this.ScaleDimensionX);
                                    if (graphics != null)
                                    {
                                        graphics.Dispose();
                                    }
                                }
                                else
                                {
                                    errorIconBounds = this.CreateErrorIconRect(areaX, areaY, areaWidth, areaHeight, this.ScaleDimensionX);
                                }
                                // The tip is anchored at the middle of the icon's right edge. For
                                // example, icon bounds (200, 40, 12, 12) give the point (212, 46)
                                // before conversion to screen coordinates.
                                Point errorTipLocation = new Point(errorIconBounds.Right, errorIconBounds.Top + (errorIconBounds.Height / 2));
                                errorTipLocation = this.spreadControl.PointToScreen(errorTipLocation);
                                // A pending tip is hidden as soon as the pointer leaves the icon.
                                // A new tip is requested only when none is pending, so staying on
                                // the icon does not raise the fetch event on every move.
                                if (this.IsTipPending && !errorIconBounds.Contains(new Point(e.X, e.Y)))
                                {
                                    this.HideTip();
                                    this.IsTipPending = false;
                                }
                                if (!this.IsTipPending && errorIconBounds.Contains(new Point(e.X, e.Y)))
                                {
                                    TextTipFetchEventArgs iconArgs = new TextTipFetchEventArgs(this, errorMessage, row, column, false, this.FillTipDuration, true, false, false, false, true);
                                    this.spreadControl.RaiseTextTipFetch(iconArgs);
                                    if (iconArgs.ShowTip && !string.IsNullOrEmpty(iconArgs.TipText))
                                    {
                                        this.currentSheetIndex = rowViewport;
                                        this.currentColumnIndex = this.HitTestHorizontalOffset;
                                        this.ActionButton.Text = iconArgs.TipText;
                                        this.ShowTip(errorTipLocation, true, iconArgs.TipText, this.FillTipDuration == iconArgs.TipWidth, iconArgs.TipWidth, iconArgs.WrapText, true);
                                        this.IsTipPending = true;
                                    }
                                }
                            }
                            bool tipTargetSet = false;
                            // The model value and the cell type are read once and shared by the
                            // hyperlink test and the reserved-object lookup below.
                            object valueForRendering = sheetView.GetModelValue(modelRowFromViewRow, modelColumnFromViewColumn);
                            FarPoint.Win.Spread.CellType.ICellType cellTypeForRendering = global::StyleBridge.GetCellType(ref format);
                            FarPoint.Win.Spread.CellType.HyperLinkCellType hyperLinkCellType = cellTypeForRendering as FarPoint.Win.Spread.CellType.HyperLinkCellType;
                            if (hyperLinkCellType != null)
                            {
                                // The link test uses the padded, scaled area. A scaled font is
                                // created only when the scale is not 1, and only that created font
                                // is disposed afterwards; the appearance's own font is left alone.
                                Rectangle linkBounds = FarPoint.Win.Spread.CellType.BaseCellType.ApplyCellPadding(viewAppearanceWithState.CellPadding, new Rectangle(areaX, areaY, areaWidth, areaHeight), sheetView.ScaleDimensionX);
                                if ((linkBounds != Rectangle.Empty) && linkBounds.Contains(e.X, e.Y))
                                {
                                    string linkText = hyperLinkCellType.ResolveLinkText(valueForRendering);
                                    Font linkFont = viewAppearanceWithState.Font;
                                    if (sheetView.ScaleDimensionX != 1f)
                                    {
                                        linkFont = global::FontScaler.Scale(linkFont, sheetView.ScaleDimensionX);
                                    }
                                    Graphics graphics = this.spreadControl.CreateGraphics();
                                    int linkIndex = FpHyperlink.IsPointInLink(graphics, e.X, e.Y, linkBounds, linkText, linkFont, hyperLinkCellType.ToHorizontalAlignment(viewAppearanceWithState.HorizontalAlignment), hyperLinkCellType.ToVerticalAlignment(viewAppearanceWithState.VerticalAlignment), hyperLinkCellType.LinkAreas, hyperLinkCellType.BackgroundImage, viewAppearanceWithState.RightToLeft);
                                    graphics.Dispose();
                                    if (sheetView.ScaleDimensionX != 1f)
                                    {
                                        linkFont.Dispose();
                                    }
                                    this.forceTipRefresh = linkIndex != this.linkTipIndex;
                                    this.linkTipIndex = linkIndex;
                                    if (this.linkTipIndex != -1)
                                    {
                                        this.NeedsRefresh = true;
                                    }
                                }
                                else
                                {
                                    // Inside a hyperlink cell but outside its padded bounds, the
                                    // refresh is forced with no link. Other cell types reset the
                                    // link index without forcing a refresh.
                                    this.forceTipRefresh = true;
                                    this.linkTipIndex = -1;
                                }
                            }
                            else
                            {
                                this.forceTipRefresh = false;
                                this.linkTipIndex = -1;
                            }
                            // A pending refresh targets the tip at the pointer, unless a note
                            // covers it. Otherwise, with no tip pending or showing and a policy
                            // other than Off, column and cellWidth are replaced by the band values
                            // for the rest of the method. Fixed and Floating target the cell
                            // origin; any other policy targets only the active cell.
                            if (this.NeedsRefresh && !overNote)
                            {
                                this.SetTipTarget(rowViewport, columnViewport, row, column, e.X, e.Y, e.X, e.Y, areaWidth, areaHeight);
                                tipTargetSet = true;
                            }
                            else if (!this.IsTipPending && !this.IsTipShowing && (this.TextTipPolicy != FarPoint.Win.Spread.TextTipPolicy.Off))
                            {
                                column = columnBand.Index;
                                cellWidth = columnBand.Size;
                                if ((this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.Fixed) || (this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.Floating))
                                {
                                    this.SetTipTarget(rowViewport, columnViewport, row, column, e.X, e.Y, cellX, cellY, areaWidth, areaHeight);
                                    tipTargetSet = true;
                                }
                                else if ((row == sheetView.ActiveRowIndex) && (column == sheetView.ActiveColumnIndex))
                                {
                                    this.SetTipTarget(rowViewport, columnViewport, row, column, e.X, e.Y, areaX, areaY, areaWidth, areaHeight);
                                    tipTargetSet = true;
                                }
                            }
                            // The content rectangle is the area minus the larger of the gridline
                            // inset and the border inset on each side. Right-to-left layout swaps
                            // the left and right gridline insets. In collapse mode the border is
                            // reduced by the shared width, which is at least 1.
                            GridLine horizontalGridLine = sheetView.HorizontalGridLine;
                            GridLine verticalGridLine = sheetView.VerticalGridLine;
                            bool flag11 = this.IsRightToLeft();
                            int leftInset = flag11 ? verticalGridLine.TopInset() : verticalGridLine.LeadingInset();
                            int rightInset = flag11 ? verticalGridLine.LeadingInset() : verticalGridLine.TopInset();
                            int topInset = horizontalGridLine.TrailingInset();
                            int bottomInset = horizontalGridLine.BottomInset();
                            bool collapse = this.borderCollapseMode == BorderCollapse.Collapse;
                            // Worked example, left to right with collapse: rightInset 0 gives
                            // leftCollapse 1; with leftInset 1 and borderLeft 3 the left margin is
                            // max(1, 3 - 1) = 2, so contentX = areaX + 2. The content width and
                            // height never go below 0.
                            int leftCollapse = (collapse && !flag11) ? ((rightInset == 0) ? 1 : rightInset) : 0;
                            int rightCollapse = (collapse && flag11) ? ((leftInset == 0) ? 1 : leftInset) : 0;
                            int topCollapse = collapse ? ((bottomInset == 0) ? 1 : bottomInset) : 0;
                            IBorder border4 = global::StyleBridge.GetBorderFromStyle(ref format, this.Owner.SpreadWorkbook, false);
                            int borderLeft = this.GetBorderInsetLeft(border4, this.IsRightToLeft());
                            int borderRight = this.GetBorderInsetRight(border4, this.IsRightToLeft());
                            int borderTop = this.GetBorderInsetTop(border4);
                            int borderBottom = this.GetBorderInsetBottom(border4);
                            int contentX = areaX + Math.Max(leftInset, borderLeft - leftCollapse);
                            int contentY = areaY + Math.Max(topInset, borderTop - topCollapse);
                            int contentWidth = Math.Max(0, areaWidth - Math.Max(leftInset, borderLeft - leftCollapse) - Math.Max(rightInset, borderRight - rightCollapse));
                            int contentHeight = Math.Max(0, areaHeight - Math.Max(topInset, borderTop - topCollapse) - Math.Max(bottomInset, borderBottom));
                            object tag = null;
                            bool tooltipShown = false;
                            bool isCellLocked = global::StyleBridge.IsLocked(ref format, useStyleLock);
                            // Reserved objects, protection cursors and editor hot spots are
                            // skipped while the pointer is on a note indicator, so the arrow
                            // cursor set there is kept.
                            if (!overNoteIndicator)
                            {
                                bool reservedHandled = false;
                                if (!overNote)
                                {
                                    FarPoint.Win.Spread.CellType.IRenderer renderer;
                                    // The renderer is chosen in this order: the cell type, then
                                    // the style's renderer, then the active skin's renderer.
                                    // Reserved objects are queried only for a non-null value.
                                    if (cellTypeForRendering == null)
                                    {
                                        renderer = global::StyleBridge.GetRenderer(ref format);
                                    }
                                    else
                                    {
                                        renderer = cellTypeForRendering;
                                    }
                                    if (renderer == null)
                                    {
                                        renderer = this.spreadControl.ActiveSkin.Renderer;
                                    }
                                    if (valueForRendering != null)
                                    {
                                        FarPoint.Win.Spread.CellType.IReservedMouseSupport mouseSupport = renderer as FarPoint.Win.Spread.CellType.IReservedMouseSupport;
                                        if (mouseSupport != null)
                                        {
                                            if (cellSpan == null)
                                            {
                                                tag = mouseSupport.GetReservedObject(e, System.Windows.Forms.Control.ModifierKeys, new Rectangle(contentX, contentY, contentWidth, contentHeight), sheetView, row, column, valueForRendering);
                                            }
                                            else
                                            {
                                                // For a span, the rectangle starts at the span
                                                // origin and the content size grows by the span's
                                                // extra size. For example, content 90x18 in a 100x20
                                                // cell with a 300x40 span becomes 290x38, and the
                                                // span's anchor row and column are reported.
                                                tag = mouseSupport.GetReservedObject(e, System.Windows.Forms.Control.ModifierKeys, new Rectangle(cellSpan.X, cellSpan.Y, contentWidth + (cellSpan.Width - cellWidth), contentHeight + (cellSpan.Height - cellHeight)), sheetView, cellSpan.Row, cellSpan.Column, valueForRendering);
                                            }
                                            if (tag != null)
                                            {
                                                reservedHandled = true;
                                                System.Windows.Forms.Cursor cursor = mouseSupport.GetReservedCursor(tag);
                                                this.spreadControl.Cursor = cursor;
                                                if (!this.NeedsRefresh && !overNote && (cursor != this.GetNativeCursor()))
                                                {
                                                    if (tag is GrapeCity.CalcEngine.IRichValue)
                                                    {
                                                        if (this.spreadControl.ShowRichValueCardTip)
                                                        {
                                                            string tipText = global::SpreadResources.Resources.GetString("RichValue.ShowCardShortcut");
                                                            Point location = e.Location;
                                                            // The rich-value hint is shown 24 pixels below the
                                                            // pointer, and only when ShowRichValueCardTip is
                                                            // enabled.
                                                            this.ShowTooltip(rowViewport, columnViewport, row, column, null, tipText, new Point(location.X, location.Y + 24), -1, null);
                                                            tooltipShown = true;
                                                            tipTargetSet = false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        string tip = mouseSupport.GetTooltip(tag);
                                                        if (!string.IsNullOrEmpty(tip))
                                                        {
                                                            // Other reserved tooltips are centered under the
                                                            // cell: x at the middle of the column band, y 6
                                                            // pixels below the bottom of the row segment.
                                                            this.ShowTooltip(rowViewport, columnViewport, row, column, null, tip, new Point(columnBand.Start + (columnBand.Size / 2), rowSegment.Origin + rowSegment.Size + 6), -1, null);
                                                            this.NeedsRefresh = true;
                                                            tooltipShown = true;
                                                            tipTargetSet = false;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (!reservedHandled)
                                {
                                    // A locked cell on a protected sheet always shows the
                                    // locked-cell cursor, and editor hot spots are not checked.
                                    if (isCellLocked && sheetView.Protect)
                                    {
                                        this.spreadControl.Cursor = (this.lockedCellCursor != null) ? this.lockedCellCursor : sharedNativeCursor.Cursor;
                                    }
                                    else
                                    {
                                        bool editorHandled = false;
                                        // Editor hot spots are tested only when HasPivotCellAt is
                                        // true, no note covers the cell, the sheet being edited is
                                        // the active one (or none is) and row mode is active. The
                                        // editor comes from the cell type or, failing that, from
                                        // the style info.
                                        if (this.HasPivotCellAt(sheetView, row, column) && !overNote && (!isCellLocked || !sheetView.Protect) && ((this.EditingSheetViewIndex == -1) || (this.EditingSheetViewIndex == this.ActiveSheetIndex)) && this.IsRowModeActive())
                                        {
                                            FarPoint.Win.Spread.CellType.IEditor editor;
                                            if (cellTypeForRendering == null)
                                            {
                                                editor = (styleInfo != null) ? styleInfo.Editor : null;
                                            }
                                            else
                                            {
                                                editor = cellTypeForRendering;
                                            }
                                            if (editor != null)
                                            {
                                                Graphics graphics = this.spreadControl.CreateGraphics();
                                                tag = editor.IsReservedLocation(graphics, e.X, e.Y, new Rectangle(contentX, contentY, contentWidth, contentHeight), viewAppearanceWithState, valueForRendering, this.ScaleDimensionX);
                                                graphics.Dispose();
                                                if (tag != null)
                                                {
                                                    this.spreadControl.Cursor = editor.GetReservedCursor(tag);
                                                    editorHandled = true;
                                                }
                                            }
                                        }
                                        if (!editorHandled)
                                        {
                                            // The plain cell cursor is applied unless the active
                                            // element is a chart shape being dragged, so a drag in
                                            // progress keeps its own cursor.
                                            bool flag14 = false;
                                            if (this.spreadControl.ActiveElement != null)
                                            {
                                                flag14 = this.IsChartShapeDragging(this.spreadControl.ActiveElement);
                                            }
                                            if (!flag14)
                                            {
                                                this.spreadControl.Cursor = (this.cellCursor != null) ? this.cellCursor : sharedNativeCursor.Cursor;
                                            }
                                        }
                                    }
                                }
                            }
                            // With no tip target, nothing showing and nothing pending, a leftover
                            // visible tip is hidden.
                            if (!tipTargetSet && !this.IsTipShowing && this.ActionButton.Visible && !this.IsTipPending)
                            {
                                this.HideTip();
                                this.IsTipPending = false;
                            }
                            if (!tooltipShown)
                            {
                                this.ShowTooltip(rowViewport, columnViewport, row, column, null, null, Point.Empty, 200, null);
                            }
                            // While a formula is being edited with a drawing layer present, the
                            // selection unit forces the row or column selection cursor. The
                            // nearest ancestor view that still has a focused reference has it
                            // invalidated and cleared, and the walk stops there.
                            global::IFormulaEditor2 activeEditor = this.ActiveCellEditor;
                            if ((activeEditor != null) && this.HasDrawingLayer)
                            {
                                if (activeEditor.SelectionUnit == FarPoint.Win.Spread.Model.SelectionUnit.Row)
                                {
                                    this.spreadControl.Cursor = rowSelectionCursor.Cursor;
                                }
                                else if (activeEditor.SelectionUnit == FarPoint.Win.Spread.Model.SelectionUnit.Column)
                                {
                                    this.spreadControl.Cursor = columnSelectionCursor.Cursor;
                                }
                                if (this.parentView != null)
                                {
                                    for (SpreadView view = this.parentView; view != null; view = view.parentView)
                                    {
                                        if (view.lastFocusedRange != null)
                                        {
                                            view.InvalidateFormulaReference(view.lastFocusedRange);
                                            view.lastFocusedRange = null;
                                            break;
                                        }
                                    }
                                }
                                if ((this.FormulaReferences != null) && (this.FormulaReferences.Length != 0))
                                {
                                    // References are hit-tested only while this sheet is the one
                                    // being edited (or no sheet is) and input is not suspended.
                                    // Only references that belong to this sheet and are not
                                    // suppressed are checked.
                                    if ((this.EditingSheetView == null) || ReferenceEquals(this.EditingSheetView, this.GetSheetView()))
                                    {
                                        if (!this.spreadControl.InputHandler.IsSuspended)
                                        {
                                            global::FormulaReference hoveredReference = null;
                                            foreach (global::FormulaReference reference in this.FormulaReferences)
                                            {
                                                if (reference.BelongsTo(sheetView) && !reference.IsSuppressed)
                                                {
                                                    FarPoint.Win.Spread.Model.CellRange range = reference.GetRange(this.Owner);
                                                    if (!(range == null))
                                                    {
                                                        // RowHeader serves as the "no hit" value here and in
                                                        // the chart indicator loop. A note over the cell
                                                        // forces that value, so references cannot be grabbed
                                                        // through a note.
                                                        this.hitResult = overNote ? SpreadView.ChartDataSource.RowHeader : this.HitTestCellNote(sheetView, rowViewport, columnViewport, rowSegment, columnBand, range, e.Location);
                                                        if (this.hitResult != SpreadView.ChartDataSource.RowHeader)
                                                        {
                                                            sheetView.DrawingContainer.UpdateViewport(this, rowViewport, columnViewport, false, true);
                                                            Point drawingPoint = sheetView.DrawingContainer.AdjustPointForViewport(e.Location);
                                                            FarPoint.Win.Spread.DrawingSpace.PSObject shape = sheetView.DrawingContainer.ChildContains(drawingPoint, true);
                                                            // A shape in the drawing container under the pointer
                                                            // blocks the reference hit and ends the search with
                                                            // no hovered reference.
                                                            if (shape != null)
                                                            {
                                                                this.hitResult = SpreadView.ChartDataSource.RowHeader;
                                                                break;
                                                            }
                                                            // The hit part selects a diagonal or move cursor and
                                                            // marks the reference as hovered. The break after
                                                            // the switch leaves the loop, so only the first
                                                            // reference hit is used.
                                                            switch (this.hitResult)
                                                            {
                                                                case SpreadView.ChartDataSource.ColumnHeader:
                                                                case SpreadView.ChartDataSource.Border:
                                                                    this.spreadControl.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
                                                                    hoveredReference = reference;
                                                                    this.IsMouseInFilterBar = true;
                                                                    break;
                                                                case SpreadView.ChartDataSource.Corner:
                                                                case SpreadView.ChartDataSource.Cell:
                                                                    this.spreadControl.Cursor = System.Windows.Forms.Cursors.SizeNESW;
                                                                    hoveredReference = reference;
                                                                    this.IsMouseInFilterBar = true;
                                                                    break;
                                                                case SpreadView.ChartDataSource.Fill:
                                                                    this.spreadControl.Cursor = System.Windows.Forms.Cursors.SizeAll;
                                                                    hoveredReference = reference;
                                                                    this.IsMouseInFilterBar = true;
                                                                    break;
                                                                default:
                                                                    this.spreadControl.Cursor = (this.cellCursor != null) ? this.cellCursor : sharedNativeCursor.Cursor;
                                                                    this.IsMouseInFilterBar = false;
                                                                    break;
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            // Both the previous and the new focused reference are
                                            // invalidated, so the old highlight is erased and the
                                            // new one is drawn. When no reference was hit,
                                            // lastFocusedRange becomes null.
                                            this.InvalidateFormulaReference(this.lastFocusedRange);
                                            this.lastFocusedRange = hoveredReference;
                                            this.InvalidateFormulaReference(this.lastFocusedRange);
                                        }
                                    }
                                }
                            }
                            // Chart-data indicators are tested only with an indicator host and an
                            // associated chart object that is not captured, no modeless form and a
                            // pointer that is not busy. The enum values are cached in
                            // hoveringTypeValues on first use.
                            if ((this.indicatorHost != null) && !this.IsModelessFormShowing && !this.IsPointerBusy && (this.AssociatedChartObject != null) && !this.IsChartCaptured(this.AssociatedChartObject))
                            {
                                ChartDataIndicatorHoveringType hoveringType = ChartDataIndicatorHoveringType.None;
                                if (this.hoveringTypeValues == null)
                                {
                                    this.hoveringTypeValues = Enum.GetValues(typeof(ChartDataIndicatorHoveringType));
                                }
                                bool blocked = false;
                                int rangeIndex = 0;
                                // Each hovering type except None is tried in enum order, and each
                                // type's ranges are tried in turn. rangeIndex is the position of
                                // the hit range within its type's list; for example, a hit on a
                                // type's second range gives 1.
                                foreach (ChartDataIndicatorHoveringType candidateType in this.hoveringTypeValues)
                                {
                                    if (candidateType != ChartDataIndicatorHoveringType.None)
                                    {
                                        IEnumerable<FarPoint.Win.Spread.Chart.SheetCellRange> indicatorRanges = this.EnumerateIndicatorRanges(candidateType);
                                        rangeIndex = 0;
                                        foreach (FarPoint.Win.Spread.Chart.SheetCellRange indicatorRange in indicatorRanges)
                                        {
                                            this.chartIndicatorHit = this.HitTestCellNote(sheetView, rowViewport, columnViewport, rowSegment, columnBand, indicatorRange, e.Location);
                                            if (this.chartIndicatorHit != SpreadView.ChartDataSource.RowHeader)
                                            {
                                                // A note, a shape or a hosted control under the
                                                // pointer blocks any indicator hit. blocked then
                                                // stops both loops and reports None.
                                                if (overNote)
                                                {
                                                    hoveringType = ChartDataIndicatorHoveringType.None;
                                                    this.chartIndicatorHit = SpreadView.ChartDataSource.RowHeader;
                                                    blocked = true;
                                                    break;
                                                }
                                                sheetView.DrawingContainer.UpdateViewport(this, rowViewport, columnViewport, false, true);
                                                Point drawingPoint = sheetView.DrawingContainer.AdjustPointForViewport(e.Location);
                                                FarPoint.Win.Spread.DrawingSpace.PSObject shape = sheetView.DrawingContainer.ChildContains(drawingPoint, true);
                                                if (shape != null)
                                                {
                                                    hoveringType = ChartDataIndicatorHoveringType.None;
                                                    this.chartIndicatorHit = SpreadView.ChartDataSource.RowHeader;
                                                    blocked = true;
                                                    break;
                                                }
                                                System.Windows.Forms.Control hitControl = null;
                                                if (sheetView.ControlContainer != null)
                                                {
                                                    this.ApplyViewportToContainer(sheetView, rowViewport, columnViewport);
                                                    hitControl = sheetView.ControlContainer.GetControlAt(e.Location);
                                                }
                                                if (hitControl != null)
                                                {
                                                    hoveringType = ChartDataIndicatorHoveringType.None;
                                                    this.chartIndicatorHit = SpreadView.ChartDataSource.RowHeader;
                                                    blocked = true;
                                                    break;
                                                }
                                                switch (this.chartIndicatorHit)
                                                {
                                                    case SpreadView.ChartDataSource.ColumnHeader:
                                                    case SpreadView.ChartDataSource.Border:
                                                        this.spreadControl.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
                                                        hoveringType = candidateType;
                                                        this.IsMouseInFilterBar = true;
                                                        break;
                                                    case SpreadView.ChartDataSource.Corner:
                                                    case SpreadView.ChartDataSource.Cell:
                                                        this.spreadControl.Cursor = System.Windows.Forms.Cursors.SizeNESW;
                                                        hoveringType = candidateType;
                                                        this.IsMouseInFilterBar = true;
                                                        break;
                                                    case SpreadView.ChartDataSource.Fill:
                                                        this.spreadControl.Cursor = System.Windows.Forms.Cursors.SizeAll;
                                                        hoveringType = candidateType;
                                                        this.IsMouseInFilterBar = true;
                                                        break;
                                                }
                                            }
                                            if ((this.chartIndicatorHit != SpreadView.ChartDataSource.RowHeader) || blocked)
                                            {
                                                break;
                                            }
                                            rangeIndex++;
                                        }
                                        if ((hoveringType != ChartDataIndicatorHoveringType.None) || blocked)
                                        {
                                            break;
                                        }
                                    }
                                }
                                // The result is always reported, so a move that hits nothing
                                // clears the previous indicator hover.
                                this.SetHoveredChartData(hoveringType, rangeIndex);
                            }
                        }
                    }
                }
                // Validation icons use the full span of Kind 0 when there is one, otherwise the
                // band and segment bounds, overwriting the cell values obtained from the hit test.
                global::SparseMatrix conditionMatrix = sheetView.ValidationsInternal?.ConditionMatrix;
                if ((conditionMatrix != null) && (conditionMatrix.ElementCount > 0))
                {
                    if ((cellSpan != null) && (cellSpan.Kind == 0))
                    {
                        cellX = cellSpan.X;
                        cellY = cellSpan.Y;
                        cellWidth = cellSpan.Width;
                        cellHeight = cellSpan.Height;
                    }
                    else
                    {
                        cellX = columnBand.Start;
                        cellY = rowSegment.Origin;
                        cellWidth = columnBand.Size;
                        cellHeight = rowSegment.Size;
                    }
                    List<global::ConditionalAction> actions = conditionMatrix[modelRowFromViewRow, modelColumnFromViewColumn] as List<global::ConditionalAction>;
                    if ((actions != null) && (actions.Count > 0))
                    {
                        // The actions are scanned from last to first, and the first action of Kind
                        // 0 ends the scan either way. A tip is shown only when the pointer is
                        // inside that action's icon, no tip is visible and the validator has text.
                        for (int actionIndex = actions.Count - 1; actionIndex >= 0; actionIndex--)
                        {
                            global::ConditionalAction action = actions[actionIndex];
                            if (action.Kind == 0)
                            {
                                global::CellDecoration decoration = action;
                                Rectangle iconBounds = decoration.Renderer.GetIconBounds(new Rectangle(cellX, cellY, cellWidth, cellHeight), this.ScaleDimensionX, decoration.Validator);
                                Point mousePoint = new Point(e.X, e.Y);
                                if (!iconBounds.Contains(mousePoint) || this.ActionButton.Visible || string.IsNullOrEmpty(decoration.Validator.ValidateInfo))
                                {
                                    break;
                                }
                                Point validationTipLocation = new Point(iconBounds.Right, iconBounds.Top + (iconBounds.Height / 2));
                                validationTipLocation = this.spreadControl.PointToScreen(validationTipLocation);
                                this.ActionButton.Text = decoration.Validator.ValidateInfo;
                                this.ShowTip(validationTipLocation, true, this.ActionButton.Text, true, this.FillTipDuration, true, true);
                                this.validationTipShown = true;
                                this.IsTipPending = true;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // The cursor outside the cells falls back in this order: defaultCursor2, then the
                // workbook's GrayArea cursor, then the cell cursor, then the shared native cursor.
                // Chart hover is kept while a corner or cell drag is in progress.
                this.spreadControl.Cursor = (this.defaultCursor2 != null) ? this.defaultCursor2 : ((this.spreadControl.GetRootWorkbook().GetCursor(CursorType.GrayArea) != null) ? this.spreadControl.GetRootWorkbook().GetCursor(CursorType.GrayArea) : ((this.cellCursor != null) ? this.cellCursor : sharedNativeCursor.Cursor));
                this.HideTextTip();
                this.IsTipShowing = false;
                if (!this.IsCornerDragging && !this.IsCellDragging)
                {
                    this.SetHoveredChartData(ChartDataIndicatorHoveringType.None, -1);
                }
            }
            // When no tip is showing, the active sticky note is hidden and released, unless it is
            // the owner's active windowless object. The views are invalidated even when the note
            // is kept.
            if (!this.IsTipShowing && (this.activeCellNote != null))
            {
                if (!ReferenceEquals(this.activeCellNote, this.Owner.ActiveWindowlessObject))
                {
                    this.activeCellNote.Visible = false;
                    this.activeCellNote = null;
                }
                if (sheetView.SpreadViews.Count > 1)
                {
                    for (int num35 = 0; num35 < (sheetView.SpreadViews.Count - 1); num35++)
                    {
                        ((SpreadView)sheetView.SpreadViews[num35]).spreadControl.Invalidate();
                    }
                }
            }
            // Every path that reaches the end returns false, whether or not hover feedback was
            // applied.
            return false;
        }
    }
}
