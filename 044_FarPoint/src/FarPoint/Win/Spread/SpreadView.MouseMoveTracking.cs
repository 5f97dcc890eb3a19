/*
 * Processes one mouse move over a spreadsheet view. The cell hover tracker gets the first chance
 * to consume the move. Unless a modeless form is showing without modeless selecting, the method
 * then resets per-move flags, applies a pending touch selection, manages tooltips and the
 * drag-fill tip, and forwards the move to another view that is working or lies under the pointer.
 * While a mode such as column move, row move, selecting, drag-drop, drag fill, table resize or
 * formula range editing is active, it runs the auto-scroll timer and continues that mode;
 * otherwise it hit-tests regions to pick a cursor and CursorType. Flags recording which CursorType
 * was left then drive repainting of the old hover cell, corner and tab strip. The pointer position
 * is kept in scrollOrigin for the next move.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Entry point for a move. Some paths end early: a consumed hover-tracker move, a dirty
        /// layout, a shown fill tip, forwarding to another view, column-move or row-move mode, or
        /// failed edit stops. Only the full hit-test path reaches the cleanup at the end that
        /// repaints old hover state and saves scrollOrigin.
        /// </summary>
        private void HandleMouseMove2(MouseEventArgs e)
        {
            // IsCornerActive is cleared on every move. Only the ContainsInViewport branch of the
            // region hit test sets it back to true, so it describes only the current pointer
            // position.
            this.IsCornerActive = false;
            SheetView sheet = this.GetSheetView();
            // With no sheet there is nothing to hit-test, so the move is ignored. Even the hover
            // tracker is not consulted.
            if (sheet == null)
            {
                return;
            }
            // rootWorkbook is the view that holds the shared touch-selection state. Both it and
            // this view have pendingTouchSelection, and both are cleared further down.
            SpreadView rootWorkbook = this.GetActiveWorkbook();
            // While the hover tracker is tracking, the pointer is turned into row and column
            // viewport indices. Where an index falls off the panes, the tracker's last row or
            // column is reused. Example: the pointer is left of the first pane,
            // GetColumnViewportIndexAt gives a negative value, and FrozenColumnCount is 0, so
            // LastColumn is used instead. Off-pane indices are kept as they are when frozen or
            // trailing frozen bands exist on that side.
            if (this.spreadControl.cellHoverTracker.IsTracking)
            {
                int trackColumn = this.GetColumnViewportIndexAt(e.X);
                int trackRow = this.GetRowViewportIndexAt(e.Y);
                if ((trackColumn < 0 && sheet.FrozenColumnCount == 0) || (trackColumn == this.GetColumnPaneCount() && sheet.FrozenTrailingColumnCount == 0))
                {
                    trackColumn = this.spreadControl.cellHoverTracker.LastColumn;
                }
                if ((trackRow < 0 && sheet.FrozenRowCount == 0) || (trackRow == this.GetRowPaneCount() && sheet.FrozenTrailingRowCount == 0))
                {
                    trackRow = this.spreadControl.cellHoverTracker.LastRow;
                }
                // A true result means the tracker handled the move. Everything below is then
                // skipped, including clearing HoverComment.
                if (this.spreadControl.cellHoverTracker.TrackMouseMove(this, trackRow, trackColumn, sheet.Worksheet, e))
                {
                    return;
                }
            }
            GrapeCity.Spreadsheet.Workbook book1 = this.spreadControl.InternalWorkbook;
            // The workbook's hover comment is dropped on every move that the hover tracker did not
            // consume.
            book1.HoverComment = null;
            // The rest of the handling runs only when no modeless form is showing, or when
            // modeless selecting is on. Otherwise only the pending touch selections are cleared,
            // in the final else.
            if (!this.IsModelessFormShowing || this.modelessSelecting)
            {
                // These six flags and invalidateCorner record which kind of hover the pointer just
                // left. The hit-test branches set them from currentCursorType before overwriting
                // it, and the cleanup after the hit test uses them to repaint and reset the old
                // hover target. By the code, _shouldshowcursor clears the row-header hover, and
                // _shouldShowRowHeaderCursor clears the cell hover (HoverCellRow/HoverCellColumn).
                bool _shouldshowcursor = false;
                bool _shouldShowColumnHeaderCursor = false;
                bool _shouldShowColumnFooterCursor = false;
                bool _shouldShowRowHeaderCursor = false;
                bool _shouldShowTabStripCursor = false;
                bool _shouldShowFilterBarHeaderCursor = false;
                // The region flags are reset on every move. The hit test below is an if/else
                // chain, so at most one of them is set again. IsFilterBarSelecting is the one set
                // when the pointer is over a cell, and the final cleanup reads it.
                this.IsColumnHeaderActive = false;
                this.IsRowHeaderSelecting = false;
                this.IsColumnHeaderSelecting = false;
                this.IsColumnFooterActive = false;
                this.IsCellSelecting = false;
                this.IsFilterBarSelecting = false;
                bool invalidateCorner = false;
                this.NeedsRefresh = false;
                // In touch status with extended selection locked, a pending touch selection stored
                // on rootWorkbook is applied here, and the strip-opening flag is dropped. Both
                // pending fields are nulled just below, so a stored action is applied at most
                // once.
                if (this.IsTouchStatus && this.isExtendedSelectionLocked)
                {
                    if (rootWorkbook.ShouldFireTouchStripOpening)
                    {
                        rootWorkbook.ShouldFireTouchStripOpening = false;
                    }
                    if (rootWorkbook.pendingTouchSelection != null)
                    {
                        rootWorkbook.ApplyTouchSelectionAction(rootWorkbook.pendingTouchSelection.Sheet, rootWorkbook.pendingTouchSelection.Row, rootWorkbook.pendingTouchSelection.Column, rootWorkbook.pendingTouchSelection.Action, rootWorkbook.pendingTouchSelection.Extend);
                    }
                }
                // A visible mouse tooltip for an active edit state with fields is hidden once the
                // pointer leaves the split box. Its bounds are invalidated to repaint, and
                // ShowTooltip is called with empty text, a -1 row and column and an empty point,
                // which takes it down.
                if (this.MouseToolTipVisible && (this.ActiveEditStateValue != null && this.ActiveEditStateValue.HasFields))
                {
                    if (!this.IsPointOverSplitBox(e.Location, this.GetRowViewportIndexAt(e.Y), this.GetColumnViewportIndexAt(e.X)))
                    {
                        this.MouseToolTipVisible = false;
                        this.Invalidate(this.ActiveEditStateValue.bounds);
                        this.ShowTooltip(0, 0, -1, -1, null, null, System.Drawing.Point.Empty, 200, null);
                    }
                }
                rootWorkbook.pendingTouchSelection = null;
                this.pendingTouchSelection = null;
                // hasFrozenSplit is recomputed on every move. It is true only while extended
                // selection is locked, the left button is down and a windowless object or child
                // control is active. hasMultiSelectAnchor is cleared in that case and also
                // whenever no button is pressed.
                this.hasFrozenSplit = false;
                if (this.isExtendedSelectionLocked && (e.Button == MouseButtons.Left) && ((this.spreadControl.ActiveWindowlessObject != null) || (this.spreadControl.ActiveChildControl != null)))
                {
                    this.hasFrozenSplit = true;
                    this.hasMultiSelectAnchor = false;
                }
                else if (e.Button == MouseButtons.None)
                {
                    this.hasMultiSelectAnchor = false;
                }
                // activeWorkbook (from GetRootWorkbook) owns the shared tip window and the
                // activeSpreadView used to route moves between views.
                SpreadView activeWorkbook = this.GetRootWorkbook();
                // When the layout is dirty, hit-testing against it would be wrong. The move is
                // handed to ProcessMouseMove alone, and no cursor or hover state is updated.
                if (this.IsDirtyLayout)
                {
                    this.ProcessMouseMove(e);
                    return;
                }
                // When the control has captured the mouse and the pointer is outside its client
                // area, the tip is hidden unless drag filling, which keeps its own tip. Otherwise
                // any open tip window other than ActionButton is closed once the pointer is over
                // this view.
                if (this.spreadControl.Capture && !this.spreadControl.ClientRectangle.Contains(e.X, e.Y))
                {
                    if (!this.IsDragFilling)
                    {
                        this.HideTip();
                    }
                }
                else if ((activeWorkbook.ActiveTipWindow != null) && (activeWorkbook.ActiveTipWindow != this.ActionButton) && (this.FindViewAtPoint(e.X, e.Y) == this))
                {
                    activeWorkbook.ActiveTipWindow.Hide();
                    activeWorkbook.ActiveTipWindow = null;
                }
                // Drag-fill tip handling, limited to a fill state that belongs to this sheet. The
                // tip is shown when a button is held with a dirty state, or when no button is held
                // and UpdateDragFillHover reports the pointer over the fill handle. In both cases
                // the method returns, so no hit test runs while over the handle. When neither
                // holds, isFillTipShown is reset, so the tip can appear again on the next hover.
                FillRegion state = this.GetActiveDragFillState();
                if ((state != null) && (sheet == state.Sheet))
                {
                    if ((state.IsDirty && (e.Button != MouseButtons.None)) || ((e.Button == MouseButtons.None) && this.UpdateDragFillHover(state, e.X, e.Y)))
                    {
                        // isFillTipShown stops ShowTip from being called again on each move while
                        // the tip is up. A visible ActionButton suppresses it as well.
                        if ((!this.ActionButton.Visible && !this.isFillTipShown))
                        {
                            Rectangle rectangle = this.GetDragFillBounds(state, false);
                            // The tip is placed to the right of and below the pointer, using the
                            // fill bounds. Example: pointer (100, 50) and bounds 40x20 give (120,
                            // 70) in client coordinates, which is then converted to screen
                            // coordinates.
                            Point point = new Point(e.X + (rectangle.Width / 2), e.Y + rectangle.Height);
                            point = this.spreadControl.PointToScreen(point);
                            this.ActionButton.Text = this.autoFillMenuText;
                            this.ShowTip(point, true, this.ActionButton.Text, true, this.FillTipDuration, true, true);
                            this.isFillTipShown = true;
                        }
                        return;
                    }
                    this.isFillTipShown = false;
                }
                // When another view of the root is busy with an operation, that view receives this
                // move through HandleMouseRelease, even if the pointer is over this view. The
                // previously hovered view has its hover state reset when the target changes, and
                // lastMouseMoveView remembers the target for the next move.
                SpreadView spreadView = activeWorkbook.activeSpreadView;
                if ((spreadView != null) && (spreadView != this) && spreadView.IsWorking)
                {
                    spreadView.HandleMouseRelease(e);
                    if ((this.lastMouseMoveView != null) && (this.lastMouseMoveView != spreadView))
                    {
                        this.lastMouseMoveView.ResetHoverState(EventArgs.Empty);
                    }
                    this.lastMouseMoveView = spreadView;
                    return;
                }
                // When this view is idle, a different view lying under the pointer gets the move
                // instead, with the same hover-reset and bookkeeping as above.
                if (!this.IsWorking)
                {
                    SpreadView view3 = this.FindViewAtPoint(e.X, e.Y);
                    if (((view3 != null) && (view3 != this)))
                    {
                        view3.HandleMouseRelease(e);
                        if ((this.lastMouseMoveView != null) && (this.lastMouseMoveView != view3))
                        {
                            this.lastMouseMoveView.ResetHoverState(EventArgs.Empty);
                        }
                        this.lastMouseMoveView = view3;
                        return;
                    }
                }
                // From here on the move belongs to this view. A different view hovered last time
                // has its hover reset so its highlight does not linger.
                if ((this.lastMouseMoveView != null) && (this.lastMouseMoveView != this))
                {
                    this.lastMouseMoveView.ResetHoverState(EventArgs.Empty);
                }
                this.lastMouseMoveView = this;
                // grid supplies every region test used below. Its Find* methods return -2 for a
                // miss.
                GridLayout grid = this.GetRowHeaderPane(true);
                int frozenColumnCount = sheet.FrozenColumnCount;
                int frozenRowCount = sheet.FrozenRowCount;
                // Mode driven by IsNoteVisible, which the drag-threshold block below sets when a
                // column move starts. The auto-scroll timer runs while viewport 0 is scrolled past
                // the frozen columns (with allowFrozenColumnResize), or has more columns before
                // the trailing frozen ones (with allowTrailingColumnResize), or when the pointer
                // leaves MouseDownViewport. Example: FrozenColumnCount 2 and left column 5 give 2
                // < 5, so the timer runs. This mode always returns before the region hit test.
                if (this.IsNoteVisible)
                {
                    if (this.allowFrozenColumnResize && (frozenColumnCount < this.GetViewportLeftColumn(0)))
                    {
                        this.StartScrollTimer();
                    }
                    else if (this.allowTrailingColumnResize && (this.GetViewportRightColumn(0) < ((sheet.ColumnCount - sheet.FrozenTrailingColumnCount) - 1)))
                    {
                        this.StartScrollTimer();
                    }
                    else if (grid.FindColumnForCell(e.X, e.Y) == this.MouseDownViewport)
                    {
                        this.StopScrollTimer();
                    }
                    else
                    {
                        this.StartScrollTimer();
                    }
                    // MouseDownX/MouseDownY follow the pointer here, so they hold the latest
                    // position rather than the press point while this mode lasts.
                    this.MouseDownX = e.X;
                    this.MouseDownY = e.Y;
                    // The old insert marker is repainted before insertMarkerTarget is recomputed.
                    // The same test runs again afterwards for the new marker. When right-to-left
                    // differs from "target is right of RowSplitIndex", the neighbouring index is
                    // used instead. Example: left-to-right, target 7, RowSplitIndex 3 gives false
                    // xor true, so index 6 is invalidated. A target below -1, such as the -2 set
                    // in the group bar, skips this.
                    if (!this.IsSkinApplied && ((this.insertMarkerTarget >= -1) && !this.GroupBarVisible))
                    {
                        if ((this.IsRightToLeft() ? true : false) ^ (this.insertMarkerTarget > this.RowSplitIndex))
                        {
                            this.InvalidateRangeWithPadding(-1, this.insertMarkerTarget + (this.IsRightToLeft() ? 1 : -1), -1, 1, true, false, 0, 0);
                        }
                        else
                        {
                            this.InvalidateRangeWithPadding(-1, this.insertMarkerTarget, -1, 1, true, false, 0, 0);
                        }
                    }
                    // The pointer is inside the group bar strip, which ends GroupBarHeight below
                    // grid.SelectionStart. dragModelColumn is then worked out from the chain of
                    // group boxes: a view column, -1 for none, or -2 when the chain ran out
                    // without a hit.
                    if (this.GroupBarVisible && (e.Y < (grid.SelectionStart + this.GroupBarHeight)))
                    {
                        IGroupSupport support = sheet.Models.Data as IGroupSupport;
                        if (support != null)
                        {
                            FarPoint.Win.Spread.Model.Group group = support.GetGroup(0);
                            GridLayout groupLayout = this.GetRowHeaderPane(true);
                            // groupX is the edge of the first group box. In right-to-left layout
                            // it is measured from the owner's right side using the same offset.
                            int groupX = groupLayout.SelectionEnd + this.GroupBarStartColumnOffsetX;
                            if (!this.IsLeftToRight())
                            {
                                groupX = groupLayout.SelectionEnd + (this.Owner.ClientSize.Width - this.GroupBarStartColumnOffsetX);
                            }
                            this.dragModelColumn = -1;
                            // A pointer before the first box in left-to-right layout, or beyond it
                            // in right-to-left, picks the first group's column.
                            if (group != null)
                            {
                                if ((e.X < groupX) && this.IsLeftToRight())
                                {
                                    this.dragModelColumn = sheet.GetViewColumnFromModelColumn(group.Column);
                                }
                                if ((e.X > (groupX + group.Width)) && !this.IsLeftToRight())
                                {
                                    this.dragModelColumn = sheet.GetViewColumnFromModelColumn(group.Column);
                                }
                            }
                            if (this.dragModelColumn == -1)
                            {
                                // Walks the groups through Rows[0]. Each box spans its width plus
                                // two connector line widths. Example, left-to-right: groupX 10,
                                // width 60, connector 4 cover [10, 78), and the next box starts at
                                // 78. In right-to-left the width is subtracted before the test and
                                // the connectors after it. Reaching a non-group link sets -2,
                                // which ends the loop.
                                while (group != null)
                                {
                                    int groupColumn = sheet.GetViewColumnFromModelColumn(group.Column);
                                    int width = group.Width;
                                    if (!this.IsLeftToRight())
                                    {
                                        groupX -= width;
                                    }
                                    if (((groupX <= e.X) && (e.X < (groupX + width + (2 * this.GroupbarColumnConnectLineWidth)))))
                                    {
                                        this.dragModelColumn = groupColumn;
                                        break;
                                    }
                                    if (this.IsLeftToRight())
                                    {
                                        groupX += width + (2 * this.GroupbarColumnConnectLineWidth);
                                    }
                                    else
                                    {
                                        groupX -= (2 * this.GroupbarColumnConnectLineWidth);
                                    }
                                    group = group.Rows[0] as FarPoint.Win.Spread.Model.Group;
                                    if (group == null)
                                    {
                                        this.dragModelColumn = -2;
                                    }
                                }
                            }
                        }
                        // -2 is below the >= -1 guard, so no column insert marker is drawn while
                        // over the group bar.
                        this.insertMarkerTarget = -2;
                    }
                    else
                    {
                        // Outside the group bar, the insert marker goes on the side of the band
                        // under the pointer that faces away from the dragged column. Example,
                        // left-to-right: RowSplitIndex 3 over band 5 gives target 6, after the
                        // band; over band 2 it gives 2, before it. Right-to-left mirrors this with
                        // Index - 1. If no band is found, the old target is kept.
                        int col = this.GetColumnViewportIndexAt(e.X);
                        AxisBand band = this.GetColumnSegmentByViewport(col, e.X);
                        if (band != null)
                        {
                            if (this.IsLeftToRight())
                            {
                                if (this.RowSplitIndex >= band.Index)
                                {
                                    this.insertMarkerTarget = band.Index;
                                }
                                else
                                {
                                    this.insertMarkerTarget = band.Index + 1;
                                }
                            }
                            else if (this.RowSplitIndex <= band.Index)
                            {
                                this.insertMarkerTarget = band.Index;
                            }
                            else
                            {
                                this.insertMarkerTarget = band.Index - 1;
                            }
                        }
                        // dragModelColumn is cleared whenever the pointer is not over the group
                        // bar.
                        this.dragModelColumn = -1;
                    }
                    this.spreadControl.Cursor = Cursors.Default;
                    // The new marker is repainted here, and the method returns without a full
                    // repaint. A full Invalidate is done only when skins, the group bar or a
                    // target below -1 rule out a marker.
                    if (!this.IsSkinApplied && ((this.insertMarkerTarget >= -1) && !this.GroupBarVisible))
                    {
                        if ((this.IsRightToLeft() ? true : false) ^ (this.insertMarkerTarget > this.RowSplitIndex))
                        {
                            this.InvalidateRangeWithPadding(-1, this.insertMarkerTarget + (this.IsRightToLeft() ? 1 : -1), -1, 1, true, false, 0, 0);
                        }
                        else
                        {
                            this.InvalidateRangeWithPadding(-1, this.insertMarkerTarget, -1, 1, true, false, 0, 0);
                        }
                        return;
                    }
                    this.Invalidate();
                    return;
                }
                // Row-move mode, set by the row drag-threshold block below. It mirrors the
                // column-move mode: scroll timer checks on rows against pressedRegion, MouseDownY
                // tracking, and an insert marker kept in pendingColumn that is compared with
                // ColumnSplitIndex.
                if (this.IsDragFilling2)
                {
                    if (this.allowFrozenRowResize && (frozenRowCount < this.GetViewportTopRow(0)))
                    {
                        this.StartScrollTimer();
                    }
                    else if (this.allowTrailingRowResize && (this.GetViewportBottomRow(0) < ((sheet.RowCount - sheet.FrozenTrailingRowCount) - 1)))
                    {
                        this.StartScrollTimer();
                    }
                    else if (grid.FindRowForCell(e.X, e.Y) == this.pressedRegion)
                    {
                        this.StopScrollTimer();
                    }
                    else
                    {
                        this.StartScrollTimer();
                    }
                    this.MouseDownY = e.Y;
                    // The old row marker is repainted before pendingColumn changes. A target after
                    // ColumnSplitIndex draws at the row above it.
                    if (!this.IsSkinApplied && (this.pendingColumn >= 0) && !this.GroupBarVisible)
                    {
                        if (this.pendingColumn > this.ColumnSplitIndex)
                        {
                            this.InvalidateRangeWithPadding(this.pendingColumn - 1, -1, 1, -1, true, false, 0, 0);
                        }
                        else
                        {
                            this.InvalidateRangeWithPadding(this.pendingColumn, -1, 1, -1, true, false, 0, 0);
                        }
                    }
                    // The target row is the segment under the pointer. It is taken as is when
                    // moving up, or plus one when moving down. Example: ColumnSplitIndex 4 over
                    // segment 9 gives 10; over segment 2 it gives 2.
                    int row = this.GetRowViewportIndexAt(e.Y);
                    SheetSegment segment = this.GetRowSegmentByViewport(row, e.Y);
                    if (segment != null)
                    {
                        if (this.ColumnSplitIndex >= segment.Index)
                        {
                            this.pendingColumn = segment.Index;
                        }
                        else
                        {
                            this.pendingColumn = segment.Index + 1;
                        }
                    }

                    // With grouped data, a target inside another group, just after a group footer,
                    // or on a group row is snapped to a group edge. Moving down uses the next
                    // group footer after ColumnSplitIndex, or the next group boundary when no
                    // footer is found (-1). Moving up uses the row after the previous group row.
                    // The snapped value is applied only if the new-row rule below does not apply.
                    bool changedIndex = false;
                    int changedValue = -1;

                    if (sheet.DataModel is IGroupFooterSupport)
                    {
                        IGroupFooterSupport footerSupport = (IGroupFooterSupport)sheet.DataModel;
                        Group sourceGroup = footerSupport.GetGroup(this.ColumnSplitIndex);
                        Group targetGroup = footerSupport.IsGroupFooter(this.pendingColumn) ? footerSupport.GetGroup(this.pendingColumn - 1) : footerSupport.GetGroup(this.pendingColumn);
                        if ((targetGroup != sourceGroup) || footerSupport.IsGroupFooter(this.pendingColumn - 1) || footerSupport.IsGroup(this.pendingColumn))
                        {
                            if (this.ColumnSplitIndex < this.pendingColumn)
                            {
                                changedValue = this.FindNextGroupFooter(this.ColumnSplitIndex, footerSupport);
                                if (changedValue == -1)
                                {
                                    changedValue = this.FindNextGroupBoundary(this.ColumnSplitIndex, footerSupport);
                                }
                            }
                            else
                            {
                                changedValue = this.FindPreviousGroupRow(this.ColumnSplitIndex, footerSupport) + 1;
                            }
                            changedIndex = true;
                        }
                    }

                    // When the unbound new row is under the pointer and dragging onto it is not
                    // allowed, the target is clamped next to that row and the scroll timer is
                    // stopped. Dragging from below lands on the new row's index. From above it
                    // lands on that index too when the new row is the last visible row, otherwise
                    // on the index plus one.
                    if (sheet.AllowsUnboundNewRow && !this.allowNewRowDragMove && (segment != null && segment.Index == sheet.UnBoundNewRowIndex))
                    {
                        if (this.ColumnSplitIndex >= sheet.UnBoundNewRowIndex)
                        {
                            this.pendingColumn = sheet.UnBoundNewRowIndex;
                        }
                        else if (sheet.UnBoundNewRowIndex == (sheet.rowVisibleCount - 1))
                        {
                            this.pendingColumn = sheet.UnBoundNewRowIndex;
                        }
                        else
                        {
                            this.pendingColumn = sheet.UnBoundNewRowIndex + 1;
                        }
                        this.StopScrollTimer();
                    }
                    else if (changedIndex)
                    {
                        this.pendingColumn = changedValue;
                    }

                    this.spreadControl.Cursor = Cursors.Default;
                    // The new row marker is repainted and the method returns. Otherwise the whole
                    // view is invalidated. Either way this mode never reaches the region hit test.
                    if (!this.IsSkinApplied && (this.pendingColumn >= 0) && !this.GroupBarVisible)
                    {
                        if (this.pendingColumn > this.ColumnSplitIndex)
                        {
                            this.InvalidateRangeWithPadding(this.pendingColumn - 1, -1, 1, -1, true, false, 0, 0);
                        }
                        else
                        {
                            this.InvalidateRangeWithPadding(this.pendingColumn, -1, 1, -1, true, false, 0, 0);
                        }
                        return;
                    }

                    this.Invalidate();
                    return;
                }
                // Column drag start: a column is pressed (RowSplitIndex != -1) and the pointer has
                // moved at least DragSize.Width along either axis. Example: DragSize 4x4 and a
                // move of (3, 5) give max 5 >= 4, so the drag starts.
                if (this.RowSplitIndex != -1 && Math.Max(Math.Abs(e.X - this.MouseDownX), Math.Abs(e.Y - this.MouseDownY)) >= SystemInformation.DragSize.Width)
                {
                    this.dragMoveAllowed = true;
                    CellRange columnRange = this.GetColumnSelection(this.RowSplitIndex);
                    if (columnRange != null)
                    {
                        // columnHasSpans is refreshed only when a selection exists. Spans block
                        // the move unless columnDragging is set.
                        this.columnHasSpans = sheet.HasSpanOverlap(-1, columnRange.Column, -1, columnRange.ColumnCount);
                    }
                    // The move starts only when RaiseColumnDragMove returns false. Then editing is
                    // ended, and if either editor refuses, the method returns before capture.
                    // Otherwise the mouse is captured, RowSplitIndex and insertMarkerCount take
                    // the selection's first column and count, and the view is repainted. When
                    // refused, RowSplitIndex -1 and count 1 make later moves skip this check.
                    if ((columnRange != null) && (this.columnDragging || !this.columnHasSpans) && !this.spreadControl.RaiseColumnDragMove(this, columnRange.Column, columnRange.ColumnCount, ref this.dragMoveAllowed, false))
                    {
                        this.isColumnSelecting = false;
                        this.IsNoteVisible = true;
                        if (!this.StopCellEditing())
                        {
                            return;
                        }
                        if (!this.StopFilterBarEditing())
                        {
                            return;
                        }
                        this.Owner.Capture = true;
                        this.RowSplitIndex = columnRange.Column;
                        this.insertMarkerCount = columnRange.ColumnCount;
                        this.ResetSelectionAnchor(-1);
                        this.Invalidate();
                    }
                    else
                    {
                        this.RowSplitIndex = -1;
                        this.insertMarkerCount = 1;
                    }
                }
                else if (this.ColumnSplitIndex != -1 && Math.Abs(e.Y - this.MouseDownY) >= SystemInformation.DragSize.Height)
                {
                    this.dragMoveAllowed = true;
                    CellRange rowRange = this.GetRowSelection(this.ColumnSplitIndex);
                    bool canMove = true;
                    bool hasGroupRows = false;
                    // For whole-row selections (Column == -1) in grouped data, any group or
                    // group-footer row inside the selection blocks the move.
                    if (sheet.DataModel is IGroupFooterSupport)
                    {
                        IGroupFooterSupport groupFooterSupport = (IGroupFooterSupport)sheet.DataModel;
                        if (rowRange.Column == -1)
                        {
                            for (int i = rowRange.Row; (i < (rowRange.Row + rowRange.RowCount)) && !hasGroupRows; i++)
                            {
                                if (groupFooterSupport.IsGroupFooter(i) || groupFooterSupport.IsGroup(i))
                                {
                                    hasGroupRows = true;
                                }
                            }
                        }
                    }
                    // Selecting the row at lastDesignIndex also blocks the move. So does selecting
                    // the unbound new row when dragging it is not allowed.
                    if (((sheet.lastDesignIndex != -1) && sheet.SelectionModel.IsSelected(sheet.lastDesignIndex, -1)))
                    {
                        canMove = false;
                    }
                    if (((sheet != null) && (!this.allowNewRowDragMove && (sheet.AllowsUnboundNewRow && (!hasGroupRows && sheet.SelectionModel.IsSelected(sheet.UnBoundNewRowIndex, -1))))))
                    {
                        canMove = false;
                    }
                    // A row move starts only with no blocking rows, no overlapping spans, and
                    // RaiseRowDragMove returning false. It clears isRowSelecting2, enters
                    // IsDragFilling2 mode, ends editing (returning if refused), captures the mouse
                    // and stores the first row and row count. When refused, ColumnSplitIndex and
                    // FocusedRowIndex become -1, so later moves skip this check.
                    if (((canMove && !hasGroupRows) && ((rowRange != null) && (!sheet.HasSpanOverlap(rowRange.Row, -1, rowRange.RowCount, -1) && !this.spreadControl.RaiseRowDragMove(this, rowRange.Row, rowRange.RowCount, ref this.dragMoveAllowed, false)))))
                    {
                        this.isRowSelecting2 = false;
                        this.IsDragFilling2 = true;
                        if (!this.StopCellEditing())
                        {
                            return;
                        }
                        if (!this.StopFilterBarEditing())
                        {
                            return;
                        }
                        this.Owner.Capture = true;
                        this.ColumnSplitIndex = rowRange.Row;
                        this.FocusedRowIndex = rowRange.RowCount;
                        this.SetSelectionAnchor(sheet, -1, this.anchorRow);
                        this.Invalidate();
                    }
                    else
                    {
                        this.ColumnSplitIndex = -1;
                        this.FocusedRowIndex = -1;
                    }
                }
                else if (this.isRowSelecting2)
                {
                    if (this.allowFrozenRowResize && (frozenRowCount < this.GetViewportTopRow(0)))
                    {
                        this.StartScrollTimer();
                    }
                    else if (this.allowTrailingRowResize && (this.GetViewportBottomRow(0) < ((sheet.RowCount - sheet.FrozenTrailingRowCount) - 1)))
                    {
                        this.StartScrollTimer();
                    }
                    else if (grid.FindColumnInViewport(e.X, e.Y) == this.selectingRowPane)
                    {
                        this.StopScrollTimer();
                    }
                    else
                    {
                        this.StartScrollTimer();
                    }
                }
                else if (this.isColumnSelecting)
                {
                    if (this.allowFrozenColumnResize && (frozenColumnCount < this.GetViewportLeftColumn(0)))
                    {
                        this.StartScrollTimer();
                    }
                    else if (this.allowTrailingColumnResize && (this.GetViewportRightColumn(0) < ((sheet.ColumnCount - sheet.FrozenTrailingColumnCount) - 1)))
                    {
                        this.StartScrollTimer();
                    }
                    else if (grid.FindColumnInFrame(e.X, e.Y) == this.selectingColumnPane)
                    {
                        this.StopScrollTimer();
                    }
                    else
                    {
                        this.StartScrollTimer();
                    }
                }
                else if (this.IsLayoutSuspended)
                {
                    if (!((this.allowFrozenRowResize && (frozenRowCount < this.GetViewportTopRow(0))) || (this.allowFrozenColumnResize && (frozenColumnCount < this.GetViewportLeftColumn(0)))))
                    {
                        if (this.allowTrailingRowResize && (this.GetViewportBottomRow(0) < ((sheet.RowCount - sheet.FrozenTrailingRowCount) - 1)))
                        {
                            this.StartScrollTimer();
                        }
                        else if (this.allowTrailingColumnResize && (this.GetViewportRightColumn(0) < ((sheet.ColumnCount - sheet.FrozenTrailingColumnCount) - 1)))
                        {
                            this.StartScrollTimer();
                        }
                        else if ((grid.FindRowForCell(e.X, e.Y) == this.cellSelectingRowPane) && (grid.FindColumnForCell(e.X, e.Y) == this.cellSelectingColumnPane))
                        {
                            this.StopScrollTimer();
                        }
                        else
                        {
                            this.StartScrollTimer();
                        }
                    }
                    else
                    {
                        this.StartScrollTimer();
                    }
                }
                else if (this.isDragDropping)
                {
                    if (!((this.allowFrozenRowResize && (frozenRowCount < this.GetViewportTopRow(0))) || (this.allowFrozenColumnResize && (frozenColumnCount < this.GetViewportLeftColumn(0)))))
                    {
                        if (this.allowTrailingRowResize && (this.GetViewportBottomRow(0) < ((sheet.RowCount - sheet.FrozenTrailingRowCount) - 1)))
                        {
                            this.StartScrollTimer();
                        }
                        else if (this.allowTrailingColumnResize && (this.GetViewportRightColumn(0) < ((sheet.ColumnCount - sheet.FrozenTrailingColumnCount) - 1)))
                        {
                            this.StartScrollTimer();
                        }
                        else if ((grid.FindRowForCell(e.X, e.Y) == this.dragDroppingRowPane) && (grid.FindColumnForCell(e.X, e.Y) == this.cachedRowOffset))
                        {
                            this.StopScrollTimer();
                        }
                        else
                        {
                            this.StartScrollTimer();
                        }
                    }
                    else
                    {
                        this.StartScrollTimer();
                    }
                }
                else if (this.IsDragFilling)
                {
                    if (!((this.allowFrozenRowResize && (frozenRowCount < this.GetViewportTopRow(0))) || (this.allowFrozenColumnResize && (frozenColumnCount < this.GetViewportLeftColumn(0)))))
                    {
                        if (this.allowTrailingRowResize && (this.GetViewportBottomRow(0) < ((sheet.RowCount - sheet.FrozenTrailingRowCount) - 1)))
                        {
                            this.StartScrollTimer();
                        }
                        else if (this.allowTrailingColumnResize && (this.GetViewportRightColumn(0) < ((sheet.ColumnCount - sheet.FrozenTrailingColumnCount) - 1)))
                        {
                            this.StartScrollTimer();
                        }
                        else if ((grid.FindRowForCell(e.X, e.Y) == this.DragAnchorRow) && (grid.FindColumnForCell(e.X, e.Y) == this.DragAnchorColumn))
                        {
                            this.StopScrollTimer();
                        }
                        else
                        {
                            this.StartScrollTimer();
                        }
                    }
                    else
                    {
                        this.StartScrollTimer();
                    }
                }
                else if (this.isTableResizing)
                {
                    if (!((this.allowFrozenRowResize && (frozenRowCount < this.GetViewportTopRow(0))) || (this.allowFrozenColumnResize && (frozenColumnCount < this.GetViewportLeftColumn(0)))))
                    {
                        if (this.allowTrailingRowResize && (this.GetViewportBottomRow(0) < ((sheet.RowCount - sheet.FrozenTrailingRowCount) - 1)))
                        {
                            this.StartScrollTimer();
                        }
                        else if (this.allowTrailingColumnResize && (this.GetViewportRightColumn(0) < ((sheet.ColumnCount - sheet.FrozenTrailingColumnCount) - 1)))
                        {
                            this.StartScrollTimer();
                        }
                        else if ((grid.FindRowForCell(e.X, e.Y) == this.TableResizeStartRow) && (grid.FindColumnForCell(e.X, e.Y) == this.TableResizeStartColumn))
                        {
                            this.StopScrollTimer();
                        }
                        else
                        {
                            this.StartScrollTimer();
                        }
                    }
                    else
                    {
                        this.StartScrollTimer();
                    }
                }
                else if (this.isDragging2 || this.isFormulaActive || this.hasActiveRangeSelection || this.IsCellDragging || this.IsCornerDragging || this.IsPointerBusy)
                {
                    if (!((this.allowFrozenRowResize && (frozenRowCount < this.GetViewportTopRow(0))) || (this.allowFrozenColumnResize && (frozenColumnCount < this.GetViewportLeftColumn(0)))))
                    {
                        if (this.allowTrailingRowResize && (this.GetViewportBottomRow(0) < ((sheet.RowCount - sheet.FrozenTrailingRowCount) - 1)))
                        {
                            this.StartScrollTimer();
                        }
                        else if (this.allowTrailingColumnResize && (this.GetViewportRightColumn(0) < ((sheet.ColumnCount - sheet.FrozenTrailingColumnCount) - 1)))
                        {
                            this.StartScrollTimer();
                        }
                        else if ((grid.FindRowForCell(e.X, e.Y) == this.ActiveRowPane) && (grid.FindColumnForCell(e.X, e.Y) == this.formulaPressColumnPane))
                        {
                            this.StopScrollTimer();
                        }
                        else
                        {
                            this.StartScrollTimer();
                        }
                    }
                    else
                    {
                        this.StartScrollTimer();
                    }
                }
                // scrollOrigin holds the position of the last fully handled move. The selection
                // continuations below use moved to skip repeated moves to the same point.
                bool moved = !e.Location.Equals(this.scrollOrigin);
                // Dispatch to the active operation, where the first set flag wins, so this order
                // decides precedence when several flags are set. isResizing, isClipboardBusy,
                // isEditingCell, isDragging, isFiltering and isButtonActive continue here without
                // any scroll timer handling above.
                if (this.isDragging2)
                {
                    this.ContinueFormulaCellRangeResizing(e.X, e.Y);
                }
                else if (this.isFormulaActive)
                {
                    this.ContinueFormulaCellRangeMoving(e.X, e.Y);
                }
                else if (this.hasActiveRangeSelection)
                {
                    this.BeginPointerSelection(e.X, e.Y);
                }
                else if (this.IsCornerDragging)
                {
                    this.ResizeIndicator(e.X, e.Y);
                }
                else if (this.IsCellDragging)
                {
                    this.MoveIndicator(e.X, e.Y);
                }
                else if (this.isResizing)
                {
                    this.ApplyRowHeightChange(e.Y);
                }
                else if (this.isRowSelecting2)
                {
                    if (moved)
                    {
                        this.UpdateSelectionForScroll(e.X, e.Y);
                    }
                }
                else if (this.isClipboardBusy)
                {
                    this.ContinueColumnResizing(e.X);
                }
                else if (this.isColumnSelecting)
                {
                    if (moved)
                    {
                        this.ContinueColumnSelecting(e.X, e.Y);
                    }
                }
                else if (this.IsLayoutSuspended)
                {
                    if (moved)
                    {
                        this.ContinueCellSelecting(e.X, e.Y);
                    }
                }
                else if (this.isDragDropping)
                {
                    this.ContinueDragDropping(e.X, e.Y);
                }
                else if (this.IsDragFilling)
                {
                    this.ContinueDragFilling(e.X, e.Y);
                }
                else if (this.isTableResizing)
                {
                    this.ContinueTableResizing(e.X, e.Y);
                }
                else if (this.isEditingCell)
                {
                    this.MoveSplitBoxDrag(e.X, e.Y);
                }
                else if (this.isDragging)
                {
                    this.MoveSplitBarDrag(e.X, e.Y);
                }
                else if (this.isFiltering)
                {
                    this.MoveTabStripDrag(e.X, e.Y);
                }
                else if (this.isButtonActive)
                {
                    this.UpdateTabButtonHover(e.X, e.Y);
                }
                else if (grid.ContainsInViewport(e.X, e.Y))
                {
                    this.IsCornerActive = true;
                    this.HandleMouseMove(e);
                    if (this.currentCursorType != CursorType.Corner)
                    {
                        _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                        _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                        _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                        _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                        invalidateCorner = true;
                        _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                        this.currentCursorType = CursorType.Corner;
                    }
                }
                else
                {
                    int row;
                    // FindColumnInViewport gives the row used for HandleRowHeaderMouseMove.
                    // Entering from Corner sets invalidateCorner, and entering from Normal clears
                    // the old cell hover.
                    if ((row = grid.FindColumnInViewport(e.X, e.Y)) != -2)
                    {
                        this.IsCellSelecting = true;
                        if (this.currentCursorType != CursorType.RowHeader)
                        {
                            _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                            _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                            _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                            _shouldShowRowHeaderCursor = this.currentCursorType == CursorType.Normal;
                            invalidateCorner = this.currentCursorType == CursorType.Corner;
                            _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                            this.currentCursorType = CursorType.RowHeader;
                        }
                        this.HandleRowHeaderMouseMove(row, e);
                    }
                    else
                    {
                        // The column header region forwards the found column to
                        // HandleColumnHeaderMouseMove.
                        int column = grid.FindColumnInFrame(e.X, e.Y);
                        if (column != -2)
                        {
                            this.IsColumnHeaderActive = true;
                            if (this.currentCursorType != CursorType.ColumnHeader)
                            {
                                _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                                _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                                _shouldShowRowHeaderCursor = this.currentCursorType == CursorType.Normal;
                                invalidateCorner = this.currentCursorType == CursorType.Corner;
                                _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                                this.currentCursorType = CursorType.ColumnHeader;
                            }
                            this.HandleColumnHeaderMouseMove(column, e);
                        }
                        else if ((column = grid.FindRowInViewport(e.X, e.Y)) != -2)
                        {
                            this.IsRowHeaderSelecting = true;
                            if (this.currentCursorType != CursorType.FilterBar)
                            {
                                _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                                _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                                _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                                _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                                _shouldShowRowHeaderCursor = this.currentCursorType == CursorType.Normal;
                                invalidateCorner = this.currentCursorType == CursorType.Corner;
                                this.currentCursorType = CursorType.FilterBar;
                            }
                            this.HandleFilterBarMouseMove(column, e);
                        }
                        else if (grid.ContainsInFrame(e.X, e.Y))
                        {
                            this.IsColumnHeaderSelecting = true;
                            if (this.currentCursorType != CursorType.FilterBar)
                            {
                                _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                                _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                                _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                                _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                                _shouldShowRowHeaderCursor = this.currentCursorType == CursorType.Normal;
                                invalidateCorner = this.currentCursorType == CursorType.Corner;
                                _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                                this.currentCursorType = CursorType.FilterBarHeader;
                                this.spreadControl.Cursor = (this.arrowCursor != null) ? this.arrowCursor : Cursors.Arrow;
                            }
                            this.InvalidateFilterBarHeader();
                        }
                        else if ((column = grid.FindColumnInScrollArea(e.X, e.Y)) != -2)
                        {
                            this.IsColumnFooterActive = true;
                            if (this.currentCursorType != CursorType.ColumnFooter)
                            {
                                _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                                _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                                _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                                _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                                _shouldShowRowHeaderCursor = this.currentCursorType == CursorType.Normal;
                                invalidateCorner = this.currentCursorType == CursorType.Corner;
                                _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                                this.currentCursorType = CursorType.ColumnFooter;
                            }
                            this.HandleColumnFooterMouseMove(column, e);
                        }
                        else if (grid.ContainsInScrollArea(e.X, e.Y))
                        {
                            this.UpdateMouseCursor(e);
                            this.currentCursorType = CursorType.Corner;
                        }
                        else if ((row = grid.FindRowForCell(e.X, e.Y)) != -2 && (column = grid.FindColumnForCell(e.X, e.Y)) != -2)
                        {
                            this.IsFilterBarSelecting = true;
                            this.HandleMouseMove(row, column, e);
                            if (this.currentCursorType != CursorType.Normal)
                            {
                                _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                                _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                                _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                                _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                                invalidateCorner = this.currentCursorType == CursorType.Corner;
                                _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                                this.currentCursorType = CursorType.Normal;
                            }
                        }
                        else if (grid.ContainsInSelection(e.X, e.Y))
                        {
                            this.ProcessMouseMove(e);
                            if (!this.IsNoteHovered)
                            {
                                TabStripButtonLayout buttonLayout;
                                TabItemBounds tabBounds = this.GetColumnHeaderPane().GetTabAt(e.X, e.Y);
                                TabStripButton button = TabStripButton.None;
                                int index = -1;
                                if ((buttonLayout = this.GetColumnHeaderPane().GetButtonAt(e.X, e.Y)) != null)
                                {
                                    button = buttonLayout.Button;
                                    index = -1;
                                }
                                else if (tabBounds != null)
                                {
                                    button = TabStripButton.None;
                                    index = tabBounds.Index;
                                }
                                // sameTab and sameButton are true only if the pointer was already
                                // on the tab strip. Leaving the buttons hides the tooltip, and
                                // entering a new button calls OnTabStripMouseDown. Any change in
                                // tab or button stores DragRowIndex and HoveredTabButton2 and
                                // forces a tab strip repaint.
                                bool onTabStrip = this.currentCursorType == CursorType.TabStrip;
                                bool sameTab = onTabStrip && (index == this.DragRowIndex);
                                bool sameButton = onTabStrip && (button == this.HoveredTabButton2);
                                if (button == TabStripButton.None)
                                {
                                    this.HideTooltipForMouse(null, 200);
                                }
                                else if (!sameButton)
                                {
                                    this.OnTabStripMouseDown(buttonLayout, e);
                                }
                                if (!sameTab || !sameButton)
                                {
                                    _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                                    _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                                    _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                                    _shouldShowTabStripCursor = true;
                                    _shouldShowRowHeaderCursor = this.currentCursorType == CursorType.Normal;
                                    invalidateCorner = this.currentCursorType == CursorType.Corner;
                                    _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                                    this.DragRowIndex = index;
                                    this.HoveredTabButton2 = button;
                                    this.currentCursorType = CursorType.TabStrip;
                                }
                            }
                        }
                        else if ((row = grid.FindColumnSpanIndex(e.X, e.Y)) != -2 && (column = grid.FindRowSpanIndex(e.X, e.Y)) != -2)
                        {
                            this.spreadControl.Cursor = (this.moveSplitCursor != null) ? this.moveSplitCursor : Cursors.SizeAll;
                            if (this.currentCursorType != CursorType.RowSplitBar)
                            {
                                _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                                _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                                _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                                _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                                _shouldShowRowHeaderCursor = this.currentCursorType == CursorType.Normal;
                                invalidateCorner = this.currentCursorType == CursorType.Corner;
                                _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                                this.currentCursorType = CursorType.RowSplitBar;
                            }
                        }
                        else if ((row = grid.FindColumnSpanIndex(e.X, e.Y)) != -2)
                        {
                            this.spreadControl.Cursor = (this.rowSplitBarCursor != null) ? this.rowSplitBarCursor : Cursors.SizeNS;
                            if (this.currentCursorType != CursorType.RowSplitBar)
                            {
                                _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                                _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                                _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                                _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                                _shouldShowRowHeaderCursor = this.currentCursorType == CursorType.Normal;
                                invalidateCorner = this.currentCursorType == CursorType.Corner;
                                _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                                this.currentCursorType = CursorType.RowSplitBar;
                            }
                        }
                        else if ((column = grid.FindRowSpanIndex(e.X, e.Y)) != -2)
                        {
                            this.spreadControl.Cursor = (this.columnSplitBarCursor != null) ? this.columnSplitBarCursor : Cursors.SizeWE;
                            _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                            _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                            _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                            _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                            _shouldShowRowHeaderCursor = this.currentCursorType == CursorType.Normal;
                            invalidateCorner = this.currentCursorType == CursorType.Corner;
                            _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                            this.currentCursorType = CursorType.ColumnSplitBar;
                        }
                        else if ((row = grid.FindColumnBandIndex(e.X, e.Y)) != -2)
                        {
                            this.spreadControl.Cursor = (this.rowSplitBoxCursor != null) ? this.rowSplitBoxCursor : Cursors.HSplit;
                            if (this.currentCursorType != CursorType.RowSplitBox)
                            {
                                _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                                _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                                _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                                _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                                _shouldShowRowHeaderCursor = this.currentCursorType == CursorType.Normal;
                                invalidateCorner = this.currentCursorType == CursorType.Corner;
                                _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                                this.currentCursorType = CursorType.RowSplitBox;
                            }
                        }
                        else if ((column = grid.FindRowBandIndex(e.X, e.Y)) != -2)
                        {
                            this.spreadControl.Cursor = (this.columnSplitBoxCursor != null) ? this.columnSplitBoxCursor : Cursors.VSplit;
                            if (this.currentCursorType != CursorType.ColumnSplitBox)
                            {
                                _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                                _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                                _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                                _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                                _shouldShowRowHeaderCursor = this.currentCursorType == CursorType.Normal;
                                invalidateCorner = this.currentCursorType == CursorType.Corner;
                                _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                                this.currentCursorType = CursorType.ColumnSplitBox;
                            }
                        }
                        else if (grid.IsInTrailerColumn(e.X, e.Y))
                        {
                            this.spreadControl.Cursor = (this.rangeGroupCursor != null) ? this.rangeGroupCursor : Cursors.Default;
                            this.currentCursorType = CursorType.RangeGroup;
                        }
                        else if (this.IsInRangeGroupArea(e.X, e.Y))
                        {
                            this.spreadControl.Cursor = (this.rangeGroupCursor != null) ? this.rangeGroupCursor : Cursors.Default;
                            this.currentCursorType = CursorType.RangeGroup;
                        }
                        else if (grid.IsInTrailerRow(e.X, e.Y))
                        {
                            this.spreadControl.Cursor = (this.titleBarCursor != null) ? this.titleBarCursor : Cursors.Default;
                            this.currentCursorType = CursorType.TitleBar;
                        }
                        else if (grid.ContainsInHeader(e.X, e.Y))
                        {
                            this.spreadControl.Cursor = (this.tabStripSplitBoxCursor != null) ? this.tabStripSplitBoxCursor : Cursors.VSplit;
                            if (this.currentCursorType != CursorType.TabStripSplitBox)
                            {
                                _shouldshowcursor = this.currentCursorType == CursorType.RowHeader;
                                _shouldShowColumnHeaderCursor = this.currentCursorType == CursorType.ColumnHeader;
                                _shouldShowColumnFooterCursor = this.currentCursorType == CursorType.ColumnFooter;
                                _shouldShowTabStripCursor = this.currentCursorType == CursorType.TabStrip;
                                _shouldShowRowHeaderCursor = this.currentCursorType == CursorType.Normal;
                                invalidateCorner = this.currentCursorType == CursorType.Corner;
                                _shouldShowFilterBarHeaderCursor = this.currentCursorType == CursorType.FilterBar;
                                this.currentCursorType = CursorType.TabStripSplitBox;
                            }
                        }
                        else
                        {
                            this.spreadControl.Cursor = (this.defaultCursor != null) ? this.defaultCursor : this.sharedNativeCursor.Cursor;
                            this.currentCursorType = CursorType.DragDropArea;
                        }
                    }
                }
                // Cleanup: each old hover target flagged above is repainted and reset to -1
                // together with its anchor. & evaluates both sides, but the result matches && for
                // these bools.
                if (!(this.HoverRowHeaderRow == -1) & _shouldshowcursor)
                {
                    this.InvalidateRowHeaderCells(this.HoverRowHeaderRow, -1, 1, -1);
                    this.HoverRowHeaderRow = -1;
                    this.AnchorPane = -1;
                }
                if (!(this.HoverColumnHeaderColumn == -1) & _shouldShowColumnHeaderCursor)
                {
                    this.InvalidateColumnHeaderCells(-1, this.HoverColumnHeaderColumn, -1, 1);
                    this.HoverColumnHeaderColumn = -1;
                    this.AnchorColumn3 = -1;
                }
                if (!(this.HoverFilterBarColumn == -1) & _shouldShowFilterBarHeaderCursor)
                {
                    this.InvalidateFilterBar(this.HoverFilterBarColumn, 1);
                    this.HoverFilterBarColumn = -1;
                }
                if (!(this.HoverColumnFooterColumn == -1) & _shouldShowColumnFooterCursor)
                {
                    this.InvalidateColumnFooterCells(-1, this.HoverColumnFooterColumn, -1, 1);
                    this.HoverColumnFooterColumn = -1;
                    this.AnchorRow3 = -1;
                }
                // The cell hover is cleared when either its row or its column is set and the
                // pointer has just left Normal. One 1x1 cell is invalidated.
                if (!(this.HoverCellRow == -1) & _shouldShowRowHeaderCursor || !(this.HoverCellColumn == -1) & _shouldShowRowHeaderCursor)
                {
                    this.InvalidateCells(this.HoverCellRow, this.HoverCellColumn, 1, 1);
                    this.HoverCellRow = -1;
                    this.HoverCellColumn = -1;
                }
                if (invalidateCorner)
                {
                    this.InvalidateCorner();
                }
                if (_shouldShowTabStripCursor)
                {
                    this.InvalidateTabStrip();
                }
                // When the pointer is not over a cell, hover feedback is torn down. The tooltip is
                // hidden unless on the tab strip, chart data hover is cleared unless cell or
                // corner dragging, the hovered chart is reset, and hover tracking ends. Over a
                // cell, only a visible note window's tooltip is hidden.
                if (!this.IsFilterBarSelecting)
                {
                    if (this.currentCursorType != CursorType.TabStrip)
                    {
                        this.HideTooltipForMouse(e, 200);
                    }
                    if (!this.IsCellDragging && !this.IsCornerDragging)
                    {
                        this.SetHoveredChartData(SpreadView.ChartDataIndicatorHoveringType.None, -1);
                    }
                    if (this.spreadControl.hoveredChartObject != null)
                    {
                        this.ResetChartState(this.spreadControl.hoveredChartObject);
                    }
                    this.spreadControl.cellHoverTracker.EndTracking();
                }
                else if ((this.NoteWindow != null) && this.NoteWindow.Visible)
                {
                    this.HideTooltipForMouse(null, 200);
                }
                // Saved for the moved test on the next call. Paths that returned earlier leave it
                // unchanged.
                this.scrollOrigin = new Point(e.X, e.Y);
                return;
            }
            else
            {
                // While a modeless form is showing without modeless selecting, the move only
                // discards pending touch selections, so none is applied later.
                rootWorkbook.pendingTouchSelection = null;
                this.pendingTouchSelection = null;
            }
        }
    }
}
