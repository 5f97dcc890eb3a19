/*
 * Finishes a mouse gesture when the button is released. It does this in stages, and many of them
 * can return early. First it places the touch strip. Then it completes a sheet-tab drag and lets
 * the sheet's drawing, control, note and shape containers handle the release. Next it hands the
 * event to the workbook's active view. Last, for the left button only, it ends whichever drag
 * state the press and move handlers set, such as formula-range edits, resizing, selection, column
 * or row moves and column grouping, and may then start cell editing or open a threaded comment.
 * Pane lookups return -2 when the point lies outside every pane, and most branches test for that
 * value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Runs the stages in a fixed order. The touch strip comes first, then the tab-strip
        /// replay, the tab drop, the embedded containers and the active-view hand-off. Only the
        /// active view then ends its left-button drag state. Each container, and the drawing
        /// controller, can end processing by returning true or by leaving a note visible. For
        /// buttons other than the left one, nothing runs after the hand-off to the active view.
        /// </summary>
        internal void HandleMouseUp(MouseEventArgs e)
        {
            // This flag is one-shot. It swallows exactly one release and clears itself, so nothing
            // below runs for that release, including the reset of ShouldFireTouchStripOpening.
            if (suppressNextMouseUp)
            {
                suppressNextMouseUp = false;
                return;
            }
            RalraNo spread = spreadControl;
            // These are cleared before any early return, so a target recorded by the press never
            // outlives its release.
            this.pendingMouseTarget = null;
            IsTabMoveArmed = false;
            // The touch-strip tests and the tab-strip test use hitLayout. The cell-pane tests
            // further down read a layout fetched again after the tab drop has had a chance to
            // change things.
            GridLayout hitLayout = GetRowHeaderPane(true);
            int rowPane, columnPane;
            GridLayout layout;
            bool moved;
            // Runs only when earlier touch input set ShouldFireTouchStripOpening. The hit tests
            // try the cell panes first, then the column header frame, then the scroll-area footer,
            // then the row header. The first region that matches is the only one handled.
            if (ShouldFireTouchStripOpening)
            {
                var touchSheet = GetSheetView();
                // Returning here leaves ShouldFireTouchStripOpening set, because its reset comes
                // after this block.
                if (touchSheet == null) return;
                int touchRowPane = -2;
                int touchColumnPane = -2;
                // Cell is the default. It is also the result when the active sheet has no
                // selections.
                var area = TouchStripShowingArea.Cell;
                // The selections come from activeSpreadView's sheet, not from touchSheet.
                var selections = activeSpreadView.GetSheetView().GetSelections();
                // With one selection, its own area decides where the strip shows.
                if (selections.Length == 1)
                {
                    area = GetTouchStripArea(selections[0]);
                }
                else if (selections.Length > 1)
                {
                    // With several selections, the first one's area is kept only if every other
                    // selection maps to the same area; at the first mismatch the area falls back
                    // to Cell. For example, two whole-column selections keep the column area, but
                    // a column plus a cell block gives Cell.
                    var firstSelection = selections[0];
                    area = GetTouchStripArea(firstSelection);
                    for (int i = 1; i < selections.Length; i++)
                    {
                        var selection = selections[i];
                        var selectionArea = GetTouchStripArea(selection);
                        if (area != selectionArea)
                        {
                            area = TouchStripShowingArea.Cell;
                            break;
                        }
                    }
                }
                // The && short-circuits, so touchColumnPane is assigned only when the row test
                // succeeds. The else-if tests below assign their own pane.
                if ((touchRowPane = hitLayout.FindRowForCell(e.X, e.Y)) != -2
                    && (touchColumnPane = hitLayout.FindColumnForCell(e.X, e.Y)) != -2)
                {
                    // If any row or column view index is set, neither span snap below is applied
                    // and the raw segment indices are used.
                    bool hasViewIndex = touchSheet.Models.IsAnyColumnViewIndexSet() || touchSheet.Models.IsAnyRowViewIndexSet();
                    // Each lookup returns null when the matching visibility information is
                    // unavailable. A null row or column then falls through to ShowTouchStripAt.
                    SheetSegment rowSegment = !touchSheet.IsRowVisibleAvailable ? null : GetRowSegmentByViewport(touchRowPane, e.Y);
                    AxisBand columnBand = touchSheet.IsColumnVisibleAvailable ? GetColumnSegmentByViewport(touchColumnPane, e.X) : null;
                    CellSpan cellSpan = !touchSheet.IsRowVisibleAvailable || !touchSheet.IsColumnVisibleAvailable ? null : GetCellEnd(touchRowPane, touchColumnPane, e.X, e.Y);

                    if (rowSegment != null && columnBand != null)
                    {
                        int row, column;
                        // GetCellEnd's cell is preferred only when the span model has a span at
                        // exactly that cell. Otherwise the row and column come from the hit
                        // segments.
                        if (!hasViewIndex && cellSpan != null && touchSheet.SpanModel.Find(cellSpan.Row, cellSpan.Column) != null)
                        {
                            row = cellSpan.Row;
                            column = cellSpan.Column;
                        }
                        else
                        {
                            row = rowSegment.Index;
                            column = columnBand.Index;
                        }
                        if (!hasViewIndex)
                        {
                            // A second snap. If the chosen cell lies inside a span whose anchor
                            // row differs, both row and column move to the anchor, unless the
                            // preview row is visible. For example, with a span over rows 4–6
                            // starting at column 2, a tap on row 5 resolves to row 4, column 2.
                            CellRange span = touchSheet.SpanModel.Find(row, column);
                            if (span != null && span.Row != row && !touchSheet.PreviewRowInfo.Visible)
                            {
                                row = span.Row;
                                column = span.Column;
                            }
                        }
                        // The resolved cell and the computed area go to HandleMouseDown, which
                        // treats the tap as a press on that cell.
                        HandleMouseDown(e, touchRowPane, touchColumnPane, area, row, column);
                    }
                    else
                    {
                        // The point is inside a cell pane, but no row or column segment was found,
                        // so the strip is shown at the raw pointer location with the computed
                        // area.
                        ShowTouchStripAt(e.Location, area);
                    }
                }
                else if ((touchColumnPane = hitLayout.FindColumnInFrame(e.X, e.Y)) != -2)
                {
                    SheetSegment headerRowSegment = null;
                    AxisBand headerColumnBand = null;
                    CellSpan headerSpan = null;
                    int headerColumn = 0, headerRow = 0;

                    // A pending touch-strip state is reused only when it is neither selecting nor
                    // dragging and was recorded for this same pane. Its SheetIndex supplies the
                    // column and its ScrollColumn supplies the row.
                    bool usePending = this.pendingTouchStripState != null && !this.pendingTouchStripState.IsSelecting && !this.pendingTouchStripState.IsDragging && touchColumnPane == this.pendingTouchStripState.ScrollRow;

                    if (usePending)
                    {
                        headerColumn = this.pendingTouchStripState.SheetIndex;
                        headerRow = this.pendingTouchStripState.ScrollColumn;
                    }
                    else
                    {
                        headerRowSegment = GetRowSegmentEnd(e.Y);
                        headerColumnBand = GetColumnSegmentByViewport(touchColumnPane, e.X);
                        headerSpan = GetColumnHeaderCellEnd(touchColumnPane, e.X, e.Y);
                    }

                    // Without a usable pending state, both the row segment and the column band
                    // must be found; otherwise this release does nothing in the header.
                    if (usePending || (headerRowSegment != null && headerColumnBand != null))
                    {
                        if (!usePending)
                        {
                            if (headerSpan != null)
                            {
                                headerRow = headerSpan.Row;
                                headerColumn = headerSpan.Column;
                            }
                            else
                            {
                                headerRow = headerRowSegment.Index;
                                headerColumn = headerColumnBand.Index;
                            }
                            // If the header cell lies in a column-header span whose anchor row
                            // differs, both coordinates are moved to that anchor.
                            var headerSpanRange = touchSheet.ColumnHeaderSpanModel.Find(headerRow, headerColumn);
                            if (headerSpanRange != null && headerSpanRange.Row != headerRow)
                            {
                                headerRow = headerSpanRange.Row;
                                headerColumn = headerSpanRange.Column;
                            }
                        }

                        // While isClipboardBusy is set, the strip is deferred through
                        // ScheduleTouchStrip. A left button runs selection with the computed area,
                        // and a right button forces the Column area. The last argument is true
                        // here and false in the footer branch. The row argument is the raw segment
                        // index, not the span-adjusted headerRow, unless the pending state is
                        // used.
                        if (!this.isClipboardBusy)
                        {
                            if (e.Button == MouseButtons.Left)
                                ProcessSelectionMouse(e.Location, touchColumnPane, headerColumn, area, true, usePending ? headerRow : headerRowSegment.Index, true);
                            else if (e.Button == MouseButtons.Right)
                                ProcessSelectionGesture(e.Location, touchColumnPane, headerColumn, TouchStripShowingArea.Column, true, false, usePending ? headerRow : headerRowSegment.Index, true);
                        }
                        else
                        {
                            spreadControl.ScheduleTouchStrip(e.Location, touchColumnPane, headerColumn, area, true, usePending ? headerRow : headerRowSegment.Index, true);
                        }
                    }
                }
                else if ((touchColumnPane = hitLayout.FindColumnInScrollArea(e.X, e.Y)) != -2)
                {
                    SheetSegment footerRowSegment = null;
                    AxisBand footerColumnBand = null;
                    CellSpan footerSpan = null;
                    int footerColumn = 0, footerRow = 0;

                    // Unlike the header branch, the footer reuses the pending state only when it
                    // is dragging, and the footer also requires that it is not selecting.
                    bool usePending = this.pendingTouchStripState != null && !this.pendingTouchStripState.IsSelecting && this.pendingTouchStripState.IsDragging && touchColumnPane == this.pendingTouchStripState.ScrollRow;

                    if (usePending)
                    {
                        footerColumn = this.pendingTouchStripState.SheetIndex;
                        footerRow = this.pendingTouchStripState.ScrollColumn;
                    }
                    else
                    {
                        footerRowSegment = GetRowHeaderSegmentEnd(e.Y);
                        footerColumnBand = GetColumnSegmentByViewport(touchColumnPane, e.X);
                        footerSpan = GetRowHeaderCellRowEnd(touchColumnPane, e.X, e.Y);
                    }

                    if (usePending || (footerRowSegment != null && footerColumnBand != null))
                    {
                        if (!usePending)
                        {
                            if (footerSpan != null)
                            {
                                footerRow = footerSpan.Row;
                                footerColumn = footerSpan.Column;
                            }
                            else
                            {
                                footerRow = footerRowSegment.Index;
                                footerColumn = footerColumnBand.Index;
                            }
                            // Footer spans are snapped to their anchor in the same way as header
                            // spans, using the footer span model.
                            var footerSpanRange = touchSheet.ColumnFooterSpanModel.Find(footerRow, footerColumn);
                            if (footerSpanRange != null && footerSpanRange.Row != footerRow)
                            {
                                footerRow = footerSpanRange.Row;
                                footerColumn = footerSpanRange.Column;
                            }
                        }

                        if (!this.isClipboardBusy)
                        {
                            if (e.Button == MouseButtons.Left)
                                ProcessSelectionMouse(e.Location, touchColumnPane, footerColumn, area, true, usePending ? footerRow : footerRowSegment.Index, false);
                            else if (e.Button == MouseButtons.Right)
                                ProcessSelectionGesture(e.Location, touchColumnPane, footerColumn, TouchStripShowingArea.Column, true, false, usePending ? footerRow : footerRowSegment.Index, false);
                        }
                        else
                        {
                            spreadControl.ScheduleTouchStrip(e.Location, touchColumnPane, footerColumn, area, true, usePending ? footerRow : footerRowSegment.Index, false);
                        }
                    }
                }
                else if ((touchRowPane = hitLayout.FindColumnInViewport(e.X, e.Y)) != -2)
                {
                    SheetSegment rowHeaderSegment = null;
                    AxisBand rowHeaderBand = null;
                    CellSpan rowHeaderSpan = null;
                    int rowHeaderRow = 0, rowHeaderColumn = 0;

                    bool usePending = this.pendingTouchStripState != null && this.pendingTouchStripState.IsSelecting && touchRowPane == this.pendingTouchStripState.ScrollRow;

                    if (usePending)
                    {
                        rowHeaderColumn = this.pendingTouchStripState.SheetIndex;
                        rowHeaderRow = this.pendingTouchStripState.ScrollColumn;
                    }
                    else
                    {
                        rowHeaderSegment = GetRowSegmentByViewport(touchRowPane, e.Y);
                        rowHeaderBand = GetColumnSegmentEnd(e.X);
                        rowHeaderSpan = GetRowHeaderCellEnd(touchRowPane, e.X, e.Y);
                    }

                    if (usePending || (rowHeaderSegment != null && rowHeaderBand != null))
                    {
                        // Row-header hits are not snapped to any span anchor.
                        if (!usePending)
                        {
                            if (rowHeaderSpan != null)
                            {
                                rowHeaderRow = rowHeaderSpan.Row;
                                rowHeaderColumn = rowHeaderSpan.Column;
                            }
                            else
                            {
                                rowHeaderRow = rowHeaderSegment.Index;
                                rowHeaderColumn = rowHeaderBand.Index;
                            }
                        }

                        // Here isResizing, not isClipboardBusy, chooses between deferring and
                        // acting now. A right button forces the Row area, and false as the fourth
                        // argument marks the call as row-oriented.
                        if (!this.isResizing)
                        {
                            if (e.Button == MouseButtons.Left)
                                ProcessSelectionMouse(e.Location, touchRowPane, rowHeaderRow, area, false, usePending ? rowHeaderColumn : rowHeaderBand.Index, true);
                            else if (e.Button == MouseButtons.Right)
                                ProcessSelectionGesture(e.Location, touchRowPane, rowHeaderRow, TouchStripShowingArea.Row, false, false, usePending ? rowHeaderColumn : rowHeaderBand.Index, true);
                        }
                        else
                        {
                            spreadControl.ScheduleTouchStrip(e.Location, touchRowPane, rowHeaderRow, area, false, usePending ? rowHeaderColumn : rowHeaderBand.Index, true);
                        }
                    }
                }
            }

            // Cleared on every pass that reaches this point, whether or not a touch target was
            // found.
            ShouldFireTouchStripOpening = false;

            // A release inside the tab strip is passed to OnTabStripMouseDown, unless a modeless
            // form is showing without modeless selection.
            if (hitLayout.ContainsInSelection(e.X, e.Y))
            {
                if (IsModelessFormShowing && !modelessSelecting) return;
                OnTabStripMouseDown(e);
            }

            // These resets come before the second modeless check, so they apply even when that
            // check returns. The gripper paint flags simply follow touch status.
            IsResizingColumn = false;
            touchSelectionGripperShouldBePainted = IsTouchStatus;
            touchResizeGripperShouldBePainted = IsTouchStatus;

            if (IsModelessFormShowing && !modelessSelecting) return;

            // The anchor and lock flags are reset for the next gesture, just before any tab drop
            // is processed.
            this.hasMultiSelectAnchor = true;
            this.hasFrozenSplit = this.isExtendedSelectionLocked = false;

            // IsDirtyLayout marks a sheet-tab drag in progress. Capture is released and the flag
            // cleared first, so the drop is processed once.
            if (this.IsDirtyLayout)
            {
                spread.Capture = false;
                this.IsDirtyLayout = false;
                // A No cursor marks an invalid drop. The reorder is skipped, but the cursor is
                // still reset below.
                if (spread.Cursor != Cursors.No)
                {
                    var tabLayout = this.GetColumnHeaderPane();
                    // When TabStripInsertTab is on, the last item bound belongs to the insert tab
                    // and is left out of the count.
                    int tabCount = this.TabStripInsertTab ? (tabLayout.ItemBoundsCount - 1) : tabLayout.ItemBoundsCount;
                    // The equality test means only Ctrl alone copies; Ctrl combined with another
                    // modifier moves.
                    bool copy = System.Windows.Forms.Control.ModifierKeys == Keys.Control;
                    // A target at or past the last real tab means dropping after it, so the target
                    // is that tab's index plus one. For example, with 5 tabs and DragTargetIndex
                    // 5, the result is the index of bound 4 plus one.
                    int targetIndex = this.DragTargetIndex < tabCount ? tabLayout.GetItemBounds(this.DragTargetIndex).Index : (tabLayout.GetItemBounds(tabCount - 1).Index + 1);
                    // When moving right, removing the source shifts later tabs left by one, so the
                    // target drops by one. For example, tab 1 dropped before the tab at index 4
                    // gives target 3. A copy leaves the source in place, so no shift is needed.
                    if (!copy && targetIndex > this.DragSourceSheetIndex) targetIndex -= 1;
                    // The non-short-circuit | evaluates both sides. A copy dropped back on its own
                    // position still runs.
                    if ((this.DragSourceSheetIndex != targetIndex) | copy)
                    {
                        // Indices are collected in ascending order, and the multi-sheet move below
                        // depends on that order.
                        var selectedTabs = new List<int>();
                        for (int i = 0, count = this.sheetViews.Count; i < count; i++)
                        {
                            if (((GrapeCity.Spreadsheet.Worksheet)sheetViews[i].Worksheet).View.TabSelected)
                            {
                                selectedTabs.Add(i);
                            }
                        }
                        // The undo path passes the selected indices (or the single source) with
                        // the adjusted targetIndex. The direct path below works with the raw
                        // DragTargetIndex.
                        if (this.UndoEnabled)
                        {
                            if (selectedTabs.Count > 1)
                            {
                                if (copy)
                                {
                                    UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.SheetTabDragDropCopyUndoAction(selectedTabs.ToArray(), targetIndex));
                                }
                                else
                                {
                                    UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.SheetTabDragDropUndoAction(selectedTabs.ToArray(), targetIndex));
                                }
                            }
                            else
                            {
                                if (copy)
                                {
                                    UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.SheetTabDragDropCopyUndoAction(this.DragSourceSheetIndex, targetIndex));
                                }
                                else
                                {
                                    UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.SheetTabDragDropUndoAction(this.DragSourceSheetIndex, targetIndex));
                                }
                            }
                        }
                        else
                        {
                            if (copy)// Copy
                            {
                                if (selectedTabs.Count > 1)
                                {
                                    // The SheetViews are captured first, because each copy inserts
                                    // a sheet and shifts the indices of later ones.
                                    var insertPos = selectedTabs.ToArray();
                                    var targetPos = this.DragTargetIndex;
                                    var len = insertPos.Length;
                                    var ws = new SheetView[len];
                                    for (int i = 0; i < len; i++)
                                    {
                                        ws[i] = this.Sheets[insertPos[i]];
                                    }
                                    for (int i = 0; i < len; i++)
                                    {
                                        ((GrapeCity.Spreadsheet.ISheet)ws[i].Worksheet).Copy(targetPos);
                                    }
                                }
                                else
                                {
                                    ((GrapeCity.Spreadsheet.ISheet)this.Sheets[this.DragSourceSheetIndex].Worksheet).Copy(this.DragTargetIndex);
                                }
                                ((GrapeCity.Spreadsheet.Worksheet)this.Sheets[this.DragTargetIndex].Worksheet).Activate();
                            }
                            else
                            {
                                // k becomes the first selected sheet at or after the target. The
                                // sheets from k on are moved to targetPos last-first, so each
                                // lands ahead of the one moved before it and the group keeps its
                                // order. The earlier ones are then moved to d. For example, with
                                // sheets A B C D E, A and D selected and target 2: D goes to 2,
                                // giving A B D C E; then d is 1 and A goes to 1, giving B A D C E.
                                if (selectedTabs.Count > 1)
                                {
                                    var insertPos = selectedTabs.ToArray();
                                    var targetPos = this.DragTargetIndex;
                                    var len = insertPos.Length;
                                    var ws = new SheetView[len];
                                    var k = -1;
                                    var inc = true;
                                    for (int i = 0; i < len; i++)
                                    {
                                        ws[i] = this.Sheets[insertPos[i]];
                                        if (inc && insertPos[i] >= targetPos)
                                        {
                                            k = i;
                                            inc = false;
                                        }
                                    }
                                    // If no selected sheet is at or after the target, k becomes
                                    // len, the reverse loop is skipped, inc stays true and d
                                    // equals targetPos.
                                    if (k < 0)
                                    {
                                        k = len;
                                    }
                                    for (int i = len - 1; k <= i; i--)
                                    {
                                        // The position is looked up again on every pass, because
                                        // each Move shifts the positions of the other sheets.
                                        var x = this.Sheets.IndexOf(ws[i]);
                                        this.Sheets.Move(x, targetPos);
                                    }
                                    // When some sheets were already placed at targetPos, the
                                    // earlier ones go to one position before it. Taking each of
                                    // them out of a position below targetPos shifts the block down
                                    // by one.
                                    var d = inc ? targetPos : (targetPos - 1);
                                    for (int i = 0; i < k; i++)
                                    {
                                        var x = this.Sheets.IndexOf(ws[i]);
                                        this.Sheets.Move(x, d);
                                    }
                                }
                                else
                                {
                                    // A single sheet is moved directly in sheetViews, using the
                                    // raw indices.
                                    this.sheetViews.Move(this.DragSourceSheetIndex, this.DragTargetIndex);
                                }
                                // The sheet at the drop index becomes active, and volatile cells
                                // are then refreshed.
                                this.ActiveSheetIndex = this.DragTargetIndex;
                                Owner.RefreshVolatileCells();
                            }
                        }
                        // Raised on both the undo and the direct path, with the adjusted
                        // targetIndex rather than DragTargetIndex.
                        Owner.OnSheetTabMoved(this.DragSourceSheetIndex, targetIndex);
                        NotifyLeftTabChanged();
                    }
                    // The tab strip is refreshed after any valid drop, including a drop back on
                    // the source that moved nothing.
                    RefreshTabStrip();
                }

                // The cursor is restored whether or not the drop was valid.
                spread.Cursor = Cursors.Default;
                this.CurrentCursor = null;
            }

            SheetView sheet = GetSheetView();

            // In touch mode, or when selection borders are painted, the borders are updated and
            // the hovered header is invalidated after the release.
            if (IsTouchStatus || PaintSelectionBorder)
            {
                this.GetActiveWorkbook().UpdateSelectionBorders();
                InvalidateHoveredHeader();
            }
            // The pane lookup is repeated here because a tab drop above may have changed the
            // layout. rowPane and columnPane stay -2 when the point is outside the cell panes.
            layout = GetRowHeaderPane(true);
            rowPane = 0;
            columnPane = 0;
            rowPane = layout.FindRowForCell(e.X, e.Y);
            columnPane = layout.FindColumnForCell(e.X, e.Y);
            moved = false;
            if (sheet != null)
            {
                SheetDrawingController drawingController = spread._shapeRenderer;
                // && binds tighter than ||. The drawing controller gets the release when the point
                // is in a cell pane, or whenever its editMode is Reserved7, wherever the point is.
                // A true result consumes the release.
                if (rowPane != -2 && columnPane != -2 || drawingController.editMode == TrackingMode.Reserved7)
                {
                    if (drawingController.HandleDrawingMouseMove(this, rowPane, columnPane, sheet.Worksheet, e)) return;
                }
                else if (drawingController.CanQueryChildren || drawingController.HasSecondaryObject)
                {
                    if (drawingController.ProcessMouseInput(this, sheet.Worksheet, e)) return;
                }

                // The group bar is hit-tested only when Y lies strictly between SelectionStart and
                // SelectionStart plus GroupBarHeight.
                if (!this.IsNoteVisible && this.GroupBarVisible && e.Y < (GroupBarHeight + layout.SelectionStart) && (e.Y > layout.SelectionStart))
                {
                    HitTestGroupBar(e);
                }

                if (sheet.ControlContainer != null)
                {
                    // The offsets are updated only for a point inside a pane; otherwise the
                    // container keeps its previous offsets. After DoMouseUp, a visible note ends
                    // all further processing.
                    if (rowPane != -2 && columnPane != -2)
                    {
                        sheet.ControlContainer.XOffset = GetViewportX(columnPane);
                        sheet.ControlContainer.YOffset = GetViewportY(rowPane);
                    }
                    sheet.ControlContainer.DoMouseUp(spread, e);
                    if (spread.isNoteVisible) return;
                }

                if (sheet.NotesContainer != null)
                {
                    // Notes use the hit pane's origin only in touch mode; otherwise they are
                    // always positioned against pane 0.
                    if (IsTouchStatus && rowPane != -2 && columnPane != -2)
                    {
                        sheet.NotesContainer.XOffset = GetViewportX(columnPane);
                        sheet.NotesContainer.YOffset = GetViewportY(rowPane);
                    }
                    else
                    {
                        sheet.NotesContainer.XOffset = GetViewportX(0);
                        sheet.NotesContainer.YOffset = GetViewportY(0);
                    }
                    sheet.NotesContainer.DoMouseUp(spread, e);
                    // A captured note is told to finish its mouse action, ending a move or resize
                    // started on it.
                    if (spread.Capture && spread.ActiveWindowlessObject is CellNote)
                    {
                        PSObject note = (PSObject)spread.ActiveWindowlessObject;
                        note.FinishMouseAction(note, e);
                    }
                    if (spread.isNoteVisible) return;
                }

                // The validation note sees the release too, but it cannot end processing.
                if (sheet.validationNote != null)
                    sheet.validationNote.DoMouseUp(spread, e);

                DrawingSpace.SpreadShapesContainer shapes = sheet.DrawingContainer;
                if (shapes != null)
                {
                    // The shape container gets the pane indices, offsets and visible row and
                    // column bounds, so its DoMouseUp can map the pointer into sheet coordinates.
                    if (rowPane != -2 && columnPane != -2)
                    {
                        shapes.RowPane = rowPane;
                        shapes.ColumnPane = columnPane;
                        shapes.XOffset = GetViewportX(columnPane);
                        shapes.YOffset = GetViewportY(rowPane);
                        shapes.SetViewportBounds(
                        GetViewportLeftColumn(columnPane), GetViewportTopRow(rowPane),
                                                      GetViewportRightColumn(columnPane), GetViewportBottomRow(rowPane),
                                                      GetViewportTopOffset(rowPane), GetViewportLeftOffset(columnPane));
                    }
                    shapes.DoMouseUp(spread, e);
                    bool captured = spread.Capture;
                    // A captured shape always finishes its action. Without capture, in touch mode,
                    // it finishes only while resizing.
                    if (captured || IsTouchStatus)
                    {
                        if (spread.ActiveWindowlessObject is PSObject)
                        {
                            PSObject shape = (PSObject)spread.ActiveWindowlessObject;
                            if (captured || (IsTouchStatus && shape.Resizing))
                                shape.FinishMouseAction(shape, e);
                        }
                    }
                    if (spread.isNoteVisible) return;
                }

                // While a row filter exists and the note renderer is active, the release ends
                // here.
                if (sheet.RowFilter != null && ActiveNoteRenderer != null && ActiveNoteRenderer.IsActive)
                {
                    return;
                }
            }

            // Only the workbook's active view continues. Forwarding runs this whole method again
            // on that view, where this check passes because the view is its own active view. The
            // work above has already been done for this view.
            SpreadView activeView = GetRootWorkbook().activeSpreadView;
            if (activeView != null && activeView != this)
            {
                activeView.HandleMouseUp(e);
                return;
            }

            // Read before the drag-ending calls below can change it. It gates the comment editor
            // at the end.
            bool formulaHolding = IsFormulaHolding;
            if (e.Button == MouseButtons.Left)
            {
                // Set when the release ends a multi-cell selection that is not exactly one merged
                // cell. It makes the end of the method drop the pending reserved mouse handler
                // instead of running it.
                bool skipReservedMouse = false;

                ProcessRangeGroupClick(e.X, e.Y, true, null);
                // This chain ends formula-range, chart and indicator drags. Only the first flag
                // that is set is handled.
                if (this.isDragging2)
                {
                    StopFormulaCellRangeResizing();
                }
                else if (this.isFormulaActive)
                {
                    StopFormulaCellRangeMoving();
                }
                else if (hasActiveRangeSelection)
                {
                    RefreshFormulaEditState();
                }
                else if (IsCornerDragging)
                {
                    CommitChartEdit();
                }
                else if (IsCellDragging)
                {
                    EndIndicatorDrag();
                }
                else if (isDragging3)
                {
                    SyncActiveSelection();
                }

                // A second, independent chain. Only its first matching state is ended.
                if (isResizing) CommitRowResizing();
                else if (this.isRowSelecting2) { InvalidateHoveredHeader(); CommitSelectionChange(); }
                else if (this.isClipboardBusy) StopColumnResizing();
                else if (isColumnSelecting) { InvalidateHoveredHeader(); StopColumnSelecting(); }
                else if (IsLayoutSuspended)
                {
                    StopCellSelecting();

                    // This check runs only when a reserved mouse handler is pending from the
                    // press.
                    if (spread.reservedMouseSupport != null)
                    {
                        ISheetSelectionModel selectionModel = sheet.SelectionModel;
                        int selectionCount = selectionModel.Count;
                        if (selectionCount > 0)
                        {
                            CellRange lastRange = selectionModel[selectionCount - 1];
                            GrapeCity.Spreadsheet.Reference mergedCell;
                            // Skipped when the last range covers more than one cell and no merged
                            // cell exactly starts at its origin and covers at least its size. For
                            // example, B2:C3 merged as B2:C3 is kept, while B2:C3 with no merge,
                            // or merged only as B2:B3, is skipped. A single-cell range is never
                            // skipped.
                            if ((lastRange.RowCount > 1 || lastRange.ColumnCount > 1) && (
                                !((GrapeCity.Spreadsheet.LayoutManager)sheet.Worksheet.SpreadLayout).FindMergedCell(lastRange.Row, lastRange.Column, out mergedCell)
                                || mergedCell.Row != lastRange.Row || mergedCell.Column != lastRange.Column
                                || mergedCell.RowCount < lastRange.RowCount || mergedCell.ColumnCount < lastRange.ColumnCount))

                                skipReservedMouse = true;
                        }
                    }
                }
                else if (isDragDropping)
                {
                    StopDragDropping();
                }
                else if (IsDragFilling) StopDragFilling();
                else if (isTableResizing) StopTableResizing();
                else if (isEditingCell) EndSplitterDrag();
                else if (isDragging) EndSplitBarDrag();
                else if (isFiltering) EndFilterDrag();
                else if (this.isButtonActive) ReleaseTabButton();
                else if (IsNoteVisible)
                {
                    // Ends a column drag started on the headers. RowSplitIndex is the first source
                    // column, insertMarkerCount the column count and dragModelColumn the target
                    // recorded during the drag. The drag state is cleared before any move is
                    // tried.
                    IsNoteVisible = false;
                    forceClassicStyle = false;
                    this.Owner.Capture = false;

                    SpreadWorksheetAdapter worksheet = sheet.Worksheet;
                    // When the legacy Protect flag is clear and moving columns is not allowed, the
                    // drop is ignored. moved stays false, which leads to a repaint below.
                    if ((worksheet.SpreadBook.LegacyFlags & LegacyBehaviors.Protect) == 0 &&
                        !IsEditAllowed(worksheet, GrapeCity.Spreadsheet.WorksheetLocks.MoveColumns))
                    {
                        moved = false;
                    }
                    else if (
                                              this.GroupBarVisible && e.Y < (layout.SelectionStart + GroupBarHeight))
                    {
                        // Blocked when the legacy flag is clear, protection is not Strict,
                        // HasColumnDragFocus is false and any cell in the sheet is locked. A
                        // blocked drop does nothing here.
                        if (!((worksheet.SpreadBook.LegacyFlags & LegacyBehaviors.Protect) == 0 &&
                            ((GrapeCity.Spreadsheet.Worksheet)worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Strict && !HasColumnDragFocus &&
                            sheet.IsAnyCellLocked(0, 0, sheet.RowCount - 1, sheet.ColumnCount - 1)))
                        {
                            IGroupSupport groupSupport = sheet.Models.Data as IGroupSupport;
                            // columnDragging reorders an existing group column within the bar.
                            // This needs non-empty sort info and different source and target model
                            // columns.
                            if (columnDragging)
                            {
                                if (groupSupport != null)
                                {
                                    SortInfo[] sortInfo = groupSupport.SortInfo;
                                    if (sortInfo != null && sortInfo.Length != 0)
                                    {
                                        int sourceModelColumn = sheet.GetModelColumnFromViewColumn(RowSplitIndex);
                                        int targetColumn = dragModelColumn;
                                        int targetModelColumn = sheet.GetModelColumnFromViewColumn(targetColumn);
                                        if (sourceModelColumn != targetModelColumn)
                                        {
                                            // Both flags are forced on for the action and restored
                                            // in the finally block, even when the action throws.
                                            bool inBundled = sheet.DrawingContainer.InBundledWorksheet;
                                            sheet.DrawingContainer.InBundledWorksheet = true;
                                            bool wasBusy = sheet.isBusy;
                                            sheet.isBusy = true;
                                            try
                                            {
                                                if (this.UndoEnabled) UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheet, RowSplitIndex, true, true, targetColumn));
                                                else
                                                {
                                                    var groupAction = new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheet, RowSplitIndex, true, true, targetColumn);
                                                    groupAction.PerformUndoAction(this);
                                                }
                                                // Clearing RowSplitIndex here keeps the ungroup
                                                // block further down from running for this release.
                                                RowSplitIndex = -1;
                                            }
                                            finally
                                            {
                                                sheet.isBusy = wasBusy;
                                                sheet.DrawingContainer.InBundledWorksheet = inBundled;
                                                if (sheet.AutoUpdateNotes) sheet.UpdateNotes(-1, -1);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (sheet.AllowGroup)
                            {
                                bool canGroup = true;
                                SortInfo[] sortInfoRecord = null;
                                int sortInfoCount = 0;
                                // group
                                int start = RowSplitIndex;
                                // Layout is suspended before the try block and resumed in its
                                // finally block, so the layout is resumed even when a grouping
                                // throws.
                                Owner.SuspendLayout();
                                bool wasBusy = sheet.isBusy;
                                sheet.isBusy = true;
                                try
                                {
                                    for (int i = start; i < start + insertMarkerCount; i++)
                                    {
                                        int sourceIndex = i;

                                        // The sort info is read again on each pass, because each
                                        // successful grouping adds an entry to it.
                                        groupSupport = sheet.Models.Data as IGroupSupport;
                                        if (groupSupport != null)
                                            sortInfoRecord = groupSupport.SortInfo;

                                        if (sortInfoRecord != null)
                                        {
                                            sortInfoCount = sortInfoRecord.Length;
                                            for (int j = 0; j < sortInfoCount; j++)
                                            {
                                                // A column whose model index is already in the sort
                                                // info is already grouped and is refused.
                                                if (sortInfoRecord[j].Index == sheet.GetModelColumnFromViewColumn(sourceIndex))
                                                {
                                                    canGroup = false;
                                                    break;
                                                }
                                            }
                                        }

                                        // canGroup is never set back to true inside the loop. Once
                                        // one column is refused, whether already grouped, over the
                                        // maximum level, or failed, the remaining columns are not
                                        // grouped and each pass only invalidates.
                                        if (canGroup)
                                        {
                                            // check maximum level
                                            if (UndoEnabled)
                                                canGroup = UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheet, sourceIndex, sortInfoCount > 0, false, dragModelColumn));
                                            else
                                            {
                                                // For example, with GroupMaximumLevel 3 and three
                                                // sort entries, the column is refused and the error
                                                // reads "You can only group 3 columns."
                                                if (sortInfoCount < this.GroupMaximumLevel)
                                                {
                                                    var groupAction = new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheet, sourceIndex, sortInfoCount > 0, false, dragModelColumn);
                                                    canGroup = groupAction.PerformUndoAction(this);
                                                }
                                                else
                                                {
                                                    canGroup = false;
                                                    Owner.RaiseEditError(this, false, EditError.General, -1, sourceIndex, "You can only group " + sortInfoCount.ToString() + " columns.", null, false);
                                                }
                                            }
                                        }
                                        if (!canGroup) Invalidate();
                                    }
                                }

                                finally
                                {
                                    Owner.ResumeLayout();
                                    sheet.isBusy = wasBusy;
                                    // Notes are updated only when the last column processed was
                                    // accepted.
                                    if (canGroup && sheet.AutoUpdateNotes) sheet.UpdateNotes(-1, -1);
                                }
                            }
                        }
                    }
                    else if (!GroupBarVisible || e.Y > (GroupBarHeight + layout.SelectionStart))
                    {
                        bool sortLocked = false;
                        // Here columnDragging means a group-bar column was dragged into the
                        // headers. The action gets false and true as its grouping flags and the
                        // recorded dragModelColumn.
                        if (this.columnDragging)
                        {
                            if ((worksheet.SpreadBook.LegacyFlags & LegacyBehaviors.Protect) == 0 &&
                                ((GrapeCity.Spreadsheet.Worksheet)worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Strict && !HasColumnDragFocus &&
                                sheet.IsAnyCellLocked(0, 0, sheet.RowCount - 1, sheet.ColumnCount - 1))
                            {
                                // Locked cells set sortLocked, which also skips the column move
                                // below.
                                sortLocked = true;
                            }
                            else
                            {
                                bool wasBusy = sheet.isBusy;
                                sheet.isBusy = true;
                                try
                                {
                                    if (this.UndoEnabled)
                                    {
                                        var sortAction = new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheet, RowSplitIndex, false, this.columnDragging, this.dragModelColumn);
                                        sortAction.Enabled = true;
                                        UndoManager.PerformUndoAction(sortAction);
                                    }
                                    else
                                    {
                                        var sortAction = new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheet, RowSplitIndex, false, this.columnDragging, this.dragModelColumn);
                                        sortAction.Enabled = true;
                                        sortAction.PerformUndoAction(this);
                                        // Only the direct path refreshes volatile cells itself.
                                        Owner.RefreshVolatileCells();
                                    }
                                }
                                finally
                                {
                                    sheet.isBusy = wasBusy;
                                    if (sheet.AutoUpdateNotes) sheet.UpdateNotes(-1, -1);
                                }
                            }
                        }

                        if (!sortLocked)
                        {
                            // With no source column there is nothing to move. The drag image is
                            // disposed and the method returns, which also skips the resets at the
                            // end of this branch.
                            if (this.RowSplitIndex == -1)
                            {
                                if (this.BackgroundImage != null)
                                {
                                    this.BackgroundImage.Dispose();
                                    this.BackgroundImage = null;
                                }

                                columnDragging = false;
                                return;
                            }

                            // column move
                            int viewportIndex = this.GetColumnViewportIndexAt(e.X);
                            // Fallbacks when no band lies under the pointer: the pane's last
                            // visible column; column 0 when no viewport was hit; otherwise the
                            // sheet's last column, found through the last viewport or built as a
                            // zero-size band.
                            AxisBand target = this.GetColumnSegmentByViewport(viewportIndex, e.X);
                            if (target == null)
                            {
                                AxisBandList bands = this.GetColumnPane(viewportIndex, true);
                                if (bands != null && bands.Count > 0)
                                {
                                    target = bands[bands.Count - 1];
                                }
                                else if (viewportIndex == -1)
                                {
                                    target = new AxisBand(0, 0, 0);
                                }
                                else
                                {
                                    target = GetColumnSegmentInPane(GetColumnViewportCount() - 1, sheet.ColumnCount - 1);
                                    if (target == null)
                                    {
                                        target = new AxisBand(sheet.ColumnCount - 1, 0, 0);
                                    }
                                }
                            }
                            try
                            {
                                bool cancelled = false;
                                if ((worksheet.SpreadBook.LegacyFlags & LegacyBehaviors.Protect) == 0 &&
                                    ((GrapeCity.Spreadsheet.Worksheet)worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Strict && !HasColumnDragFocus)
                                {
                                    // Both the whole source block and the target column are
                                    // checked for locked cells, under the same protection
                                    // conditions as above.
                                    if (sheet.IsAnyCellLocked(0, this.RowSplitIndex, sheet.RowCount - 1, this.RowSplitIndex + this.insertMarkerCount - 1) ||
                                        sheet.IsAnyCellLocked(0, target.Index, sheet.RowCount - 1, target.Index))
                                    {
                                        moved = false;
                                        cancelled = true;
                                    }
                                }

                                // A true return from the completing event cancels the move.
                                if (!cancelled && spread.RaiseColumnDragMoveCompleting(this, this.RowSplitIndex, this.insertMarkerCount, target.Index))
                                {
                                    moved = false;
                                    cancelled = true;
                                }

                                if (!cancelled)
                                {
                                    // The move is cancelled when any pivot table's TableRange2
                                    // column range contains RowSplitIndex. Only the block's first
                                    // column is tested.
                                    var pivotTables = ((GrapeCity.Spreadsheet.IWorksheet)worksheet).PivotTables;
                                    for (int i = 0; i < pivotTables.Count; i++)
                                    {
                                        var pivotTable = pivotTables[i];
                                        var tableRange = pivotTable.TableRange2;
                                        if (tableRange.Column <= this.RowSplitIndex && tableRange.Column2 >= this.RowSplitIndex)
                                        {
                                            moved = false;
                                            cancelled = true;
                                            break;
                                        }
                                    }
                                }

                                if (!cancelled)
                                {
                                    Owner.SuspendLayout();

                                    if (this.UndoEnabled)
                                    {
                                        // If the move was cancelled during the drag, no action
                                        // runs and moved stays false.
                                        if (!this.isColumnMoveCanceled)
                                        {
                                            int sourceColumn = this.RowSplitIndex;
                                            FarPoint.Win.Spread.UndoRedo.ColumnMoveUndoAction moveAction = new FarPoint.Win.Spread.UndoRedo.ColumnMoveUndoAction(sheet, sourceColumn, target.Index, this.insertMarkerCount, this.moveSpans);
                                            moveAction.Enabled = true;
                                            moved = UndoManager.PerformUndoAction(moveAction);
                                        }
                                    }
                                    else
                                    {
                                        // Dropping inside the dragged block moves nothing.
                                        if (target.Index >= this.RowSplitIndex && target.Index < (this.RowSplitIndex + this.insertMarkerCount))
                                        {
                                            moved = false;
                                        }
                                        else if (!this.isColumnMoveCanceled)
                                        {
                                            int desPos = target.Index;
                                            int sourceColumn = this.RowSplitIndex;
                                            int columnCount = this.insertMarkerCount;

                                            sheet.MoveColumnCore(sourceColumn, desPos, columnCount, this.moveSpans, true, true, true);

                                            // Moving right, the block's new first column is the
                                            // drop column minus the count plus one. For example,
                                            // source 2, count 3 and drop 8 place the block at 6–8,
                                            // so col is 6. Moving left, it starts at the drop
                                            // column.
                                            int col = Math.Max(0, desPos - columnCount + 1);

                                            if (sourceColumn < desPos)
                                            {
                                                col = Math.Max(0, desPos - columnCount + 1);
                                            }
                                            else
                                            {
                                                col = desPos;
                                            }

                                            sheet.SetActiveCell(0, col);

                                            // In Normal or ReadOnly mode, when SelectionBlockFlags
                                            // includes Columns, the moved columns are selected as
                                            // whole columns.
                                            if ((sheet.EffectiveOperationMode == OperationMode.Normal || sheet.EffectiveOperationMode == OperationMode.ReadOnly))
                                            {
                                                if ((this.SelectionBlockFlags & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns)
                                                {
                                                    sheet.AddSelection(-1, col, -1, columnCount);
                                                }
                                            }

                                            moved = true;
                                            // Two column headers and filter-bar cells are
                                            // invalidated from the drop column on.
                                            this.InvalidateColumnHeaderCells(-1, desPos, -1, 2);
                                            InvalidateFilterBar(desPos, 2);
                                        }
                                    }

                                    Owner.ResumeLayout();
                                }
                            }
                            catch (System.Exception exception)
                            {
                                // Layout is resumed, and the error is reported through
                                // RaiseEditError. If the handler returns false, the exception is
                                // wrapped with a localized message and rethrown; otherwise the
                                // move counts as failed.
                                Owner.ResumeLayout();
                                if (!spread.RaiseEditError(this, false, EditError.General, -1, this.RowSplitIndex, exception.Message, exception, false))
                                    throw new System.Exception(SpreadResources.Strings.GetString("RalraNo.ColumnMoveException"), exception);
                                moved = false;
                            }

                            // The completed event is raised only for a successful direct move. The
                            // undo path does not raise it here.
                            if (moved && !this.UndoEnabled)
                            {
                                spread.RaiseColumnDragMoveCompleted(this, this.RowSplitIndex, this.insertMarkerCount, target.Index);
                            }
                        }
                    }

                    if (!moved)
                    {
                        // A failed or cancelled drop repaints to clear the drag feedback. The
                        // resets that follow run for every outcome except the early return above.
                        Invalidate();
                    }
                    if (this.BackgroundImage != null)
                    {
                        this.BackgroundImage.Dispose();
                        this.BackgroundImage = null;
                    }
                    InvalidateHoveredHeader();
                    StopColumnSelecting();
                    this.RowSplitIndex = -1;
                    this.columnDragging = false;
                    this.insertMarkerTarget = -2;
                    this.dragModelColumn = -1;
                }
                else if (IsDragFilling2)
                {
                    // row move
                    this.IsDragFilling2 = false;
                    this.forceClassicStyle = false;
                    Owner.Capture = false;

                    SpreadWorksheetAdapter rowWorksheet = sheet.Worksheet;
                    // When the legacy Protect flag is clear and moving rows is not allowed, the
                    // drop is ignored.
                    if ((rowWorksheet.SpreadBook.LegacyFlags & LegacyBehaviors.Protect) == 0 &&
                        !IsEditAllowed(rowWorksheet, GrapeCity.Spreadsheet.WorksheetLocks.MoveRows))
                    {
                        moved = false;
                    }
                    else
                    {
                        int viewportIndex = GetRowViewportIndexAt(e.Y);
                        SheetSegment target = GetRowSegmentByViewport(viewportIndex, e.Y);

                        // When no segment lies under the pointer, the rows of the pane are used, a
                        // row 0 segment is used when no viewport was hit, or else the sheet's last
                        // row.
                        if (target == null)
                        {
                            SegmentList segments = GetRowPane(viewportIndex, true);
                            if (segments != null && segments.Count > 0)
                            {
                                target = segments[segments.Count - 1];
                                // Starting from the pane's last row, the loop walks back to the
                                // last segment that begins above the pointer. For example, with
                                // origins 0, 20 and 40 and Y at 30: 40 is past Y, 20 is above it,
                                // so the loop stops at the segment at origin 20.
                                for (int i = segments.Count - 2; i >= 0 && target.Origin > e.Y; i--)
                                {
                                    SheetSegment segment = segments[i];
                                    if (segment.Origin < e.Y)
                                    {
                                        target = segment;
                                    }
                                }
                            }
                            else if (viewportIndex == -1)
                            {
                                target = new SheetSegment(0, 0, 0);
                            }
                            else
                            {
                                target = GetRowSegmentInPane(GetRowViewportCount() - 1, sheet.RowCount - 1);
                                if (target == null)
                                {
                                    target = new SheetSegment(sheet.RowCount - 1, 0, 0);
                                }
                            }
                        }

                        try
                        {
                            // && binds tighter than ||. The adjustment runs for an unbound new row
                            // (unless skipNewRowCheck is set) or for any data model with group
                            // footers.
                            if (!this.skipNewRowCheck && sheet.AllowsUnboundNewRow || (sheet.DataModel is IGroupFooterSupport))
                            {
                                SegmentList paneSegments = GetRowPane(viewportIndex, true);
                                int targetRow = target.Index;
                                bool inGroup = false;
                                int groupTarget = -1;
                                if ((sheet.DataModel is IGroupFooterSupport))
                                {
                                    IGroupFooterSupport footerSupport = (IGroupFooterSupport)sheet.DataModel;
                                    Group sourceGroup = footerSupport.GetGroup(this.ColumnSplitIndex);
                                    Group targetGroup = footerSupport.GetGroup(targetRow);

                                    // The target is adjusted when it is a group header row, a
                                    // group footer, or in a different group from the source.
                                    // Groups are compared by reference.
                                    if (footerSupport.IsGroup(targetRow) ||
                                        footerSupport.IsGroupFooter(targetRow) ||
                                        (!Object.ReferenceEquals(sourceGroup, targetGroup)))
                                    {
                                        if ((!Object.ReferenceEquals(sourceGroup, targetGroup)))
                                        {
                                            if (this.ColumnSplitIndex < targetRow)
                                            {
                                                // Moving down into another group places the rows
                                                // just above the next group footer after the source.
                                                // When that result is negative, they go just above
                                                // the next group boundary instead. Moving up places
                                                // them just below the previous group row.
                                                groupTarget = FindNextGroupFooter(this.ColumnSplitIndex, footerSupport) - 1;
                                                if (groupTarget < 0)
                                                {
                                                    groupTarget = FindNextGroupBoundary(this.ColumnSplitIndex, footerSupport) - 1;
                                                }
                                            }
                                            else
                                            {
                                                groupTarget = FindPreviousGroupRow(this.ColumnSplitIndex, footerSupport) + 1;
                                            }
                                        }
                                        else if (footerSupport.IsGroup(targetRow))
                                        {
                                            // Onto a group header in the same group: the rows go
                                            // to the first row after it. Onto a footer: they go to
                                            // the footer row itself.
                                            groupTarget = targetRow + 1;
                                        }
                                        else
                                        {
                                            groupTarget = targetRow;
                                        }
                                        inGroup = true;
                                    }
                                }

                                // Without a group adjustment, the target changes only when it maps
                                // to the same model row as the unbound new row and that new row is
                                // the last visible row.
                                if (inGroup || (sheet.GetModelRowFromViewRow(sheet.UnBoundNewRowIndex) == sheet.GetModelRowFromViewRow(targetRow) &&
                                    sheet.UnBoundNewRowIndex == (sheet.rowVisibleCount - 1)))
                                {
                                    int newRowTarget = inGroup ? groupTarget : sheet.UnBoundNewRowIndex;

                                    // With frozen rows and no segments, the panes are scanned,
                                    // including one past the pane count, until one ends on the
                                    // target row. The last pane examined stays in paneSegments.
                                    if (viewportIndex == -1 && paneSegments.Count == 0 && !inGroup)// frozen rows
                                    {
                                        int paneCount = GetRowPaneCount();
                                        for (int pane = 0; pane < paneCount + 1; pane++)
                                        {
                                            paneSegments = GetRowPane(pane, true);
                                            SheetSegment edgeRow = paneSegments.GetLastByOrigin(true);
                                            if (edgeRow.Index == sheet.GetModelRowFromViewRow(newRowTarget))
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    if (!inGroup)
                                    {
                                        // If paneSegments is still empty, the panes are searched
                                        // from the last down to the first non-empty one.
                                        if (paneSegments.Count == 0)
                                        {
                                            int lastPane = GetRowPaneCount();
                                            for (int pane = lastPane; pane >= 0; pane--)
                                            {
                                                var candidate = GetRowPane(pane, true);
                                                if (candidate.Count > 0)
                                                {
                                                    paneSegments = candidate;
                                                    break;
                                                }
                                            }
                                        }

                                        if (paneSegments.Count > 0)
                                        {
                                            // The rows must not land on the new row. If the pane
                                            // ends with it, the row before is used, or the
                                            // previous visible row when the pane holds only that
                                            // row.
                                            if (paneSegments[paneSegments.Count - 1].Index == sheet.UnBoundNewRowIndex)
                                            {
                                                if (paneSegments.Count >= 2)
                                                    target = paneSegments[paneSegments.Count - 2];
                                                else
                                                    target = new SheetSegment(this.FindVisibleRowBackward(sheet.UnBoundNewRowIndex - 1, false), 0, 0);
                                            }
                                            else
                                                target = paneSegments[paneSegments.Count - 1];
                                        }
                                        else
                                        {
                                            if (sheet.UnBoundNewRowIndex >= 0)
                                                target = new SheetSegment(this.FindVisibleRowBackward(sheet.UnBoundNewRowIndex - 1, false), 0, 0);
                                            else
                                                target = new SheetSegment(groupTarget, 0, 0);
                                        }
                                    }
                                    else
                                    {
                                        target = new SheetSegment(groupTarget, 0, 0);
                                    }
                                }
                            }
                            // The source rows from ColumnSplitIndex for FocusedRowIndex rows, and
                            // the whole target row, are checked for locked cells. HasRightInset
                            // plays the part HasColumnDragFocus plays for columns.
                            if ((rowWorksheet.SpreadBook.LegacyFlags & LegacyBehaviors.Protect) == 0 &&
                                ((GrapeCity.Spreadsheet.Worksheet)rowWorksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Strict && !HasRightInset &&
                                (sheet.IsAnyCellLocked(this.ColumnSplitIndex, 0, this.ColumnSplitIndex + this.FocusedRowIndex - 1, sheet.ColumnCount - 1)
                                    || sheet.IsAnyCellLocked(target.Index, 0, target.Index, sheet.ColumnCount - 1)))
                            {
                                moved = false;
                            }
                            else if (spread.RaiseRowDragMoveCompleting(this, this.ColumnSplitIndex, this.FocusedRowIndex, target.Index))
                            {
                                moved = false;
                            }
                            else if (this.UndoEnabled)
                            {
                                int sourceRow = this.ColumnSplitIndex;
                                FarPoint.Win.Spread.UndoRedo.RowMoveUndoAction moveAction = new FarPoint.Win.Spread.UndoRedo.RowMoveUndoAction(sheet, sourceRow, target.Index,
                                                                        this.FocusedRowIndex, this.moveSpans);
                                moveAction.Enabled = true;
                                moved = UndoManager.PerformUndoAction(moveAction);
                            }
                            else
                            {
                                // Dropping inside the dragged rows moves nothing.
                                if (target.Index >= this.ColumnSplitIndex && target.Index < (this.ColumnSplitIndex + this.FocusedRowIndex))
                                {
                                    moved = false;
                                }
                                else
                                {
                                    sheet.MoveRow(this.ColumnSplitIndex, target.Index, this.FocusedRowIndex, this.moveSpans);
                                    sheet.RefreshSpreadViews();
                                    int activeRow;
                                    // Moving down, the block's new first row is the target minus
                                    // the count plus one. For example, source 2, count 3 and
                                    // target 8 give active row 6. Moving up, it starts at the
                                    // target.
                                    if ((this.ColumnSplitIndex < target.Index))
                                    {
                                        activeRow = Math.Max(0, target.Index - this.FocusedRowIndex + 1);
                                    }
                                    else
                                    {
                                        activeRow = target.Index;
                                    }
                                    sheet.SetActiveCell(activeRow, 0);

                                    // Except in RowMode, the moved rows are selected as whole rows
                                    // when SelectionBlockFlags includes Rows.
                                    if ((sheet.EffectiveOperationMode != OperationMode.RowMode) &&
                                          (this.SelectionBlockFlags & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows)
                                    {
                                        sheet.AddSelection(activeRow, -1, this.FocusedRowIndex, -1);
                                    }

                                    moved = true;
                                    // Row headers are repainted starting one row above the target.
                                    InvalidateRowHeaderCells(target.Index - 1, -1, 3, -1);
                                }
                            }
                        }
                        catch (System.Exception exception)
                        {
                            // Errors are handled as in the column move. If the handler returns
                            // false, the exception is wrapped with the row-move message and
                            // rethrown.
                            if (!spread.RaiseEditError(this, false, EditError.General, this.ColumnSplitIndex, -1, exception.Message, exception, false))
                                throw new System.Exception(SpreadResources.Strings.GetString("RalraNo.RowMoveException"), exception);
                            moved = false;
                        }

                        // As with columns, the completed event is raised only for a successful
                        // direct move.
                        if (moved && !this.UndoEnabled)
                        {
                            spread.RaiseRowDragMoveCompleted(this, this.ColumnSplitIndex, this.FocusedRowIndex, target.Index);
                        }
                    }
                    // The drag image reference is cleared whether or not the move succeeded.
                    BackgroundImage = null;
                    if (!moved)
                    {
                        Invalidate();
                    }
                }

                // Still set after a row drag or a row-header selection. The selection is committed
                // and both row markers are cleared.
                if (this.ColumnSplitIndex != -1)
                {
                    InvalidateHoveredHeader();
                    CommitSelectionChange();

                    this.ColumnSplitIndex = -1;
                    this.pendingColumn = -1;
                }

                // RowSplitIndex is still set only when the column-drag branch above did not run. A
                // release on the group bar without columnDragging then ungroups that column.
                if (this.RowSplitIndex != -1)
                {
                    InvalidateHoveredHeader();
                    StopColumnSelecting();

                    var groupWorksheet = sheet.Worksheet;
                    if (GroupBarVisible && (layout.SelectionStart < e.Y) && (e.Y < layout.SelectionStart + GroupBarHeight)
                        && !columnDragging)
                    {
                        // ungroup
                        bool canUngroup = true;
                        // Ungrouping uses the whole-sheet lock test, with HasRightInset in place
                        // of HasColumnDragFocus.
                        if ((groupWorksheet.SpreadBook.LegacyFlags & LegacyBehaviors.Protect) == 0 &&
                            ((GrapeCity.Spreadsheet.Worksheet)groupWorksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Strict && !HasRightInset &&
                            sheet.IsAnyCellLocked(0, 0, sheet.RowCount - 1, sheet.ColumnCount - 1))
                        {
                            canUngroup = false;
                        }

                        if (canUngroup)
                        {
                            if (this.UndoEnabled) UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheet, RowSplitIndex, false, false, -1));
                            else
                            {
                                var ungroupAction = new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheet, RowSplitIndex, false, false, -1);
                                ungroupAction.PerformUndoAction(this);
                            }
                        }
                    }
                    // The column-drag markers are reset whether or not ungrouping took place.
                    this.columnDragging = false;
                    this.insertMarkerTarget = -2;
                    this.dragModelColumn = -1;

                    this.RowSplitIndex = -1;
                }

                // With EffectiveAllowEditOverflow, a left release can begin editing at once. This
                // happens only while the control has focus and no windowless object or child
                // control is active, and only when no filter-bar box is visible.
                if (sheet != null && EffectiveAllowEditOverflow)
                {
                    if (spread.ContainsFocus && spread.ActiveWindowlessObject == null && spread.ActiveChildControl == null)
                    {
                        if (FilterBarBox == null || !FilterBarBox.Visible)
                        {
                            int filterPane = layout.FindRowInViewport(e.X, e.Y);
                            // Outside the cell panes, a hit found by FindRowInViewport opens the
                            // filter-bar editor for the column under the pointer, unless
                            // filter-bar edit mode is already on.
                            if ((rowPane == -2 || columnPane == -2) && !FilterBarEditMode && filterPane != -2)
                            {
                                AxisBand filterColumn = sheet.IsColumnVisibleAvailable ? GetColumnSegmentByViewport(filterPane, e.X) : null;
                                if (filterColumn != null)
                                {
                                    ActivateFilterBarEditor(null, filterColumn.Index, filterPane, false);
                                }
                            }
                            else if (!sheet.NotesContainer.IsNoteEditing() && !this.EditMode
                                && GetCellRectangle(GetActiveRowPane(), GetActiveColumnPane(), sheet.ActiveRowIndex, sheet.ActiveColumnIndex) != Rectangle.Empty)
                            {
                                StartCellEditing(null, IsFormulaEditing3());
                            }
                        }
                    }
                }

                // Any auto-scroll timer started by dragging past an edge is stopped.
                if (this.scrollTimer != null)
                {
                    StopScrollTimer();
                }

                if (rowPane != -2 && columnPane != -2)
                {
                    // The reserved handler is taken from the control and cleared before use, so a
                    // press runs it at most once. When skipReservedMouse is set, IsInitialized is
                    // cleared instead of running it.
                    FarPoint.Win.Spread.CellType.IReservedMouseSupport reservedMouse = spread.reservedMouseSupport;
                    if (reservedMouse != null)
                    {
                        spread.StopTickTimer();
                        spread.reservedMouseSupport = null;

                        if (skipReservedMouse)
                        {
                            spread.IsInitialized = false;
                        }
                        else
                        {
                            this.HandleMouseDownAction(reservedMouse, sheet, rowPane, columnPane, e);
                        }
                    }
                    // Uses the value read before the drag states were ended. A hovered cell with a
                    // non-legacy threaded comment opens the comment editor.
                    if (!formulaHolding)
                    {
                        if ((this.HoverCellRow != -1) || (this.HoverCellColumn != -1))
                        {
                            // Only for data models without grouping, views without a parent view,
                            // and when the enhanced shape engine feature is on.
                            if (!(spread.ActiveSheet.DataModel is IGroupSupport)
                                && (this.parentView == null) && spread.Features.EnhancedShapeEngine)
                            {
                                GrapeCity.Spreadsheet.Worksheet commentSheet = sheet.Worksheet;
                                // Both hover coordinates must fall inside the worksheet's row and
                                // column counts, and comment storage must exist, before the cell
                                // is read.
                                if (((this.HoverCellRow < ((GrapeCity.Spreadsheet.WorksheetBase)commentSheet).RowCount) &&
                                      (this.HoverCellColumn < ((GrapeCity.Spreadsheet.WorksheetBase)commentSheet).ColumnCount)) && commentSheet.IsCommentStorageAvailable())
                                {
                                    GrapeCity.Spreadsheet.IRange cell = commentSheet.Cells[this.HoverCellRow, this.HoverCellColumn];
                                    GrapeCity.Spreadsheet.ICommentThreaded comment = cell.CommentThreaded;
                                    if (comment != null && !((GrapeCity.Spreadsheet.CommentBase)comment).IsLegacyComment())
                                    {
                                        ShowCommentEditor(rowPane, columnPane, this.HoverCellRow, this.HoverCellColumn, comment, false, false, false, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
