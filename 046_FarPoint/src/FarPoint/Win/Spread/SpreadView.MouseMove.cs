/*
 * Handles a mouse move over a spreadsheet view in one long pass. First an annotation handler may
 * take the move, then the per-move hover flags are reset, pending clicks are dropped and the move
 * may be forwarded to another view, with parentView remembering the last target so its hover state
 * can be reset when the pointer leaves it. While a column or row move drag is running, the drop
 * target and auto-scroll are updated and the call ends. Otherwise a press that has travelled past
 * the system drag size may start such a drag, auto-scroll is driven for the current selection or
 * drag mode, and the move goes to the routine for whichever gesture is active. With no gesture
 * active, the layout region under the pointer decides the cursor and defaultCursorType, and the
 * region that lost the hover is repainted before tooltips are tidied and the location is stored
 * for the next call.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Security;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;
using Microsoft.Win32;

namespace FarPoint.Win.Spread
{  
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Coordinates in e are client coordinates of spreadControl. Each early return below ends
        /// the call before the hover repaint at the end and before mouseDownLocation is stored, so
        /// that stored point only changes on moves that run to the end.
        /// </summary>
        private void HandleMouseMove(MouseEventArgs e)
		{
			// Cleared on every move that gets past the annotation check; only the body-point hit
			// test below sets it true again.
			this.isCornerHovered = false;
			SheetView sheetView = this.GetSheetView();
			// Returns before any flag is reset, so with no sheet every hover flag keeps its value
			// from the last move.
			if (sheetView == null)
			{
				return;
			}
			SpreadView activeWorkbook = this.GetActiveWorkbook();
			// Maps the pointer to viewport indexes for the annotation handler. An index below zero
			// or equal to the pane count lies outside the scrolling panes, and that area only has
			// cells when leading or trailing rows or columns are frozen.
			if (this.spreadControl.AnnotationHandler.IsTracking)
			{
				int viewportColumn = this.FindColumnViewportAt(e.X);
				int viewportRow = this.FindRowViewportAt(e.Y);
				// With no frozen leading columns, a column index of -1 is swapped for the
				// handler's ActiveColumn. The same applies to an index one past the last pane when
				// there are no frozen trailing columns, so the shape keeps its current viewport.
				if ((viewportColumn < 0 && sheetView.FrozenColumnCount == 0) || (viewportColumn == this.GetActiveSheetColumnPaneCount() && sheetView.FrozenTrailingColumnCount == 0))
				{
					viewportColumn = this.spreadControl.AnnotationHandler.ActiveColumn;
				}
				if ((viewportRow < 0 && sheetView.FrozenRowCount == 0) || (viewportRow == this.GetActiveSheetRowPaneCount() && sheetView.FrozenTrailingRowCount == 0))
				{
					viewportRow = this.spreadControl.AnnotationHandler.ActiveRow;
				}
				// A true result means the handler used the move. None of the state below is reset
				// then, and the pending clicks are kept as well.
				if (this.spreadControl.AnnotationHandler.HandleShapeMouseMove(this, viewportRow, viewportColumn, sheetView.Worksheet, e))
				{
					return;
				}
			}
			global::SpreadWorkbookImpl spreadWorkbook = this.spreadControl.Workbook;
			((GrapeCity.Spreadsheet.Workbook)spreadWorkbook).HoverComment = null;
			// While a modeless form is up and may not take focus, the move only drops the pending
			// clicks on both views and is otherwise ignored.
			if (this.IsModelessFormShowing && !this.isFormFocusAllowed)
			{
				activeWorkbook.pendingClick = null;
				this.pendingClick = null;
				return;
			}
			// These locals record which region held the hover before this move. Each is set from
			// the old defaultCursorType just before that type is replaced, and they are used at
			// the end to repaint and clear the old highlight once.
			bool invalidateRowHeader = false;
			bool invalidateColumnHeader = false;
			bool invalidateFilterBar = false;
			bool invalidateColumnFooter = false;
			bool invalidateFilterBarHeader = false;
			bool invalidateTabStrip = false;
			bool invalidateCell = false;
			// Each of these fields is set true again in just one hit-test branch below, so after
			// the call at most one of them is true.
			this.isInitialized = false;	//fpColumnHeader
			this.isFilterBarActive = false;	//fpFilterBar
			this.isDragPending = false;	//fpFilterBarHeader
			this.invalidateVertical = false;	//fpColumnFooter
			this.IsRowResizing = false;	//fpRowHeader			
			this.isFilterHovered = false;
			bool invalidateCorner = false;
			this.hyperlinkMode = false;
			// In touch mode, after a handled press, a move applies the active workbook's pending
			// block selection. This runs before the pending click is cleared just below, so the
			// selection still takes effect.
			if (this.IsTouchStatus)
			{
				if (this.isMouseDownHandled)
				{
					if (activeWorkbook.ShouldFireTouchStripOpening)
					{
						activeWorkbook.ShouldFireTouchStripOpening=false;
					}
					if (activeWorkbook.pendingClick != null)
					{
						activeWorkbook.ApplyBlockSelection(activeWorkbook.pendingClick.Sheet, activeWorkbook.pendingClick.Row, activeWorkbook.pendingClick.Column, activeWorkbook.pendingClick.Count, activeWorkbook.pendingClick.IsActive);
					}
				}
			}
			// The tip for the editor overlay's suggestion button is closed as soon as the pointer
			// leaves that button. The overlay's bounds are repainted, and ShowToolTip is called
			// with zero, -1 and null arguments to clear the tip.
			if (this.mouseToolTipShown)
			{
				if (this.ActiveEditorOverlay != null && this.ActiveEditorOverlay.HasFields)
				{
					if (!this.IsPointInSuggestionButton(e.Location, this.FindRowViewportAt(e.Y), this.FindColumnViewportAt(e.X)))
					{
						this.mouseToolTipShown = false;
						this.Invalidate(this.ActiveEditorOverlay.Bounds2);
						this.ShowToolTip(0, 0, -1, -1, null, null, Point.Empty, 200, null);
					}
				}
			}
			// Any move that gets this far cancels a pending click on both views, so a pending
			// click only lasts while the mouse stays still.
			activeWorkbook.pendingClick = null;
			this.pendingClick = null;
			this.isDragging2 = false;
			// A left-button drag after a handled press, while a windowless object or child control
			// is active, counts as a drag of that object and ends any multi-range selection.
			if (this.isMouseDownHandled && e.Button == MouseButtons.Left)
			{
				if (this.spreadControl.ActiveWindowlessObject != null || this.spreadControl.ActiveChildControl != null)
				{
					this.isDragging2 = true;
					this.hasMultiSelectRange = false;
				}
			}
			if (e.Button == MouseButtons.None)
			{
				this.hasMultiSelectRange = false;
			}
			SpreadView rootWorkbook = this.GetRootWorkbook();
			// During mouse tracking only the tab drag cursor is updated; no hit testing or gesture
			// handling takes place.
			if (this.IsMouseTracking)
			{
				this.UpdateTabDragCursor(e);
				return;
			}
			// Once the captured pointer leaves the client area, the text tip is hidden unless
			// isCellEditLocked is set; that flag also sends moves to ContinueDragFilling below.
			if (this.spreadControl.Capture && !this.spreadControl.ClientRectangle.Contains(e.X, e.Y))
			{
				if (!this.isCellEditLocked)
				{
					this.HideTextTip();
				}
			}
			else if (rootWorkbook.CurrentTextTip != null && rootWorkbook.CurrentTextTip != this.toolTip)
			{
				// Another view's text tip is closed only when the hit test finds this view itself
				// and not a nested view.
				SpreadView hitView = this.FindSpreadViewAt(e.X, e.Y);
				if (hitView == this)
				{
					rootWorkbook.CurrentTextTip.Hide();
					rootWorkbook.CurrentTextTip = null;
				}
			}
			global::FillRange fillRange = null;
			global::FillRange activeDragFill = this.GetActiveDragFill();
			fillRange = activeDragFill;
			// This only runs for a drag fill that belongs to this sheet. The tip shows while the
			// fill is active with a button down, or with no button while UpdateDragFillHover
			// reports a hover.
			if (activeDragFill != null && sheetView == fillRange.Sheet)
			{
				if ((fillRange.IsActive && e.Button != MouseButtons.None) || (e.Button == MouseButtons.None && this.UpdateDragFillHover(fillRange, e.X, e.Y)))
				{
					// dragFillTipShown makes sure the tip is shown once per hover. The tip is
					// placed half the fill bounds' width to the right of the pointer and one
					// bounds' height below it; for bounds of 8 by 8 at pointer (100, 50) that
					// gives (104, 58), which is then turned into screen coordinates.
					if (!this.toolTip.Visible && !this.dragFillTipShown)
					{
						Rectangle rectangle = this.GetDragFillBounds(fillRange, false);
						Point point = new Point(e.X + rectangle.Width / 2, e.Y + rectangle.Height);
						point = this.spreadControl.PointToScreen(point);
						this.toolTip.Text = this.ConditionKind;
						this.ShowTextTip(point, true, this.toolTip.Text, true, F9KeyCode, true, true);
						this.dragFillTipShown = true;
					}
					// While the fill tip condition holds, nothing below runs, not even the hover
					// hit tests.
					return;
				}
				this.dragFillTipShown = false;
			}
			SpreadView activeSpreadView = rootWorkbook.activeSpreadView;
			// A nested view that is busy with a gesture gets every move, even when the pointer is
			// outside it, so a drag that began there keeps going. When the target changes, the old
			// target has its hover state reset before parentView is replaced.
			if (activeSpreadView != null && activeSpreadView != this && activeSpreadView.IsWorking)
			{
				activeSpreadView.ProcessMouseMove(e);
				if (this.parentView != null && this.parentView != activeSpreadView)
				{
					this.parentView.ResetHoverState(EventArgs.Empty);
				}
				this.parentView = activeSpreadView;
				return;
			}
			// When this view is not busy, the move goes to any other view under the pointer, with
			// the same parentView bookkeeping.
			if (!this.IsWorking)
			{
				SpreadView viewUnderMouse = this.FindSpreadViewAt(e.X, e.Y);
				if (viewUnderMouse != null && viewUnderMouse != this)
				{
					viewUnderMouse.ProcessMouseMove(e);
					if (this.parentView != null && this.parentView != viewUnderMouse)
					{
						this.parentView.ResetHoverState(EventArgs.Empty);
					}
					this.parentView = viewUnderMouse;
					return;
				}
			}
			// The move is handled here. If the last target was another view its hover state is
			// reset, and this view becomes the target.
			if (this.parentView != null && this.parentView != this)
			{
				this.parentView.ResetHoverState(EventArgs.Empty);
			}
			this.parentView = this;
			// All hit tests below use this one layout, so every region test in a move sees the
			// same geometry.
			GridLayout2 layout = this.GetViewportLayout(true);
			// columnGroupBar is set when a column move drag starts further down, and from then on
			// each move is handled in this branch alone. The scroll timer runs while the scrolling
			// area is scrolled past the frozen leading columns, or has not reached the last column
			// before the frozen trailing ones. For example, with 20 columns and 2 frozen trailing
			// columns the last such index is 17, so a right column of 15 starts the timer.
			// Otherwise the timer stops only while the pointer is still in columnGroupAnchor's
			// column.
			if (this.columnGroupBar)
			{
				if (this.leadingColumnsFrozen && sheetView.FrozenColumnCount < this.GetViewportLeftColumn(0))
				{
					this.StartScrollTimer();
				}
				else if (this.trailingColumnsFrozen && this.GetViewportRightColumn(0) < sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1)
				{
					this.StartScrollTimer();
				}
				else if (layout.FindColumnOfCell(e.X, e.Y) == this.columnGroupAnchor)
				{
					this.StopScrollTimer();
				}
				else
				{
					this.StartScrollTimer();
				}
				this.anchorX = e.X;
				this.anchorY = e.Y;
				// The marker at the old drop target is repainted before the target changes, and
				// the new one is repainted afterwards, so both old and new markers are redrawn.
				// The range covers one column with row and row count -1.
				if (!this.drawMoveMarkers && this.dropTargetColumn >= -1 && !this.GroupBarVisible)
				{
					bool rightToLeft = this.IsRightToLeftLayout();
					// The marker sits next to the target column on the side facing the dragged
					// column. For a left-to-right layout with clicked column 3 and target 6, the
					// test is true and column 5 is repainted; in a right-to-left layout the offset
					// is +1.
					if (rightToLeft ^ this.dropTargetColumn > this.clickedViewColumn)
					{
						this.InvalidateCellRange(-1, this.dropTargetColumn + (rightToLeft ? 1 : -1), -1, 1, true, false, 0, 0);
					}
					else
					{
						this.InvalidateCellRange(-1, this.dropTargetColumn, -1, 1, true, false, 0, 0);
					}
				}
				// Over the group bar, groupSortColumn is set to the view column of the grouped
				// column under the pointer. groupX begins at the bar's start offset, measured from
				// the right edge in a right-to-left layout.
				if (this.GroupBarVisible && e.Y < layout.PendingRow + this.GroupBarHeight)
				{
					IGroupSupport groupSupport = sheetView.Models.Data as IGroupSupport;
					if (groupSupport != null)
					{
						Group group = groupSupport.GetGroup(0);
						GridLayout2 groupLayout = this.GetViewportLayout(true);
						int groupX = groupLayout.PendingColumn + this.GroupBarStartColumnOffsetX;
						if (!this.IsLeftToRight())
						{
							groupX = groupLayout.PendingColumn + this.Owner.ClientSize.Width - this.GroupBarStartColumnOffsetX;
						}
						this.groupSortColumn = -1;
						// A pointer before the first group's start (left to right), or past its
						// end (right to left), selects the first group's column.
						if (group != null)
						{
							if (e.X < groupX && this.IsLeftToRight())
							{
								this.groupSortColumn = sheetView.GetViewColumnFromModelColumn(group.Column);
							}
							if (e.X > groupX + group.Width && !this.IsLeftToRight())
							{
								this.groupSortColumn = sheetView.GetViewColumnFromModelColumn(group.Column);
							}
						}
						if (this.groupSortColumn == -1)
						{
							// Walks the group chain through Rows[0]. Each group takes its width
							// plus two connector line widths. Left to right, with groupX 10,
							// widths 50 and 40 and a line width of 3, the hit spans are [10, 66)
							// and [66, 112), and a pointer at 120 runs off the chain and gives -2.
							// With no first group the loop does not run and the value stays -1.
							while (group != null)
							{
								int viewColumnFromModelColumn = sheetView.GetViewColumnFromModelColumn(group.Column);
								int width = group.Width;
								if (!this.IsLeftToRight())
								{
									groupX -= width;
								}
								if (groupX <= e.X && e.X < groupX + width + 2 * this.GroupbarColumnConnectLineWidth)
								{
									this.groupSortColumn = viewColumnFromModelColumn;
									break;
								}
								if (this.IsLeftToRight())
								{
									groupX += width + 2 * this.GroupbarColumnConnectLineWidth;
								}
								else
								{
									groupX -= 2 * this.GroupbarColumnConnectLineWidth;
								}
								group = (group.Rows[0] as Group);
								if (group == null)
								{
									this.groupSortColumn = -2;
								}
							}
						}
					}
					// A target of -2 fails the >= -1 checks below, so the whole view is repainted
					// and no marker is drawn while the pointer is over the group bar.
					this.dropTargetColumn = -2;
				}
				else
				{
					// Between columns, the drop target is the column segment under the pointer,
					// chosen by drag direction. Left to right, dragging rightward from column 2
					// onto column 5 targets 6 (insert after), and dragging leftward targets the
					// segment itself; a right-to-left layout mirrors this with -1. With no segment
					// the old target stays.
					int columnViewport = this.FindColumnViewportAt(e.X);
					global::ColumnSegment columnSegment = this.FindColumnPaneSegment(columnViewport, e.X);
					if (columnSegment != null)
					{
						if (this.IsLeftToRight())
						{
							if (this.clickedViewColumn >= columnSegment.Index)
							{
								this.dropTargetColumn = columnSegment.Index;
							}
							else
							{
								this.dropTargetColumn = columnSegment.Index + 1;
							}
						}
						else if (this.clickedViewColumn <= columnSegment.Index)
						{
							this.dropTargetColumn = columnSegment.Index;
						}
						else
						{
							this.dropTargetColumn = columnSegment.Index - 1;
						}
					}
					this.groupSortColumn = -1;
				}
				this.spreadControl.Cursor = Cursors.Default;
				// Repaints only the new marker column, or the whole view when markers are drawn
				// differently, a group bar is visible, or the target is -2.
				if (!this.drawMoveMarkers && this.dropTargetColumn >= -1 && !this.GroupBarVisible)
				{
					bool rightToLeftLayout = this.IsRightToLeftLayout();
					if (rightToLeftLayout ^ this.dropTargetColumn > this.clickedViewColumn)
					{
						this.InvalidateCellRange(-1, this.dropTargetColumn + (rightToLeftLayout ? 1 : -1), -1, 1, true, false, 0, 0);
					}
					else
					{
						this.InvalidateCellRange(-1, this.dropTargetColumn, -1, 1, true, false, 0, 0);
					}
				}
				else
				{
					this.Invalidate();
				}
				return;
			}
			// columnIndicatorActive is set when a row move drag starts further down, and this
			// branch is its row counterpart. The timer uses the frozen leading and trailing rows,
			// and anchorViewIndex decides when it stops.
			if (this.columnIndicatorActive)
			{
				if (this.leadingRowsFrozen && sheetView.FrozenRowCount < this.GetViewportTopRow(0))
				{
					this.StartScrollTimer();
				}
				else if (this.trailingRowsFrozen && this.GetViewportBottomRow(0) < sheetView.RowCount - sheetView.FrozenTrailingRowCount - 1)
				{
					this.StartScrollTimer();
				}
				else if (layout.FindRowOfCell(e.X, e.Y) == this.anchorViewIndex)
				{
					this.StopScrollTimer();
				}
				else
				{
					this.StartScrollTimer();
				}
				this.anchorY = e.Y;
				// The old row marker is repainted first. The row just above the target is used
				// when the target lies below anchorRow.
				if (!this.drawMoveMarkers && this.columnSelectionIndex >= 0 && !this.GroupBarVisible)
				{
					if (this.columnSelectionIndex > this.anchorRow)
					{
						this.InvalidateCellRange(this.columnSelectionIndex - 1, -1, 1, -1, true, false, 0, 0);
					}
					else
					{
						this.InvalidateCellRange(this.columnSelectionIndex, -1, 1, -1, true, false, 0, 0);
					}
				}
				// A target above the anchor uses the segment's origin; one below it uses origin +
				// 1, so the rows drop after the row under the pointer.
				int rowViewport = this.FindRowViewportAt(e.Y);
				BandRange rowSegment = this.FindRowPaneSegment(rowViewport, e.Y);
				if (rowSegment != null)
				{
					if (this.anchorRow >= rowSegment.Origin)
					{
						this.columnSelectionIndex = rowSegment.Origin;
					}
					else
					{
						this.columnSelectionIndex = rowSegment.Origin + 1;
					}
				}
				bool groupBoundaryFound = false;
				int groupTargetRow = -1;
				// With a group footer model, a target in a different group from the anchor row,
				// just after a footer, or on a group row is moved to a group edge. Moving down
				// uses the next group footer after the anchor, or the next group boundary when the
				// finder returns -1; moving up uses the row after the previous group row. A footer
				// row counts as part of the group of the row above it.
				IGroupFooterSupport groupFooterSupport = sheetView.DataModel as IGroupFooterSupport;
				if (groupFooterSupport != null)
				{
					Group anchorGroup = groupFooterSupport.GetGroup(this.anchorRow);
					Group targetGroup = groupFooterSupport.IsGroupFooter(this.columnSelectionIndex) ? groupFooterSupport.GetGroup(this.columnSelectionIndex - 1) : groupFooterSupport.GetGroup(this.columnSelectionIndex);
					if (targetGroup != anchorGroup || (groupFooterSupport.IsGroupFooter(this.columnSelectionIndex - 1) || groupFooterSupport.IsGroup(this.columnSelectionIndex)))
					{
						if (this.anchorRow < this.columnSelectionIndex)
						{
							groupTargetRow = this.FindNextGroupFooter(this.anchorRow, groupFooterSupport);
							if (groupTargetRow == -1)
							{
								groupTargetRow = this.FindNextGroupBoundary(this.anchorRow, groupFooterSupport);
							}
						}
						else
						{
							groupTargetRow = this.FindPreviousGroupRow(this.anchorRow, groupFooterSupport) + 1;
						}
						groupBoundaryFound = true;
					}
				}
				// When adding rows is allowed, the rows may not move past the unbound new row, and
				// the pointer is on it, the target is clamped. It becomes that row when the anchor
				// is at or below it or when it is the last visible row, and the row after it
				// otherwise; scrolling stops. This check takes precedence over the group
				// adjustment.
				if (sheetView.DataAllowAddNewInternal && !this.allowRowMoveDataAllowAddNew && rowSegment != null && rowSegment.Origin == sheetView.UnBoundNewRowIndex)
				{
					if (this.anchorRow >= sheetView.UnBoundNewRowIndex)
					{
						this.columnSelectionIndex = sheetView.UnBoundNewRowIndex;
					}
					else if (sheetView.UnBoundNewRowIndex == sheetView.rowVisibleCount - 1)
					{
						this.columnSelectionIndex = sheetView.UnBoundNewRowIndex;
					}
					else
					{
						this.columnSelectionIndex = sheetView.UnBoundNewRowIndex + 1;
					}
					this.StopScrollTimer();
				}
				else if (groupBoundaryFound)
				{
					this.columnSelectionIndex = groupTargetRow;
				}
				this.spreadControl.Cursor = Cursors.Default;
				// Repaints the new row marker with the same offset rule used above for the old
				// one.
				if (!this.drawMoveMarkers && this.columnSelectionIndex >= 0 && !this.GroupBarVisible)
				{
					if (this.columnSelectionIndex > this.anchorRow)
					{
						this.InvalidateCellRange(this.columnSelectionIndex - 1, -1, 1, -1, true, false, 0, 0);
					}
					else
					{
						this.InvalidateCellRange(this.columnSelectionIndex, -1, 1, -1, true, false, 0, 0);
					}
				}
				else
				{
					this.Invalidate();
				}
				return;
			}
			// dragStartChecked stops a second drag test and the auto-scroll block in the move
			// where a drag test fired, whether or not the drag was allowed.
			bool dragStartChecked = false;
			// A pending column press starts a column move once the pointer has travelled the
			// system drag width along either axis. With a DragSize of 4, anchor (100, 20) and
			// pointer (103, 24), max(3, 4) = 4 and the move starts.
			if (this.clickedViewColumn != -1)
			{
				int dragDistance = Math.Max(Math.Abs(e.X - this.anchorX), Math.Abs(e.Y - this.anchorY));
				if (dragDistance >= SystemInformation.DragSize.Width)
				{
					dragStartChecked = true;
					this.dragMoveStarted = true;
					CellRange columnRange = this.GetColumnSelectionRange(this.clickedViewColumn);
					if (columnRange != null)
					{
						// The move goes ahead when InputMapHelper is set or no span crosses the
						// columns, and RaiseColumnDragMove returns false; dragMoveStarted is
						// passed by reference into that call.
						this.hasCrossingSpans = sheetView.HasSpansCrossingRange(-1, columnRange.Column, -1, columnRange.ColumnCount);
					}
					if (columnRange != null && (this.InputMapHelper || !this.hasCrossingSpans) && !this.spreadControl.RaiseColumnDragMove(this, columnRange.Column, columnRange.ColumnCount, ref this.dragMoveStarted, false))
					{
						this.columnSelecting = false;
						this.columnGroupBar = true;
						// If editing cannot be stopped the call returns with columnGroupBar
						// already set, so the next move is handled as a column move anyway.
						if (!this.StopCellEditing() || !this.StopFilterBarEditing())
						{
							return;
						}
						// The mouse is captured and the pressed column becomes the start and width
						// of the whole selected column range, which later moves treat as one
						// block.
						this.Owner.Capture = true;
						this.clickedViewColumn = columnRange.Column;
						this.columnPaneWidth = columnRange.ColumnCount;
						this.ClearSelectionAnchor(-1);
						this.Invalidate();
					}
					else
					{
						// A refused move clears the pending column, so later moves do not test for
						// a drag again until the next press.
						this.clickedViewColumn = -1;
						this.columnPaneWidth = 1;
					}
				}
			}
			// The row test checks only vertical travel against the system drag height. It runs
			// only when no column drag test fired in this move.
			if (!dragStartChecked && this.anchorRow != -1)
			{
				int dragDistanceY = Math.Abs(e.Y - this.anchorY);
				if (dragDistanceY >= SystemInformation.DragSize.Height)
				{
					dragStartChecked = true;
					this.dragMoveStarted = true;
					CellRange rowRange = this.GetRowSelectionRange(this.anchorRow);
					bool canMoveRows = true;
					bool containsGroupRows = false;
					IGroupFooterSupport rowGroupFooterSupport = sheetView.DataModel as IGroupFooterSupport;
					// For a full-row selection (Column -1), any group or group footer row inside
					// the selection blocks the move.
					if (rowGroupFooterSupport != null && rowRange != null && rowRange.Column == -1)
					{
						Group firstGroup = rowGroupFooterSupport.GetGroup(rowRange.Row);
						int row = rowRange.Row;
						while (row < rowRange.Row + rowRange.RowCount && !containsGroupRows)
						{
							if (rowGroupFooterSupport.IsGroupFooter(row) || rowGroupFooterSupport.IsGroup(row))
							{
								containsGroupRows = true;
							}
							row++;
						}
					}
					// A selected auto-add new row, or a selected unbound new row when such rows
					// may not move, also blocks the move.
					if (sheetView.AutoAddNewRowIndex != -1 && sheetView.SelectionModel.IsSelected(sheetView.AutoAddNewRowIndex, -1))
					{
						canMoveRows = false;
					}
					if (sheetView != null && !this.allowRowMoveDataAllowAddNew && sheetView.DataAllowAddNewInternal && !containsGroupRows && sheetView.SelectionModel.IsSelected(sheetView.UnBoundNewRowIndex, -1))
					{
						canMoveRows = false;
					}
					// When the rows may move, no span crosses them, and RaiseRowDragMove returns
					// false, range selection ends and the row move mode begins; otherwise the
					// pending row is cleared below.
					if (canMoveRows && !containsGroupRows && rowRange != null && !sheetView.HasSpansCrossingRange(rowRange.Row, -1, rowRange.RowCount, -1) && !this.spreadControl.RaiseRowDragMove(this, rowRange.Row, rowRange.RowCount, ref this.dragMoveStarted, false))
					{
						this.isMouseRangeSelecting = false;
						this.columnIndicatorActive = true;
						if (!this.StopCellEditing() || !this.StopFilterBarEditing())
						{
							return;
						}
						this.Owner.Capture = true;
						this.anchorRow = rowRange.Row;
						this.columnViewportCount = rowRange.RowCount;
						this.UpdateLeftTabState(sheetView, -1, this.anchorIndex);
						this.Invalidate();
					}
					else
					{
						this.anchorRow = -1;
						this.columnViewportCount = -1;
					}
				}
			}
			// When no drag started, each selection or drag mode runs the auto-scroll test. The
			// timer runs while the scrolling area is scrolled past frozen leading rows or columns,
			// or has not reached the last row or column before frozen trailing ones. Otherwise it
			// stops only while the pointer is on that mode's anchor; only the first mode that is
			// set is tested.
			if (!dragStartChecked)
			{
				if (this.isMouseRangeSelecting)
				{
					if (this.leadingRowsFrozen && sheetView.FrozenRowCount < this.GetViewportTopRow(0))
					{
						this.StartScrollTimer();
					}
					else if (this.trailingRowsFrozen && this.GetViewportBottomRow(0) < sheetView.RowCount - sheetView.FrozenTrailingRowCount - 1)
					{
						this.StartScrollTimer();
					}
					else if (layout.FindColumnInBody(e.X, e.Y) == this.rowSelectionStart)
					{
						this.StopScrollTimer();
					}
					else
					{
						this.StartScrollTimer();
					}
				}
				else if (this.columnSelecting)
				{
					if (this.leadingColumnsFrozen && sheetView.FrozenColumnCount < this.GetViewportLeftColumn(0))
					{
						this.StartScrollTimer();
					}
					else if (this.trailingColumnsFrozen && this.GetViewportRightColumn(0) < sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1)
					{
						this.StartScrollTimer();
					}
					else if (layout.FindColumnInHeader(e.X, e.Y) == this.columnSelectionStart)
					{
						this.StopScrollTimer();
					}
					else
					{
						this.StartScrollTimer();
					}
				}
				else if (this.cellSelecting)
				{
					if ((this.leadingRowsFrozen && sheetView.FrozenRowCount < this.GetViewportTopRow(0)) || (this.leadingColumnsFrozen && sheetView.FrozenColumnCount < this.GetViewportLeftColumn(0)))
					{
						this.StartScrollTimer();
					}
					else if ((this.trailingRowsFrozen && this.GetViewportBottomRow(0) < sheetView.RowCount - sheetView.FrozenTrailingRowCount - 1) || (this.trailingColumnsFrozen && this.GetViewportRightColumn(0) < sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1))
					{
						this.StartScrollTimer();
					}
					else if (layout.FindRowOfCell(e.X, e.Y) == this.lastColumnSelectionFlags && layout.FindColumnOfCell(e.X, e.Y) == this.lastMouseRow)
					{
						this.StopScrollTimer();
					}
					else
					{
						this.StartScrollTimer();
					}
				}
				else if (this.isDragDropActive)
				{
					if ((this.leadingRowsFrozen && sheetView.FrozenRowCount < this.GetViewportTopRow(0)) || (this.leadingColumnsFrozen && sheetView.FrozenColumnCount < this.GetViewportLeftColumn(0)))
					{
						this.StartScrollTimer();
					}
					else if ((this.trailingRowsFrozen && this.GetViewportBottomRow(0) < sheetView.RowCount - sheetView.FrozenTrailingRowCount - 1) || (this.trailingColumnsFrozen && this.GetViewportRightColumn(0) < sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1))
					{
						this.StartScrollTimer();
					}
					else if (layout.FindRowOfCell(e.X, e.Y) == this.dragRowPane && layout.FindColumnOfCell(e.X, e.Y) == this.dragColumnPane)
					{
						this.StopScrollTimer();
					}
					else
					{
						this.StartScrollTimer();
					}
				}
				else if (this.isCellEditLocked)
				{
					if ((this.leadingRowsFrozen && sheetView.FrozenRowCount < this.GetViewportTopRow(0)) || (this.leadingColumnsFrozen && sheetView.FrozenColumnCount < this.GetViewportLeftColumn(0)))
					{
						this.StartScrollTimer();
					}
					else if ((this.trailingRowsFrozen && this.GetViewportBottomRow(0) < sheetView.RowCount - sheetView.FrozenTrailingRowCount - 1) || (this.trailingColumnsFrozen && this.GetViewportRightColumn(0) < sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1))
					{
						this.StartScrollTimer();
					}
					else if (layout.FindRowOfCell(e.X, e.Y) == this.dragFillAnchorRow && layout.FindColumnOfCell(e.X, e.Y) == this.dragFillAnchorColumn)
					{
						this.StopScrollTimer();
					}
					else
					{
						this.StartScrollTimer();
					}
				}
				else if (this.isClipboardBusy)
				{
					if ((this.leadingRowsFrozen && sheetView.FrozenRowCount < this.GetViewportTopRow(0)) || (this.leadingColumnsFrozen && sheetView.FrozenColumnCount < this.GetViewportLeftColumn(0)))
					{
						this.StartScrollTimer();
					}
					else if ((this.trailingRowsFrozen && this.GetViewportBottomRow(0) < sheetView.RowCount - sheetView.FrozenTrailingRowCount - 1) || (this.trailingColumnsFrozen && this.GetViewportRightColumn(0) < sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1))
					{
						this.StartScrollTimer();
					}
					else if (layout.FindRowOfCell(e.X, e.Y) == this.tableResizeStartRow && layout.FindColumnOfCell(e.X, e.Y) == this.tableResizeStartColumn)
					{
						this.StopScrollTimer();
					}
					else
					{
						this.StartScrollTimer();
					}
				}
				else if (this.isInitialized2 || this.IsMovingRange || this.IsFormulaInputActive || this.IsChartDragging || this.IsChartUpdating || this.isChartLocked)
				{
					if ((this.leadingRowsFrozen && sheetView.FrozenRowCount < this.GetViewportTopRow(0)) || (this.leadingColumnsFrozen && sheetView.FrozenColumnCount < this.GetViewportLeftColumn(0)))
					{
						this.StartScrollTimer();
					}
					else if ((this.trailingRowsFrozen && this.GetViewportBottomRow(0) < sheetView.RowCount - sheetView.FrozenTrailingRowCount - 1) || (this.trailingColumnsFrozen && this.GetViewportRightColumn(0) < sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1))
					{
						this.StartScrollTimer();
					}
					else if (layout.FindRowOfCell(e.X, e.Y) == this.MoveStartRow && layout.FindColumnOfCell(e.X, e.Y) == this.MoveStartColumn)
					{
						this.StopScrollTimer();
					}
					else
					{
						this.StartScrollTimer();
					}
				}
			}
			// mouseMoved is false when the pointer is at the point stored at the end of the last
			// full call. The selection updates below skip such repeated moves, while the other
			// gestures still run.
			bool mouseMoved = !e.Location.Equals(this.mouseDownLocation);
			// Only the first active gesture in this chain gets the move. For example, with
			// isInitialized2 and isMouseRangeSelecting both set, only
			// ContinueFormulaCellRangeResizing runs.
			if (this.isInitialized2)
			{
				this.ContinueFormulaCellRangeResizing(e.X, e.Y);
			}
			else if (this.IsMovingRange)
			{
				this.ContinueFormulaCellRangeMoving(e.X, e.Y);
			}
			else if (this.IsFormulaInputActive)
			{
				this.SelectFormulaCell(e.X, e.Y);
			}
			else if (this.IsChartUpdating)
			{
				this.UpdateChartIndicatorDrag(e.X, e.Y);
			}
			else if (this.IsChartDragging)
			{
				this.MoveChartIndicator(e.X, e.Y);
			}
			else if (this.IsResizing)
			{
				this.ApplyRowResizeChange(e.Y);
			}
			else if (this.isMouseRangeSelecting)
			{
				if (mouseMoved)
				{
					this.UpdateDragSelection(e.X, e.Y);
				}
			}
			else if (this.SkipFooterInvalidation)
			{
				this.ContinueColumnResizing(e.X);
			}
			else if (this.columnSelecting)
			{
				if (mouseMoved)
				{
					this.ContinueColumnSelecting(e.X, e.Y);
				}
			}
			else if (this.cellSelecting)
			{
				if (mouseMoved)
				{
					this.ContinueCellSelecting(e.X, e.Y);
				}
			}
			else if (this.isDragDropActive)
			{
				this.ContinueDragDropping(e.X, e.Y);
			}
			else if (this.isCellEditLocked)
			{
				this.ContinueDragFilling(e.X, e.Y);
			}
			else if (this.isClipboardBusy)
			{
				this.ContinueTableResizing(e.X, e.Y);
			}
			else if (this.isDraggingViewport)
			{
				this.MoveResizeGuides(e.X, e.Y);
			}
			else if (this.isDragging)
			{
				this.MoveSplitGuides(e.X, e.Y);
			}
			else if (this.isResizingRow)
			{
				this.MoveTabSplitGuide(e.X, e.Y);
			}
			else if (this.buttonPressed)
			{
				this.UpdateTabButtonHover(e.X, e.Y);
			}
			else if (layout.ContainsBodyPoint(e.X, e.Y))
			{
				this.isCornerHovered = true;
				this.HandleCornerMouseMove(e);
				if (this.defaultCursorType != CursorType.Corner)
				{
					invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
					invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
					invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
					invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
					// This is the only branch that also repaints the region the pointer has just
					// entered.
					invalidateCorner = true;
					invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
					invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
					this.defaultCursorType = CursorType.Corner;
				}
			}
			else
			{
				// A result of -2 means a miss. Any other value is treated as a row header index
				// and passed to HandleRowHeaderMouseMove.
				int headerRow = layout.FindColumnInBody(e.X, e.Y);
				if (headerRow != -2)
				{
					this.IsRowResizing = true;
					if (this.defaultCursorType != CursorType.RowHeader)
					{
						invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
						invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
						invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
						invalidateCell = (this.defaultCursorType == CursorType.Normal);
						invalidateCorner = (this.defaultCursorType == CursorType.Corner);
						invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
						invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
						this.defaultCursorType = CursorType.RowHeader;
					}
					this.HandleRowHeaderMouseMove(headerRow, e);
				}
				else
				{
					int headerColumn = layout.FindColumnInHeader(e.X, e.Y);
					if (headerColumn != -2)
					{
						this.isInitialized = true;
						if (this.defaultCursorType != CursorType.ColumnHeader)
						{
							invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
							invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
							invalidateCell = (this.defaultCursorType == CursorType.Normal);
							invalidateCorner = (this.defaultCursorType == CursorType.Corner);
							invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
							invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
							this.defaultCursorType = CursorType.ColumnHeader;
						}
						this.HandleColumnHeaderMouseMove(headerColumn, e);
					}
					else
					{
						int filterBarColumn = layout.FindRowInBody(e.X, e.Y);
						if (filterBarColumn != -2)
						{
							this.isFilterBarActive = true;
							if (this.defaultCursorType != CursorType.FilterBar)
							{
								invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
								invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
								invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
								invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
								invalidateCell = (this.defaultCursorType == CursorType.Normal);
								invalidateCorner = (this.defaultCursorType == CursorType.Corner);
								invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
								this.defaultCursorType = CursorType.FilterBar;
							}
							this.HandleFilterBarMouseMove(filterBarColumn, e);
						}
						else if (layout.ContainsCellPoint(e.X, e.Y))
						{
							this.isDragPending = true;
							if (this.defaultCursorType != CursorType.FilterBar)
							{
								invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
								invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
								invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
								invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
								invalidateCell = (this.defaultCursorType == CursorType.Normal);
								invalidateCorner = (this.defaultCursorType == CursorType.Corner);
								invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
								this.defaultCursorType = CursorType.FilterBarHeader;
								this.spreadControl.Cursor = ((this.defaultCursor3 != null) ? this.defaultCursor3 : Cursors.Arrow);
							}
							this.InvalidateFilterBarHeader();
						}
						else
						{
							int footerColumn = layout.FindColumnInFooter(e.X, e.Y);
							if (footerColumn != -2)
							{
								this.invalidateVertical = true;
								if (this.defaultCursorType != CursorType.ColumnFooter)
								{
									invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
									invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
									invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
									invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
									invalidateCell = (this.defaultCursorType == CursorType.Normal);
									invalidateCorner = (this.defaultCursorType == CursorType.Corner);
									invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
									invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
									this.defaultCursorType = CursorType.ColumnFooter;
								}
								this.OnColumnFooterMouseMove(footerColumn, e);
							}
							else if (layout.ContainsRowHeaderPoint(e.X, e.Y))
							{
								this.UpdateMouseCursor(e);
								this.defaultCursorType = CursorType.Corner;
							}
							else
							{
								// The column is looked up only after a row hit, and a cell counts
								// only when both hits succeed. isFilterHovered then keeps tooltips
								// and annotation editing open at the end of the call.
								int cellRow = layout.FindRowOfCell(e.X, e.Y);
								int cellColumn = -2;
								if (cellRow != -2)
								{
									cellColumn = layout.FindColumnOfCell(e.X, e.Y);
								}
								if (cellRow != -2 && cellColumn != -2)
								{
									this.isFilterHovered = true;
									this.HandleMouseMove(cellRow, cellColumn, e);
									if (this.defaultCursorType != CursorType.Normal)
									{
										invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
										invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
										invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
										invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
										invalidateCorner = (this.defaultCursorType == CursorType.Corner);
										invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
										invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
										this.defaultCursorType = CursorType.Normal;
									}
								}
								else if (layout.ContainsBodyCell(e.X, e.Y))
								{
									// Over the tab strip, a button hit takes precedence over a tab
									// hit and gives tab index -1. sameTab and sameButton are only
									// true when the pointer was already on the tab strip.
									this.UpdateTabDragCursor(e);
									if (!this.isOverSplitter)
									{
										TabButtonHitArea buttonHit;
										TabLayoutBounds tabBounds = this.GetDrawingLayer().FindBarRing(e.X, e.Y);
										TabStripButton tabStripButton = TabStripButton.None;
										int tabIndex = -1;
										if ((buttonHit = this.GetDrawingLayer().FindButtonRing(e.X, e.Y)) != null)
										{
											tabStripButton = buttonHit.FarPointButton;
											tabIndex = -1;
										}
										else if (tabBounds != null)
										{
											tabStripButton = TabStripButton.None;
											tabIndex = tabBounds.SheetIndex;
										}
										bool wasOnTabStrip = this.defaultCursorType == CursorType.TabStrip;
										bool sameTab = wasOnTabStrip && tabIndex == this.ScrollStepCount;
										bool sameButton = wasOnTabStrip && tabStripButton == this.activeTabButton;
										// The tooltip hides away from any button. Entering a
										// different button calls OnTabStripMouseDown with the hit.
										if (tabStripButton == TabStripButton.None)
										{
											this.HideToolTip(null, 200);
										}
										else if (!sameButton)
										{
											this.OnTabStripMouseDown(buttonHit, e);
										}
										// The strip is repainted, and the hovered tab and button
										// are stored, only when either one changed.
										if (!sameTab || !sameButton)
										{
											invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
											invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
											invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
											invalidateTabStrip = true;
											invalidateCell = (this.defaultCursorType == CursorType.Normal);
											invalidateCorner = (this.defaultCursorType == CursorType.Normal);
											invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
											invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
											this.ScrollStepCount = tabIndex;
											this.activeTabButton = tabStripButton;
											this.defaultCursorType = CursorType.TabStrip;
										}
									}
								}
								else if (layout.FindRowSpan(e.X, e.Y) != -2)
								{
									int columnSpan = layout.FindColumnSpan(e.X, e.Y);
									if (columnSpan != -2)
									{
										this.spreadControl.Cursor = ((this.rowhSplitBarCursor != null) ? this.rowhSplitBarCursor : Cursors.SizeAll);
										if (this.defaultCursorType != CursorType.RowSplitBar)
										{
											invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
											invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
											invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
											invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
											invalidateCell = (this.defaultCursorType == CursorType.Normal);
											invalidateCorner = (this.defaultCursorType == CursorType.Corner);
											invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
											invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
											this.defaultCursorType = CursorType.RowSplitBar;
										}
									}
									else
									{
										this.spreadControl.Cursor = ((this.rowSplitBarCursor != null) ? this.rowSplitBarCursor : Cursors.SizeNS);
										if (this.defaultCursorType != CursorType.RowSplitBar)
										{
											invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
											invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
											invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
											invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
											invalidateCell = (this.defaultCursorType == CursorType.Normal);
											invalidateCorner = (this.defaultCursorType == CursorType.Corner);
											invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
											invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
											this.defaultCursorType = CursorType.RowSplitBar;
										}
									}
								}
								else if (layout.FindColumnSpan(e.X, e.Y) != -2)
								{
									// Unlike the branches around it, this one sets the flags
									// without checking for a type change. When the type is already
									// ColumnSplitBar, all of them come out false.
									this.spreadControl.Cursor = ((this.columnSplitBarCursor != null) ? this.columnSplitBarCursor : Cursors.SizeWE);
									invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
									invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
									invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
									invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
									invalidateCell = (this.defaultCursorType == CursorType.Normal);
									invalidateCorner = (this.defaultCursorType == CursorType.Corner);
									invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
									invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
									this.defaultCursorType = CursorType.ColumnSplitBar;
								}
								else if (layout.FindRowGroup(e.X, e.Y) != -2)
								{
									this.spreadControl.Cursor = ((this.rowSplitBoxCursor != null) ? this.rowSplitBoxCursor : Cursors.HSplit);
									if (this.defaultCursorType != CursorType.RowSplitBox)
									{
										invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
										invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
										invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
										invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
										invalidateCell = (this.defaultCursorType == CursorType.Normal);
										invalidateCorner = (this.defaultCursorType == CursorType.Corner);
										invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
										invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
										this.defaultCursorType = CursorType.RowSplitBox;
									}
								}
								else if (layout.FindColumnGroup(e.X, e.Y) != -2)
								{
									this.spreadControl.Cursor = ((this.columnSplitBoxCursor != null) ? this.columnSplitBoxCursor : Cursors.VSplit);
									if (this.defaultCursorType != CursorType.ColumnSplitBox)
									{
										invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
										invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
										invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
										invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
										invalidateCell = (this.defaultCursorType == CursorType.Normal);
										invalidateCorner = (this.defaultCursorType == CursorType.Corner);
										invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
										invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
										this.defaultCursorType = CursorType.ColumnSplitBox;
									}
								}
								else if (layout.IsInSplitColumn(e.X, e.Y))
								{
									this.spreadControl.Cursor = ((this.rangeGroupCursor != null) ? this.rangeGroupCursor : Cursors.Default);
									this.defaultCursorType = CursorType.RangeGroup;
								}
								else if (this.IsInRangeGroupArea(e.X, e.Y))
								{
									this.spreadControl.Cursor = ((this.rangeGroupCursor != null) ? this.rangeGroupCursor : Cursors.Default);
									this.defaultCursorType = CursorType.RangeGroup;
								}
								else if (layout.IsWithinSplitTop(e.X, e.Y))
								{
									this.spreadControl.Cursor = ((this.titleBarCursor != null) ? this.titleBarCursor : Cursors.Default);
									this.defaultCursorType = CursorType.TitleBar;
								}
								else if (layout.ContainsFrozenCell(e.X, e.Y))
								{
									this.spreadControl.Cursor = ((this.tabSplitBoxCursor != null) ? this.tabSplitBoxCursor : Cursors.VSplit);
									if (this.defaultCursorType != CursorType.TabStripSplitBox)
									{
										invalidateRowHeader = (this.defaultCursorType == CursorType.RowHeader);
										invalidateColumnHeader = (this.defaultCursorType == CursorType.ColumnHeader);
										invalidateColumnFooter = (this.defaultCursorType == CursorType.ColumnFooter);
										invalidateTabStrip = (this.defaultCursorType == CursorType.TabStrip);
										invalidateCell = (this.defaultCursorType == CursorType.Normal);
										invalidateCorner = (this.defaultCursorType == CursorType.Corner);
										invalidateFilterBar = (this.defaultCursorType == CursorType.FilterBar);
										invalidateFilterBarHeader = (this.defaultCursorType == CursorType.FilterBarHeader);
										this.defaultCursorType = CursorType.TabStripSplitBox;
									}
								}
								else
								{
									this.spreadControl.Cursor = ((this.dragOverrideCursor != null) ? this.dragOverrideCursor : spreadCursorDefault.Cursor);
									this.defaultCursorType = CursorType.DragDropArea;
								}
							}
						}
					}
				}
			}
			// Each stored hover index is repainted once and reset to -1 only when its region lost
			// the hover this move. Moving within one region keeps its highlight.
			if (this.hoverRowHeaderRow != -1 && invalidateRowHeader)
			{
				this.InvalidateRowHeaderCells(this.hoverRowHeaderRow, -1, 1, -1);
				this.hoverRowHeaderRow = -1;
				this.dragStartRow = -1;
			}
			if (this.ActiveHeaderIndex != -1 && invalidateColumnHeader)
			{
				this.InvalidateColumnHeaderCells(-1, this.ActiveHeaderIndex, -1, 1);
				this.ActiveHeaderIndex = -1;
				this.anchorRow2 = -1;
			}
			if (this.hoverFilterBarRow != -1 && invalidateFilterBar)
			{
				this.InvalidateFilterBar(this.hoverFilterBarRow, 1);
				this.hoverFilterBarRow = -1;
			}
			if (this.LastFooterColumn != -1 && invalidateColumnFooter)
			{
				this.InvalidateColumnFooterCells(-1, this.LastFooterColumn, -1, 1);
				this.LastFooterColumn = -1;
				this.LastFooterRow = -1;
			}
			// Leaving the cell area repaints the single cell stored as the comment hover and
			// clears that cell.
			if ((this.activeCommentRow != -1 && invalidateCell) || (this.activeCommentColumn != -1 && invalidateCell))
			{
				this.InvalidateCells(this.activeCommentRow, this.activeCommentColumn, 1, 1);
				this.activeCommentRow = -1;
				this.activeCommentColumn = -1;
			}
			if (invalidateCorner)
			{
				this.InvalidateCorner();
			}
			if (invalidateTabStrip)
			{
				this.InvalidateAndEnsureTabVisible();
			}
			// When no cell was hovered, the tooltip is hidden unless the pointer is on the tab
			// strip. Chart indicator hover is cleared unless a chart drag or update is running,
			// any active windowless object has its chart action finished, and annotation editing
			// ends.
			if (!this.isFilterHovered)
			{
				if (this.defaultCursorType != CursorType.TabStrip)
				{
					this.HideToolTip(e, 200);
				}
				if (!this.IsChartDragging && !this.IsChartUpdating)
				{
					this.SetChartDataIndicatorHover(SpreadView.ChartDataIndicatorHoveringType.None, -1);
				}
				if (this.spreadControl.ActiveWindowlessObject != null)
				{
					this.FinishChartAction(this.spreadControl.ActiveWindowlessObject);
				}
				this.spreadControl.AnnotationHandler.EndEditing();
			}
			else if (this.activeTipPopup != null && this.activeTipPopup.Visible)
			{
				this.HideToolTip(null, 200);
			}
			// This point is what mouseMoved compares against on the next call. It is only stored
			// when no early return happened in this call.
			this.mouseDownLocation = new Point(e.X, e.Y);
		}
	}
}
