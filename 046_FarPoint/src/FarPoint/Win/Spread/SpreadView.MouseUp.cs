/*
 * Handles a mouse-button release on a spreadsheet view. A pending touch-strip request is resolved
 * first: the release point is hit-tested against cells, column headers, column footers and row
 * headers, and span anchors are resolved before the header, cell or touch-strip handlers are
 * called. The release then finishes a sheet-tab drag as a move or a copy, either through the undo
 * manager or directly. Next it is offered to the annotation, control, note, validation and drawing
 * containers, any of which can consume it. A release that belongs to another active view is
 * forwarded to that view. For the left button, the code ends whichever drag, selection or resize
 * mode is active, including column drops on the group bar and column or row drag-moves. Finally it
 * may restart editing, stop scrolling, dispatch a reserved mouse click or show a threaded comment
 * popup. Many instance fields carry state from mouse-down and mouse-move into this method, and
 * many are reset here.
 */
namespace FarPoint.Win.Spread
{
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, System.IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Runs a chain of stages, several of which return early. It can call itself on the root
        /// workbook's active view (see the forwarding near the end), so every stage before that
        /// point runs once on this view and again on the active view.
        /// </summary>
        internal void HandleMouseUp(System.Windows.Forms.MouseEventArgs a)
        {
            // The flag is consumed once. When it is set, this one release is ignored and the flag
            // is cleared, so the next release is handled normally.
            if (isMouseHandled)
            {
                isMouseHandled = false;
                return;
            }

            // The owning control is used throughout for capture, cursor, events and the reserved
            // mouse state.
            RalraNo spread = this.spreadControl;
            // These two fields are cleared before any early return below, so every release resets
            // them, even an ignored one.
            pendingClick = null;
            isEditingTab = false;

            // Hit tests on this layout return -2 when the point misses the area being tested. The
            // touch-strip block and the body-cell test after it both rely on that value.
            GridLayout2 headerRect = this.GetViewportLayout(true);

            // Touch strip opening
            if (ShouldFireTouchStripOpening)
            {
                // With no sheet, the whole release is abandoned here. ShouldFireTouchStripOpening
                // is then not reset, and none of the later stages run.
                SheetView sheet = this.GetSheetView();
                if (sheet == null)
                {
                    return;
                }

                // -2 matches the miss value of the layout hit tests. The assignments inside the if
                // conditions below overwrite these values as each area is tried in order: cell,
                // column header, column footer, row header.
                int row = -2;
                int column = -2;
                // Cell is the default. If there are no selections, the area stays Cell.
                TouchStripShowingArea area = TouchStripShowingArea.Cell;

                // Map selection status to TouchStripShowingArea value.
                var selections = this.activeSpreadView.GetSheetView().GetSelections();
                // A single selection decides the area directly. With several selections, they must
                // all map to the same area or the result falls back to Cell. For example, two
                // whole-column selections give Column, while one column selection and one row
                // selection give Cell. The selections are read from the active view's sheet, not
                // from the local sheet.
                if (selections.Length == 1)
                {
                    area = this.GetShowingAreaForRange(selections[0]);
                }
                else if (selections.Length > 1)
                {
                    // The first selection sets the candidate area, and the loop stops at the first
                    // selection that disagrees with it.
                    var firstSelection = selections[0];
                    area = this.GetShowingAreaForRange(firstSelection);
                    for (var i = 1; i < selections.Length; ++i)
                    {
                        var selection = selections[i];
                        var selectionArea = this.GetShowingAreaForRange(selection);
                        if (area != selectionArea)
                        {
                            area = TouchStripShowingArea.Cell;
                            break;
                        }
                    }
                }

                // Get cell at mouse position.
                if ((row = headerRect.FindRowOfCell(a.X, a.Y)) != -2 && (column = headerRect.FindColumnOfCell(a.X, a.Y)) != -2)
                {
                    // The mouse position is on a cell area.
                    bool allRowsAndColumns = sheet.Models.IsAnyColumnViewIndexSet() || sheet.Models.IsAnyRowViewIndexSet();
                    // Segments are looked up only when the sheet reports that row or column
                    // visibility is available. If either segment is missing, the code raises the
                    // touch strip directly instead of resolving a target cell. When any row or
                    // column view index is set, the span checks below are skipped and the cell
                    // under the pointer is used as it is.
                    BandRange rowInfo = sheet.IsRowVisibleAvailable ? FindRowPaneSegment(row, a.Y) : null;
                    ColumnSegment columnInfo = sheet.IsColumnVisibleAvailable ? FindColumnPaneSegment(column, a.X) : null;
                    // The span info is only computed when both kinds of visibility are available.
                    // Its Level and Depth are later used as a row and column.
                    CellSpanInfo cell = (sheet.IsRowVisibleAvailable && sheet.IsColumnVisibleAvailable) ? GetSpanRange(row, column, a.X, a.Y) : null;

                    if (rowInfo != null && columnInfo != null)
                    {
                        int targetRow, targetColumn;
                        // The span's Level and Depth become the target only when the span model
                        // confirms a span at that position. Otherwise the row segment's Origin and
                        // the column segment's Index are used.
                        if (!allRowsAndColumns && cell != null && sheet.SpanModel.Find(cell.Level, cell.Depth) != null)
                        {
                            targetRow = cell.Level;
                            targetColumn = cell.Depth;
                        }
                        else
                        {
                            targetRow = rowInfo.Origin;
                            targetColumn = columnInfo.Index;
                        }

                        // Get anchor of span cell.
                        if (!allRowsAndColumns)
                        {
                            // The target moves to the span's top-left cell only when the span
                            // starts on a different row and the preview row is hidden. A span that
                            // starts on the target row keeps the current target column.
                            var spanRange = sheet.SpanModel.Find(targetRow, targetColumn);
                            if (spanRange != null && spanRange.Row != targetRow && !sheet.PreviewRowInfo.Visible)
                            {
                                targetRow = spanRange.Row;
                                targetColumn = spanRange.Column;
                            }
                        }

                        // Receives both the raw hit (row, column) and the resolved target, so the
                        // handler can tell the pointer position apart from the span anchor.
                        this.HandleMouseDown(a, row, column, area, targetRow, targetColumn);
                    }
                    else
                    {
                        // Without both pane segments, no target cell can be resolved, so only the
                        // location and the computed area are passed on.
                        this.RaiseTouchStripOpening(a.Location, area);
                    }
                }
                else if ((column = headerRect.FindColumnInHeader(a.X, a.Y)) != -2)
                {
                    // The mouse position is on a column header.
                    BandRange rowInfo = null;
                    ColumnSegment columnInfo = null;
                    CellSpanInfo cell = null;
                    int targetRow = 0;
                    int targetColumn = 0;

                    // Cached state is reused only when the touch strip is neither selecting nor
                    // dragging and its RowIndex equals the header column that was hit. The cached
                    // ColumnIndex then serves as the target row and the cached Depth as the target
                    // column.
                    bool isCachedPos = (this.touchStripOpenState != null) &&
                        !this.touchStripOpenState.IsSelecting && !this.touchStripOpenState.IsDragging && (column == this.touchStripOpenState.RowIndex);
                    if (isCachedPos)
                    {
                        targetRow = this.touchStripOpenState.ColumnIndex;
                        targetColumn = this.touchStripOpenState.Depth;
                    }
                    else
                    {
                        // Without the cache, this branch looks up the row pane by Y alone and the
                        // column segment for the hit header column. It uses the header-specific
                        // span lookup.
                        rowInfo = this.FindRowPane(a.Y);
                        columnInfo = this.FindColumnPaneSegment(column, a.X);
                        cell = GetColumnSpanRangeForRow(column, a.X, a.Y);
                    }

                    // Without the cache, both pane lookups must succeed. Otherwise the release
                    // over the header does nothing further for the touch strip.
                    if (isCachedPos || (rowInfo != null && columnInfo != null))
                    {
                        // The span anchor is resolved only for fresh lookups. Cached targets are
                        // assumed to be resolved already.
                        if (!isCachedPos)
                        {
                            if (cell != null)
                            {
                                targetRow = cell.Level;
                                targetColumn = cell.Depth;
                            }
                            else
                            {
                                targetRow = rowInfo.Origin;
                                targetColumn = columnInfo.Index;
                            }

                            // Get anchor of span cell.
                            var spanRange = sheet.ColumnHeaderSpanModel.Find(targetRow, targetColumn);
                            if (spanRange != null && spanRange.Row != targetRow)
                            {
                                targetRow = spanRange.Row;
                                targetColumn = spanRange.Column;
                            }
                        }

                        // While SkipFooterInvalidation is false, the left button goes to
                        // HandleHeaderMouseDown and the right button goes to
                        // HandleHeaderMouseClick with the Column area. Any other button does
                        // nothing. While it is true, the touch strip is shown directly whatever
                        // the button.
                        if (!this.SkipFooterInvalidation)
                        {
                            if (a.Button == System.Windows.Forms.MouseButtons.Left)
                            {
                                // The row argument is the cached target row, or else
                                // rowInfo.Origin. rowInfo is non-null here because the guard above
                                // requires it whenever the cache is not used. The final true marks
                                // the header case, while the footer branch passes false.
                                this.HandleHeaderMouseDown(a.Location, column, targetColumn, area, true, isCachedPos ? targetRow : rowInfo.Origin, true);
                            }
                            else if (a.Button == System.Windows.Forms.MouseButtons.Right)
                            {
                                this.HandleHeaderMouseClick(a.Location, column, targetColumn, TouchStripShowingArea.Column, true, false, isCachedPos ? targetRow : rowInfo.Origin, true);
                            }
                        }
                        else
                        {
                            // Same arguments as the header handlers, but the strip is shown
                            // immediately.
                            spread.ShowTouchStrip(a.Location, column, targetColumn, area, true, isCachedPos ? targetRow : rowInfo.Origin, true);
                        }
                    }
                }
                else if ((column = headerRect.FindColumnInFooter(a.X, a.Y)) != -2)
                {
                    // The mouse position is on a column footer.
                    BandRange rowInfo = null;
                    ColumnSegment columnInfo = null;
                    CellSpanInfo cell = null;
                    int targetRow = 0;
                    int targetColumn = 0;

                    // The footer cache test differs from the header one: it requires IsDragging to
                    // be true rather than false. It still requires IsSelecting to be false and the
                    // column to match RowIndex.
                    bool isCachedPos = (this.touchStripOpenState != null) &&
                        !this.touchStripOpenState.IsSelecting && this.touchStripOpenState.IsDragging && (column == this.touchStripOpenState.RowIndex);
                    if (isCachedPos)
                    {
                        targetRow = this.touchStripOpenState.ColumnIndex;
                        targetColumn = this.touchStripOpenState.Depth;
                    }
                    else
                    {
                        // Footer hits use the resize-pane lookup for rows and the plain
                        // column-span lookup, instead of the header-specific lookups.
                        rowInfo = this.FindRowResizePane(a.Y);
                        columnInfo = this.FindColumnPaneSegment(column, a.X);
                        cell = GetColumnSpanRange(column, a.X, a.Y);
                    }

                    if (isCachedPos || (rowInfo != null && columnInfo != null))
                    {
                        if (!isCachedPos)
                        {
                            if (cell != null)
                            {
                                targetRow = cell.Level;
                                targetColumn = cell.Depth;
                            }
                            else
                            {
                                targetRow = rowInfo.Origin;
                                targetColumn = columnInfo.Index;
                            }

                            // Get anchor of span cell.
                            var spanRange = sheet.ColumnFooterSpanModel.Find(targetRow, targetColumn);
                            if (spanRange != null && spanRange.Row != targetRow)
                            {
                                targetRow = spanRange.Row;
                                targetColumn = spanRange.Column;
                            }
                        }

                        if (!this.SkipFooterInvalidation)
                        {
                            if (a.Button == System.Windows.Forms.MouseButtons.Left)
                            {
                                // Same dispatch as the header branch, except the final argument is
                                // false to mark a footer.
                                this.HandleHeaderMouseDown(a.Location, column, targetColumn, area, true, isCachedPos ? targetRow : rowInfo.Origin, false);
                            }
                            else if (a.Button == System.Windows.Forms.MouseButtons.Right)
                            {
                                this.HandleHeaderMouseClick(a.Location, column, targetColumn, TouchStripShowingArea.Column, true, false, isCachedPos ? targetRow : rowInfo.Origin, false);
                            }
                        }
                        else
                        {
                            spread.ShowTouchStrip(a.Location, column, targetColumn, area, true, isCachedPos ? targetRow : rowInfo.Origin, false);
                        }
                    }
                }
                else if ((row = headerRect.FindColumnInBody(a.X, a.Y)) != -2)
                {
                    // The mouse position is on a row header.
                    BandRange rowInfo = null;
                    ColumnSegment columnInfo = null;
                    CellSpanInfo cell = null;
                    int targetRow = 0;
                    int targetColumn = 0;

                    // The row-header cache applies only while the touch strip is selecting and its
                    // RowIndex equals the hit row.
                    bool isCachedPos = (this.touchStripOpenState != null) &&
                        this.touchStripOpenState.IsSelecting && (row == this.touchStripOpenState.RowIndex);
                    if (isCachedPos)
                    {
                        targetRow = this.touchStripOpenState.ColumnIndex;
                        targetColumn = this.touchStripOpenState.Depth;
                    }
                    else
                    {
                        // Rows use the segment under the pointer, and columns use the pane found
                        // by X alone. No span-anchor adjustment follows in this branch.
                        rowInfo = this.FindRowPaneSegment(row, a.Y);
                        columnInfo = this.FindColumnPane(a.X);
                        cell = GetRowSpanRange(row, a.X, a.Y);
                    }

                    if (isCachedPos || (rowInfo != null && columnInfo != null))
                    {
                        if (!isCachedPos)
                        {
                            if (cell != null)
                            {
                                targetRow = cell.Level;
                                targetColumn = cell.Depth;
                            }
                            else
                            {
                                targetRow = rowInfo.Origin;
                                targetColumn = columnInfo.Index;
                            }
                        }

                        // This branch tests IsResizing, whereas the column branches test
                        // SkipFooterInvalidation. The orientation flag passed is false and the
                        // area is Row.
                        if (!this.IsResizing)
                        {
                            if (a.Button == System.Windows.Forms.MouseButtons.Left)
                            {
                                // The extra index is the cached target column, or else
                                // columnInfo.Index.
                                this.HandleHeaderMouseDown(a.Location, row, targetRow, area, false, isCachedPos ? targetColumn : columnInfo.Index, true);
                            }
                            else if (a.Button == System.Windows.Forms.MouseButtons.Right)
                            {
                                this.HandleHeaderMouseClick(a.Location, row, targetRow, TouchStripShowingArea.Row, false, false, isCachedPos ? targetColumn : columnInfo.Index, true);
                            }
                        }
                        else
                        {
                            spread.ShowTouchStrip(a.Location, row, targetRow, area, false, isCachedPos ? targetColumn : columnInfo.Index, true);
                        }
                    }
                }
            }

            // Cleared after the touch-strip block whichever branch ran, so the request is handled
            // at most once. Only the missing-sheet return above skips this.
            ShouldFireTouchStripOpening = false;

            // A release inside the body-cell area is passed to the tab-strip handler, unless a
            // modeless form is open and form focus is not allowed. In that case the method stops.
            if (headerRect.ContainsBodyCell(a.X, a.Y))
            {
                if (IsModelessFormShowing && !this.isFormFocusAllowed)
                {
                    return;
                }

                this.OnTabStripMouseDown(a);
            }

            // These are reset for every release that gets this far, before the modeless-form check
            // below can return.
            this.canAddSheet = false;

            // Grippers are painted after the release only in touch status.
            this.touchSelectionGripperShouldBePainted = this.IsTouchStatus;
            this.touchResizeGripperShouldBePainted = this.IsTouchStatus;

            // Repeats the modeless-form block for releases outside the body area, so nothing after
            // this point runs while such a form holds focus.
            if (IsModelessFormShowing && !this.isFormFocusAllowed)
            {
                return;
            }

            // Drop
            this.hasMultiSelectRange = true;
            this.isDragging2 = this.isMouseDownHandled = false;

            // Ends a sheet-tab drag. Capture and tracking are released first. A No cursor marks a
            // drop position that is not allowed: in that case the move or copy is skipped, but the
            // cursor is still reset below.
            if (IsMouseTracking)
            {
                spread.Capture = false;
                IsMouseTracking = false;
                if (spread.Cursor != System.Windows.Forms.Cursors.No)
                {
                    TabLayoutMap rectArray = this.GetDrawingLayer();
                    // When an insert tab is shown, it is the last bar. It is left out of the count
                    // so it is never used as a drop target.
                    int tabCount = this.TabStripInsertTab ? rectArray.CountOfBars - 1 : rectArray.CountOfBars;
                    // A copy is made only when Control is the sole modifier held at release time.
                    bool copy = (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control);

                    // A drop before a real tab targets that tab's sheet index, and a drop past the
                    // last real tab targets one more than the last sheet index. For example, with
                    // tabs for sheets 0 to 3 and dropTabIndex 4, the target is 3 + 1 = 4.
                    int targetIndex = this.dropTabIndex < tabCount ?
                         rectArray.GetBarRing(this.dropTabIndex).SheetIndex : rectArray.GetBarRing(tabCount - 1).SheetIndex + 1;

                    // For a move, taking the source out first shifts later sheets down by one, so
                    // targets after the source are reduced. For example, source 1 dropped before
                    // sheet 3 becomes target 2. A copy removes nothing, so no adjustment is made.
                    if (!copy && targetIndex > dragSourceTab)
                    {
                        targetIndex--;
                    }

                    // A move back to the same index is skipped, while a copy always proceeds.
                    if (dragSourceTab != targetIndex || copy)
                    {
                        // Collects every tab-selected sheet in index order. More than one entry
                        // switches to the group form of the move or copy.
                        System.Collections.Generic.List<int> indexList = new System.Collections.Generic.List<int>();
                        for (int i = 0, count = this.sheetViews.Count; i < count; i++)
                        {
                            if (((GrapeCity.Spreadsheet.Worksheet)this.sheetViews[i].Worksheet).View.TabSelected)
                            {
                                indexList.Add(i);
                            }
                        }
                        // With undo enabled, the undo actions receive the adjusted targetIndex.
                        // The direct path below works from the raw dropTabIndex instead.
                        if (AllowUndoInternal)
                        {

                            if (indexList.Count > 1)
                            {
                                if (copy)
                                {
                                    UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.SheetTabDragDropCopyUndoAction(indexList.ToArray(), targetIndex));
                                }
                                else
                                {
                                    UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.SheetTabDragDropUndoAction(indexList.ToArray(), targetIndex));
                                }
                            }
                            else
                            {
                                if (copy)
                                {
                                    UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.SheetTabDragDropCopyUndoAction(dragSourceTab, targetIndex));
                                }
                                else
                                {
                                    UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.SheetTabDragDropUndoAction(dragSourceTab, targetIndex));
                                }
                            }
                        }
                        else
                        {
                            if (copy)
                            {
                                if (indexList.Count > 1)
                                {
                                    // Every selected sheet is copied to the same dropIndex,
                                    // walking from last to first. When each copy is inserted at
                                    // that index, this order leaves the copies in their original
                                    // relative order. After the copies, the sheet at dropIndex is
                                    // activated.
                                    int[] indices = indexList.ToArray();
                                    int dropIndex = this.dropTabIndex;
                                    int selectedCount = indices.Length;

                                    SheetView[] selectedSheets = new SheetView[selectedCount];
                                    for (int i = 0; i < selectedCount; i++)
                                    {
                                        selectedSheets[i] = this.Sheets[indices[i]];
                                    }

                                    for (int i = selectedCount - 1; i >= 0; i--)
                                    {
                                        ((GrapeCity.Spreadsheet.ISheet)selectedSheets[i].Worksheet).Copy(dropIndex);
                                    }
                                }
                                else
                                {
                                    ((GrapeCity.Spreadsheet.ISheet)this.Sheets[dragSourceTab].Worksheet).Copy(this.dropTabIndex);
                                }
                                ((GrapeCity.Spreadsheet.Worksheet)this.Sheets[this.dropTabIndex].Worksheet).Activate();
                            }
                            else
                            {
                                if (indexList.Count > 1)
                                {
                                    int[] indices = indexList.ToArray();
                                    int dropIndex = this.dropTabIndex;
                                    int selectedCount = indices.Length;

                                    SheetView[] selectedSheets = new SheetView[selectedCount];
                                    // splitIndex is the position in the selection of the first
                                    // sheet at or after the drop point. If every selected sheet
                                    // lies before the drop point, it becomes selectedCount. For
                                    // example, indices [0, 2, 5] with dropIndex 3 give splitIndex
                                    // 2.
                                    int splitIndex = -1;
                                    bool allBefore = true;
                                    for (int i = 0; i < selectedCount; i++)
                                    {
                                        selectedSheets[i] = this.Sheets[indices[i]];
                                        if (allBefore && indices[i] >= dropIndex)
                                        {
                                            splitIndex = i;
                                            allBefore = false;
                                        }
                                    }

                                    if (splitIndex < 0)
                                    {
                                        splitIndex = selectedCount;
                                    }

                                    // Sheets at or after the drop point are moved to dropIndex
                                    // from last to first. IndexOf is queried again on each pass
                                    // because earlier moves change positions.
                                    for (int i = selectedCount - 1; i >= splitIndex; i--)
                                    {
                                        int modelindex = this.Sheets.IndexOf(selectedSheets[i]);
                                        this.Sheets.Move(modelindex, dropIndex);
                                    }

                                    // Sheets before the drop point are placed at dropIndex when
                                    // all selected sheets were before it, and at dropIndex - 1
                                    // otherwise. In the example [0, 2, 5] with dropIndex 3, the
                                    // target is 2.
                                    int targetModelIndex = allBefore ? dropIndex : dropIndex - 1;
                                    for (int i = 0; i < splitIndex; i++)
                                    {
                                        int modelindex = this.Sheets.IndexOf(selectedSheets[i]);
                                        this.Sheets.Move(modelindex, targetModelIndex);
                                    }
                                }
                                else
                                {
                                    // A single-sheet move goes through the sheet-view collection
                                    // using the raw tab indices.
                                    this.sheetViews.Move(dragSourceTab, this.dropTabIndex);
                                }
                                // The moved sheet becomes active at the drop index, and volatile
                                // cells are refreshed because sheet order changed.
                                this.ActiveSheetIndex = this.dropTabIndex;
                                this.Owner.RefreshVolatileCells();
                            }

                            // The drag-moved event is raised only on the direct path, for both
                            // copy and move, with the source and the adjusted target.
                            Owner.RaiseSheetDragMoved(dragSourceTab, targetIndex);
                        }

                        // Runs only when a move or copy actually happened. Tab visibility and
                        // invalidation follow for any allowed drop.
                        InvalidateSheetLayout();
                    }
                    InvalidateAndEnsureTabVisible();
                }

                // Always restored after a tab drag, whether or not the drop was allowed.
                spread.Cursor = System.Windows.Forms.Cursors.Default;
                CurrentCursor = null;
            }

            SheetView sheetView_My;
            sheetView_My = GetSheetView();

            // Touch status or selection-border painting needs the workbook's selection paint
            // refreshed after a release, and the hovered header repainted.
            if (IsTouchStatus || PaintSelectionBorder)
            {
                this.GetActiveWorkbook().RefreshSelectionPaint();
                this.InvalidateHoveredHeader();
            }

            // A fresh layout is taken because the tab drop above may have changed the sheet. pane1
            // and pane2 are the row-pane and column-pane indices under the pointer, or -2 when the
            // pointer is outside the cell panes.
            GridLayout2 viewportLayout = this.GetViewportLayout(true);
            int pane1 = viewportLayout.FindRowOfCell(a.X, a.Y);
            int pane2 = viewportLayout.FindColumnOfCell(a.X, a.Y);
            // Stays false unless a column or row drag-move below succeeds. It controls the
            // invalidation and the completed events.
            bool moveSucceeded = false;

            // The release is offered in turn to annotation shapes, the control container, the
            // notes container, the data-validation note and the drawing container. Each one after
            // the annotation handler can end processing by setting MouseProcessingSkipped.
            if (sheetView_My != null)
            {
                ShapeEditor spreadToSheetViewerDragDrop;
                spreadToSheetViewerDragDrop = spread.AnnotationHandler;
                // Annotation shapes get the release when it lands in a cell pane, or when
                // annotating (pen) is in progress anywhere. A true return means the release was
                // consumed.
                if ((pane1 != -2 && pane2 != -2) || spreadToSheetViewerDragDrop.CurrentInteraction == ShapeInteraction.Annotating)
                {
                    // Annotation shapes get the release when it lands in a cell pane, or at any
                    // position while annotating is in progress. A true return means the release
                    // was consumed.
                    if (spreadToSheetViewerDragDrop.HandleMouseAction(this, pane1, pane2, sheetView_My.Worksheet, a))
                    {
                        return;
                    }
                }
                else if (spreadToSheetViewerDragDrop.AllowsRotate || spreadToSheetViewerDragDrop.HasHoverObject)
                {
                    // Outside the cell panes, the release still goes to the shape editor's
                    // mouse-down handler when rotation is allowed or an object is hovered. A true
                    // return stops processing.
                    if (spreadToSheetViewerDragDrop.HandleMouseDown(this, sheetView_My.Worksheet, a))
                    {
                        return;
                    }
                }

                // Runs a group-bar hit test when the pointer is strictly inside the group-bar
                // band, which lies between PendingRow and PendingRow plus GroupBarHeight, and no
                // column is being dragged to the group bar.
                if (!columnGroupBar && GroupBarVisible && (a.Y < GroupBarHeight + viewportLayout.PendingRow && a.Y > viewportLayout.PendingRow))
                {
                    this.ProcessGroupBarHitTest(a);
                }

                if (sheetView_My.ControlContainer != null)
                {
                    // Offsets are updated only when the pointer is over a cell pane. Otherwise the
                    // container keeps its previous offsets.
                    if (pane1 != -2 && pane2 != -2)
                    {
                        sheetView_My.ControlContainer.XOffset = this.GetViewportX(pane2);
                        sheetView_My.ControlContainer.YOffset = this.GetViewportY(pane1);
                    }
                    sheetView_My.ControlContainer.DoMouseUp(spread, a);
                    if (spread.MouseProcessingSkipped)
                    {
                        return;
                    }
                }

                if (sheetView_My.NotesContainer != null)
                {
                    // In touch status over a cell pane, notes use that pane's origin. In every
                    // other case they use pane 0, so note hit-testing matches where the notes are
                    // drawn.
                    if (this.IsTouchStatus && pane1 != -2 && pane2 != -2)
                    {
                        sheetView_My.NotesContainer.XOffset = this.GetViewportX(pane2);
                        sheetView_My.NotesContainer.YOffset = this.GetViewportY(pane1);
                    }
                    else
                    {
                        sheetView_My.NotesContainer.XOffset = this.GetViewportX(0);
                        sheetView_My.NotesContainer.YOffset = this.GetViewportY(0);
                    }

                    sheetView_My.NotesContainer.DoMouseUp(spread, a);
                    // If the mouse is still captured and a cell note is the active windowless
                    // object, an extra move is sent so the note can finish its drag state at the
                    // release point.
                    if (spread.Capture && ((IWindowlessChildSupport)spread).ActiveWindowlessObject is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)
                    {
                        FarPoint.Win.Spread.DrawingSpace.PSObject pso = (FarPoint.Win.Spread.DrawingSpace.PSObject)((IWindowlessChildSupport)spread).ActiveWindowlessObject;
                        pso.DoMouseMove(pso, a);
                    }

                    if (spread.MouseProcessingSkipped)
                    {
                        return;
                    }
                }

                // The validation note cannot stop processing here; the drawing container is still
                // reached.
                if (sheetView_My.dataValidationNote != null)
                {
                    sheetView_My.dataValidationNote.DoMouseUp(spread, a);
                }
                FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer drawingContainer;
                drawingContainer = sheetView_My.DrawingContainer;
                if (drawingContainer != null)
                {
                    // Before dispatching, the drawing container is told which pane the pointer is
                    // in, that pane's origin and its visible row and column range, so shape
                    // hit-tests use the right coordinates.
                    if (pane1 != -2 && pane2 != -2)
                    {
                        drawingContainer.RowPane = pane1;
                        drawingContainer.ColumnPane = pane2;
                        drawingContainer.XOffset = this.GetViewportX(pane2);
                        drawingContainer.YOffset = this.GetViewportY(pane1);
                        drawingContainer.SetViewport(this.GetViewportLeftColumn(pane2),
                            this.GetViewportTopRow(pane1),
                            this.GetViewportRightColumn(pane2),
                            this.GetViewportBottomRow(pane1),
                            this.GetViewportTopOffset(pane1),
                            this.GetViewportLeftOffset(pane2));
                    }
                    drawingContainer.DoMouseUp(spread, a);
                    // Capture is read after DoMouseUp, so it reflects what the shapes did with the
                    // release.
                    bool cap = spread.Capture;
                    if (cap || this.IsTouchStatus)
                    {
                        if (((IWindowlessChildSupport)spread).ActiveWindowlessObject is FarPoint.Win.Spread.DrawingSpace.PSObject)
                        {
                            FarPoint.Win.Spread.DrawingSpace.PSObject pso = (FarPoint.Win.Spread.DrawingSpace.PSObject)((IWindowlessChildSupport)spread).ActiveWindowlessObject;
                            // A captured object, or a resizing object in touch status, gets a
                            // final move at the release point.
                            if (cap || (this.IsTouchStatus && pso.Resizing))
                            {
                                pso.DoMouseMove(pso, a);
                            }
                        }
                    }

                    if (spread.MouseProcessingSkipped)
                    {
                        return;
                    }
                }

                // While the row filter's input is visible, the release is left to that input.
                if ((sheetView_My.RowFilter != null) && (this.InputState != null) && (this.InputState.IsVisible))
                {
                    return;
                }
            }

            // A release that belongs to another active view is handled there, and this view stops.
            // This is the recursive call noted at the top of the method.
            SpreadView activeView = GetRootWorkbook().activeSpreadView;
            if (activeView != null && (object)activeView != this)
            {
                activeView.HandleMouseUp(a);
                return;
            }

            // Recorded before the modes below end, because ending a formula selection can change
            // it. It controls the comment popup at the end.
            bool isFormulaHolding = IsFormulaHolding;

            // Everything from here on applies to the left button only.
            if (a.Button == System.Windows.Forms.MouseButtons.Left)
            {
                bool isInsertingLink = false;
                HandleRangeGroupHit(a.X, a.Y, true, null);
                // Only the first matching mode in this chain is ended. The resize and selection
                // chain that follows is tested independently.
                if (this.isInitialized2)
                {
                    this.StopFormulaCellRangeResizing();
                }
                else if (this.IsMovingRange)
                {
                    this.StopFormulaCellRangeMoving();
                }
                else if (this.IsFormulaInputActive)
                {
                    this.FinishFormulaSelection();
                }
                else if (this.IsChartUpdating)
                {
                    this.ApplyChartIndicatorChanges();
                }
                else if (this.IsChartDragging)
                {
                    this.FinishChartIndicatorEdit();
                }
                else if (this.isMouseCaptured)
                {
                    this.EndSelectionDrag();
                }

                // A second chain, where again only the first active state is ended. The column
                // group-bar and column-indicator branches are part of it.
                if (this.IsResizing)
                {
                    this.CommitRowResize();
                }
                else if (this.isMouseRangeSelecting)
                {
                    this.InvalidateHoveredHeader();
                    this.CommitSelectionChange();
                }
                else if (this.SkipFooterInvalidation)
                {
                    this.StopColumnResizing();
                }
                else if (this.columnSelecting)
                {
                    this.InvalidateHoveredHeader();
                    this.StopColumnSelecting();
                }
                else if (this.cellSelecting)
                {
                    this.StopCellSelecting();
                    // After a cell selection ends with a reserved mouse action pending, the last
                    // selection range is checked. A multi-cell range that is not exactly covered
                    // by a merged cell anchored at its top-left sets isInsertingLink. That flag
                    // later blocks the reserved click.
                    if (spread.ReservedMouseSupport != null)
                    {
                        var sm = sheetView_My.SelectionModel;
                        int count = sm.Count;
                        if (count > 0)
                        {
                            var range0 = sm[count - 1];
                            // For example, B2:C3 with B2:C3 merged is not flagged, while B2:C3
                            // with no merge is flagged. A single cell is never flagged.
                            if ((range0.RowCount > 1 || range0.ColumnCount > 1) &&
                                !(((GrapeCity.Spreadsheet.LayoutManager)sheetView_My.Worksheet.Layout).FindMergedCell(range0.Row, range0.Column, out GrapeCity.Spreadsheet.Reference mergedCell) &&
                                mergedCell.Row == range0.Row &&
                                mergedCell.Column == range0.Column &&
                                mergedCell.RowCount >= range0.RowCount &&
                                mergedCell.ColumnCount >= range0.ColumnCount))
                            {
                                isInsertingLink = true;
                            }
                        }
                    }
                }
                else if (this.isDragDropActive)
                {
                    this.StopDragDropping();
                }
                else if (this.isCellEditLocked)
                {
                    this.StopDragFilling();
                }
                else if (this.isClipboardBusy)
                {
                    this.StopTableResizing();
                }
                else if (this.isDraggingViewport)
                {
                    this.EndResizeDrag();
                }
                else if (this.isDragging)
                {
                    this.EndSplitDrag();
                }
                else if (this.isResizingRow)
                {
                    this.EndTabSplitDrag();
                }
                else if (this.buttonPressed)
                {
                    this.EndTabButtonPress();
                }
                else if (this.columnGroupBar)
                {
                    // The column group-bar drag ends here. The flags and capture are released
                    // first, so they are reset even when the drop is refused below.
                    columnGroupBar = false; headerPaintingDisabled = false; this.Owner.Capture = false;

                    var worksheet = sheetView_My.Worksheet;

                    // Without the Protect legacy bit, the sheet must be unlocked for Sort.
                    // Otherwise the drop does nothing except the cleanup at the end of this
                    // branch.
                    if ((worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0 &&
                        !IsSheetUnlockedFor(worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Sort))
                    {
                        moveSucceeded = false;
                    }
                    else if (GroupBarVisible && (a.Y < viewportLayout.PendingRow + GroupBarHeight))
                    {
                        // The drop inside the group bar is refused only when all of these hold:
                        // the Protect bit is clear, the sheet is protected, column moves are not
                        // allowed, and the sheet has any locked cell.
                        if ((
                            (worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0 &&
                            ((GrapeCity.Spreadsheet.Worksheet)worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None &&
                            !this.AllowColumnMoveInternal
                            ) &&
                            sheetView_My.HasLockedCells(0, 0, sheetView_My.RowCount - 1, sheetView_My.ColumnCount - 1))
                        {
                            moveSucceeded = false;
                        }
                        else
                        {
                            var dataModel = sheetView_My.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;

                            // Runs when the column being dragged started from the group bar.
                            // Ungrouping happens only when grouping info exists and the clicked
                            // column's model column differs from that of groupSortColumn.
                            if (InputMapHelper)
                            {
                                // UnGroup a column
                                if (dataModel != null)
                                {
                                    SortInfo[] sortInfo = dataModel.SortInfo;
                                    if (sortInfo != null && sortInfo.Length != 0)
                                    {
                                        int viewColIndex = sheetView_My.GetModelColumnFromViewColumn(clickedViewColumn);
                                        int viewColEnd = groupSortColumn;
                                        if (viewColIndex != sheetView_My.GetModelColumnFromViewColumn(viewColEnd))
                                        {
                                            // Shape-bound adjustment and the moving flag are both
                                            // forced on during the group change. The finally block
                                            // restores their saved values even if the action
                                            // throws.
                                            bool savedShapeFlag = sheetView_My.DrawingContainer.isAdjustingShapeBounds;
                                            sheetView_My.DrawingContainer.isAdjustingShapeBounds = true;
                                            bool isBatchUpdate = sheetView_My.isMovingRange;
                                            sheetView_My.isMovingRange = true;
                                            try
                                            {
                                                if (this.AllowUndoInternal)
                                                {
                                                    UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheetView_My, clickedViewColumn, true, true, viewColEnd));
                                                }
                                                else
                                                {
                                                    FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction groupAction = new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheetView_My, clickedViewColumn, true, true, viewColEnd);
                                                    groupAction.PerformUndoAction(this);
                                                }
                                                // Clears the clicked column so the clickedViewColumn
                                                // cleanup block further down does not act on it
                                                // again.
                                                clickedViewColumn = -1;
                                            }
                                            finally
                                            {
                                                sheetView_My.isMovingRange = isBatchUpdate;
                                                sheetView_My.DrawingContainer.isAdjustingShapeBounds = savedShapeFlag;
                                                if (sheetView_My.AutoUpdateNotes)
                                                {
                                                    sheetView_My.UpdateNotes(-1, -1);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            else if (sheetView_My.AllowGroup)
                            {
                                // flag0 starts true and is never set back to true inside the loop.
                                // Once one column fails or is already grouped, none of the later
                                // columns are grouped and the view is invalidated on each
                                // remaining pass.
                                bool flag0 = true;    // ok to set group
                                SortInfo[] sortInfo = null;
                                int sortInfoCount = 0;
                                int fromCol = clickedViewColumn;

                                // Layout is suspended for the whole loop, and the finally block
                                // resumes it and restores the moving flag even on failure.
                                this.Owner.SuspendLayout();
                                bool wasPendingUpdate = sheetView_My.isMovingRange;
                                sheetView_My.isMovingRange = true;
                                try
                                {
                                    // Processes columnPaneWidth consecutive view columns starting
                                    // at the clicked one. For example, clicked column 4 with width
                                    // 2 processes columns 4 and 5.
                                    for (int i = fromCol; i < fromCol + columnPaneWidth; i++)
                                    {
                                        int viewIndex = i;
                                        dataModel = sheetView_My.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
                                        if (dataModel != null)
                                        {
                                            sortInfo = dataModel.SortInfo;
                                        }

                                        if (sortInfo != null)
                                        {
                                            sortInfoCount = sortInfo.Length;
                                            for (int index = 0; index < sortInfoCount; index++)
                                            {
                                                // A column whose model column is already in the sort
                                                // info is already grouped, so grouping stops.
                                                if (sortInfo[index].Index == sheetView_My.GetModelColumnFromViewColumn(viewIndex))
                                                {
                                                    flag0 = false;
                                                    break;
                                                }
                                            }
                                        }

                                        if (flag0)
                                        {
                                            // With undo enabled, the group action runs without the
                                            // GroupMaximumLevel check. The direct path checks the
                                            // current group count against that limit first.
                                            if (this.AllowUndoInternal)
                                            {
                                                flag0 = UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheetView_My, viewIndex, (sortInfoCount > 0), false, groupSortColumn));
                                            }
                                            else if (sortInfoCount < this.GroupMaximumLevel)
                                            {
                                                FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction groupAction = new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheetView_My, viewIndex, (sortInfoCount > 0), false, groupSortColumn);
                                                flag0 = groupAction.PerformUndoAction(this);
                                            }
                                            else
                                            {
                                                flag0 = false;
                                                // When the limit is reached, an error is raised
                                                // through the owner with a message naming the
                                                // current group count.
                                                this.Owner.RaiseErrorWithDefaults(this, false, (EditError)0, -1, viewIndex, "You can only group " + sortInfoCount.ToString() + " columns.", null, false);
                                            }
                                        }

                                        if (!flag0)
                                        {
                                            Invalidate();
                                        }
                                    }
                                }
                                finally
                                {
                                    Owner.ResumeLayout();
                                    sheetView_My.isMovingRange = wasPendingUpdate;
                                    // Notes are refreshed only when grouping did not fail.
                                    if (flag0 && sheetView_My.AutoUpdateNotes)
                                    {
                                        sheetView_My.UpdateNotes(-1, -1);
                                    }
                                }

                            }
                        }
                    }

                    else if (!GroupBarVisible || (a.Y > GroupBarHeight + viewportLayout.PendingRow))
                    {
                        // A drop below the group bar, or any drop when the bar is hidden, is a
                        // column move. When the drag came from the group bar, the column is first
                        // ungrouped as an intermediate undo step.
                        int num;
                        bool isLocked = false;

                        if (this.InputMapHelper) // UnGroup a column
                        {
                            if ((
                                (worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0 &&
                                ((GrapeCity.Spreadsheet.Worksheet)worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None &&
                                !this.AllowColumnMoveInternal) && sheetView_My.HasLockedCells(0, 0, sheetView_My.RowCount - 1, sheetView_My.ColumnCount - 1)
                                )
                            {
                                // The sheet is protected against the move, so the move block below
                                // is skipped entirely.
                                isLocked = true;
                            }
                            else
                            {
                                bool isBatchUpdate = sheetView_My.isMovingRange;
                                sheetView_My.isMovingRange = true;
                                try
                                {
                                    if (this.AllowUndoInternal)
                                    {
                                        // Marked as an intermediate step so the move below can
                                        // follow it as part of the same user gesture.
                                        FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction intermediateAction = new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheetView_My, clickedViewColumn, false, this.InputMapHelper, groupSortColumn);
                                        intermediateAction.IsIntermediateStep = true;
                                        UndoManager.PerformUndoAction(intermediateAction);
                                    }
                                    else
                                    {
                                        FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction intermediateAction = new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheetView_My, clickedViewColumn, false, this.InputMapHelper, groupSortColumn);
                                        intermediateAction.IsIntermediateStep = true;
                                        intermediateAction.PerformUndoAction(this);
                                        // Volatile cells are refreshed directly here only on the
                                        // non-undo path.
                                        Owner.RefreshVolatileCells();
                                    }
                                }
                                finally
                                {
                                    sheetView_My.isMovingRange = isBatchUpdate;
                                    if (sheetView_My.AutoUpdateNotes)
                                    {
                                        sheetView_My.UpdateNotes(-1, -1);
                                    }
                                }
                            }
                        }

                        if (!isLocked)
                        {
                            // A clicked column of -1 means nothing was moved. The snapshot is
                            // disposed and the helper flag is cleared, and the method returns
                            // before the shared cleanup and everything after it.
                            if (clickedViewColumn == -1)   // nothing has been moved
                            {
                                if (snapshot != null)
                                {
                                    snapshot.Dispose();
                                    snapshot = null;
                                }

                                InputMapHelper = false;
                                return;
                            }

                            // The destination segment is resolved in this order: the segment under
                            // the pointer, then the last segment of that pane, then column 0 when
                            // the pane index is -1, then the last column of the last viewport, and
                            // finally a bare segment for the last column.
                            num = FindColumnViewportAt(a.X);

                            ColumnSegment columnViewportInfo = this.FindColumnPaneSegment(num, a.X);

                            if (columnViewportInfo == null)
                            {
                                ColumnSegmentList columnViewport = this.GetColumnPane(num, true);
                                if (columnViewport != null && columnViewport.Count > 0)
                                {
                                    columnViewportInfo = columnViewport[columnViewport.Count - 1];
                                }
                                else if (num == -1)
                                {
                                    columnViewportInfo = new ColumnSegment(0, 0, 0);
                                }
                                else
                                {
                                    columnViewportInfo = this.GetColumnPaneSegment(this.GetColumnViewportCount() - 1, sheetView_My.ColumnCount - 1);
                                    if (columnViewportInfo == null)
                                    {
                                        columnViewportInfo = new ColumnSegment(sheetView_My.ColumnCount - 1, 0, 0);
                                    }
                                }
                            }
                            try
                            {
                                // The move is refused on a protected sheet without column-move
                                // rights when any locked cell exists in either the moved block
                                // (clickedViewColumn through clickedViewColumn + columnPaneWidth -
                                // 1) or the destination column.
                                if ((
                                    (worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0 &&
                                    ((GrapeCity.Spreadsheet.Worksheet)worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None &&
                                    !this.AllowColumnMoveInternal) &&
                                    (sheetView_My.HasLockedCells(0, clickedViewColumn, sheetView_My.RowCount - 1, clickedViewColumn + columnPaneWidth - 1) ||
                                    sheetView_My.HasLockedCells(0, columnViewportInfo.Index, sheetView_My.RowCount - 1, columnViewportInfo.Index))
                                    )
                                {
                                    moveSucceeded = false;
                                }
                                else if (spread.RaiseColumnDragMoveCompleting(this, clickedViewColumn, columnPaneWidth, columnViewportInfo.Index))
                                {
                                    moveSucceeded = false;
                                }
                                else
                                {
                                    bool isInPivotTable = false;
                                    var tables = ((GrapeCity.Spreadsheet.IWorksheet)worksheet).PivotTables;
                                    // Only the clicked column is compared against each pivot
                                    // table's column span. A hit cancels the move.
                                    for (int i = 0; i < tables.Count; i++)
                                    {
                                        var table = tables[i];
                                        var range = table.TableRange2;
                                        if (range.Column <= clickedViewColumn && range.Column2 >= clickedViewColumn)
                                        {
                                            isInPivotTable = true;
                                            break;
                                        }
                                    }

                                    if (isInPivotTable)
                                    {
                                        moveSucceeded = false;
                                    }
                                    else
                                    {
                                        // Paired with the ResumeLayout at the end of this block.
                                        // The catch below resumes layout too, because an exception
                                        // skips that call.
                                        Owner.SuspendLayout();
                                        if (AllowUndoInternal)
                                        {
                                            // When l3 is set, no move is performed and
                                            // moveSucceeded stays false.
                                            if (!l3)
                                            {
                                                FarPoint.Win.Spread.UndoRedo.ColumnMoveUndoAction columnMoveUndoAction = new FarPoint.Win.Spread.UndoRedo.ColumnMoveUndoAction(sheetView_My, clickedViewColumn, columnViewportInfo.Index, columnPaneWidth, g7);
                                                columnMoveUndoAction.IsIntermediateStep = true;
                                                moveSucceeded = UndoManager.PerformUndoAction(columnMoveUndoAction);
                                            }
                                        }
                                        else
                                        {
                                            // No move needed when the column is dragged to original position,
                                            // so just cancel processing.
                                            if (columnViewportInfo.Index >= clickedViewColumn && columnViewportInfo.Index < clickedViewColumn + columnPaneWidth)
                                            {
                                                // A drop inside the block's own span is treated as
                                                // no move.
                                                moveSucceeded = false;
                                            }
                                            else
                                            {
                                                if (!l3)
                                                {
                                                    sheetView_My.MoveColumnsInternal(clickedViewColumn, columnViewportInfo.Index, columnPaneWidth, g7, true, true, true);
                                                    // After a move to the right, the active column is
                                                    // the destination minus the width plus 1, clamped to
                                                    // 0. For example, columns 2 and 3 (width 2) dropped
                                                    // on column 6 give 5. After a move to the left, it
                                                    // is the destination itself.
                                                    int activeColumn = System.Math.Max(0, columnViewportInfo.Index - columnPaneWidth + 1);
                                                    if (clickedViewColumn < columnViewportInfo.Index)
                                                    {
                                                        activeColumn = System.Math.Max(0, columnViewportInfo.Index - columnPaneWidth + 1);
                                                    }
                                                    else
                                                    {
                                                        activeColumn = columnViewportInfo.Index;
                                                    }

                                                    sheetView_My.SetActiveCell(0, activeColumn);
                                                    // The moved columns are reselected only in Normal or
                                                    // ReadOnly mode and only when column block selection
                                                    // is enabled.
                                                    if (sheetView_My.OperationModeInternal == OperationMode.Normal || sheetView_My.OperationModeInternal == OperationMode.ReadOnly)
                                                    {
                                                        if ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns)
                                                        {
                                                            sheetView_My.AddSelection(-1, activeColumn, -1, columnPaneWidth);
                                                        }
                                                    }
                                                    moveSucceeded = true;
                                                    // Repaints two header columns and two filter-bar
                                                    // columns starting at the destination.
                                                    InvalidateColumnHeaderCells(-1, columnViewportInfo.Index, -1, 2);
                                                    this.InvalidateFilterBar(columnViewportInfo.Index, 2);
                                                }
                                            }
                                        }
                                        Owner.ResumeLayout();
                                    }
                                }
                            }
                            catch (System.Exception e)
                            {
                                this.Owner.ResumeLayout();
                                // If the error event reports the error as unhandled, the exception
                                // is rethrown wrapped with a resource message. Otherwise the move
                                // is simply treated as failed.
                                if (!(spread.RaiseErrorWithDefaults(this, false, 0, -1, clickedViewColumn, e.Message, e, false)))
                                {
                                    throw new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.ColumnMoveException"), e);
                                }
                                moveSucceeded = false;
                            }

                            // The completed event is raised here only on the direct path.
                            if (moveSucceeded && !AllowUndoInternal)
                            {
                                spread.RaiseColumnDragMoveCompleted(this, clickedViewColumn, columnPaneWidth, columnViewportInfo.Index);
                            }
                        }
                    }

                    // A refused or failed drop repaints the view so that drag feedback is removed.
                    if (!moveSucceeded)
                    {
                        Invalidate();
                    }

                    // Shared cleanup for every path that reaches this point: the snapshot is
                    // released, column selection stops and the drag state fields return to their
                    // idle values.
                    if (snapshot != null)
                    {
                        snapshot.Dispose();
                        snapshot = null;
                    }
                    InvalidateHoveredHeader();
                    this.StopColumnSelecting();
                    clickedViewColumn = -1;
                    InputMapHelper = false;
                    dropTargetColumn = -2;
                    groupSortColumn = -1;
                }
                else if (this.columnIndicatorActive)
                {
                    // The row drag-move ends here. Flags and capture are released before any check
                    // can refuse the move.
                    columnIndicatorActive = false; headerPaintingDisabled = false; this.Owner.Capture = false;
                    var worksheet = sheetView_My.Worksheet;

                    // Without the Protect bit, the MoveRows lock must be unlocked for the row move to
                    // proceed.
                    if ((worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0 &&
                        !IsSheetUnlockedFor(worksheet, GrapeCity.Spreadsheet.WorksheetLocks.MoveRows))
                    {
                        moveSucceeded = false;
                    }
                    else
                    {
                        // The destination row segment is resolved like the column one: the segment
                        // under the pointer, then a nearby segment of the pane, then row 0, then
                        // the last row of the last viewport, and finally a bare segment for the
                        // last row.
                        int num = FindRowViewportAt(a.Y);
                        BandRange rowViewportInfo = this.FindRowPaneSegment(num, a.Y);

                        if (rowViewportInfo == null)
                        {
                            RowSegmentList rowViewport = this.GetRowPane(num, true);
                            if (rowViewport != null && rowViewport.Count > 0)
                            {
                                rowViewportInfo = rowViewport[rowViewport.Count - 1];
                                // Walks up from the bottom segment while the current segment
                                // starts below the pointer, and stops at the first one that starts
                                // above it. For example, with starts at 0, 20 and 40 and Y = 30,
                                // the segment starting at 20 is picked.
                                for (int i = rowViewport.Count - 2; i >= 0 && rowViewportInfo.Start > a.Y; i--)
                                {
                                    BandRange tmp = rowViewport[i];
                                    if (tmp.Start < a.Y) rowViewportInfo = tmp;
                                }
                            }
                            else if (num == -1)
                            {
                                rowViewportInfo = new BandRange(0, 0, 0);
                            }
                            else
                            {
                                rowViewportInfo = this.GetRowPaneSegment(GetRowViewportCount() - 1, sheetView_My.RowCount - 1);
                                if (rowViewportInfo == null)
                                {
                                    rowViewportInfo = new BandRange(sheetView_My.RowCount - 1, 0, 0);
                                }
                            }
                        }
                        try
                        {
                            // Since && binds tighter than ||, this applies either when add-new
                            // rows are enabled but row moves over them are not allowed, or when
                            // the data model supports group footers.
                            if (this.allowRowMoveDataAllowAddNew == false && sheetView_My.DataAllowAddNewInternal || sheetView_My.DataModel is FarPoint.Win.Spread.Model.IGroupFooterSupport)
                            {
                                RowSegmentList rowViewport = GetRowPane(num, true);
                                int rowToMoveTo = rowViewportInfo.Origin;
                                bool rowToMoveToChanged = false;
                                int changedRowToMoveTo = -1;
                                if (sheetView_My.DataModel is FarPoint.Win.Spread.Model.IGroupFooterSupport)
                                {
                                    var gs = (FarPoint.Win.Spread.Model.IGroupFooterSupport)sheetView_My.DataModel;
                                    var originalGroup = gs.GetGroup(anchorRow);
                                    var toMoveToGroup = gs.GetGroup(rowToMoveTo);
                                    // The destination is adjusted when it lands on a group header
                                    // or footer row, or in a different group from the anchor row.
                                    if (gs.IsGroup(rowToMoveTo) || gs.IsGroupFooter(rowToMoveTo) || originalGroup != toMoveToGroup)
                                    {
                                        if (originalGroup != toMoveToGroup)
                                        {
                                            // Across groups, a downward move stops one row above
                                            // the anchor group's next footer, or one row above the
                                            // next group boundary if there is no footer. An upward
                                            // move stops one row below the previous group row.
                                            if (anchorRow < rowToMoveTo)
                                            {
                                                changedRowToMoveTo = FindNextGroupFooter(anchorRow, gs) - 1;
                                                if (changedRowToMoveTo < 0)
                                                {
                                                    changedRowToMoveTo = FindNextGroupBoundary(anchorRow, gs) - 1;
                                                }
                                            }
                                            else
                                            {
                                                changedRowToMoveTo = FindPreviousGroupRow(anchorRow, gs) + 1;
                                            }
                                        }
                                        else
                                        {
                                            // Within the same group, a drop on the group header
                                            // row moves to the row after it, and a drop on the
                                            // footer stays on the footer row.
                                            if (gs.IsGroup(rowToMoveTo))
                                            {
                                                changedRowToMoveTo = rowToMoveTo + 1;
                                            }
                                            else
                                            {
                                                changedRowToMoveTo = rowToMoveTo;
                                            }
                                        }

                                        rowToMoveToChanged = true;
                                    }
                                }

                                // The destination is also adjusted when it maps to the same model
                                // row as the unbound new row and that new row is the last visible
                                // row, so rows are not dropped onto the new row.
                                if (rowToMoveToChanged || (sheetView_My.GetModelRowFromViewRow(sheetView_My.UnBoundNewRowIndex) == sheetView_My.GetModelRowFromViewRow(rowToMoveTo) &&
                                    sheetView_My.UnBoundNewRowIndex == sheetView_My.rowVisibleCount - 1))
                                {
                                    int checkedRowToMoveTo = rowToMoveToChanged ? changedRowToMoveTo : sheetView_My.UnBoundNewRowIndex;
                                    // checkedRowToMoveTo is only used to pick a row pane whose
                                    // bottommost row matches it, when no pane was found for the
                                    // pointer.
                                    if (num == -1 && rowViewport.Count == 0 && !rowToMoveToChanged)
                                    {
                                        int maxViewRowIndex = this.GetActiveSheetRowPaneCount();
                                        for (int i = 0; i < maxViewRowIndex + 1; i++)
                                        {
                                            rowViewport = GetRowPane(i, true);
                                            if (rowViewport.GetBottommost(true).Origin == sheetView_My.GetModelRowFromViewRow(checkedRowToMoveTo))
                                                break;
                                        }
                                    }
                                    if (!rowToMoveToChanged)
                                    {
                                        // If the pane is still empty, the last non-empty row pane
                                        // is used.
                                        if (rowViewport.Count == 0)
                                        {
                                            int maxViewRowIndex = this.GetActiveSheetRowPaneCount();
                                            for (int i = maxViewRowIndex; i >= 0; i--)
                                            {
                                                rowViewport = GetRowPane(i, true);
                                                if (rowViewport.Count > 0)
                                                    break;
                                            }
                                        }
                                        if (rowViewport.Count > 0)
                                        {
                                            // When the new row is the last segment of the pane,
                                            // the segment above it is used instead. With no
                                            // segment above it, the previous visible row before
                                            // the new row is used.
                                            if (rowViewport[rowViewport.Count - 1].Origin == sheetView_My.UnBoundNewRowIndex)
                                            {
                                                if (rowViewport.Count >= 2)
                                                {
                                                    rowViewportInfo = rowViewport[rowViewport.Count - 2];
                                                }
                                                else
                                                {
                                                    rowViewportInfo = new BandRange(FindPreviousVisibleRow(sheetView_My.UnBoundNewRowIndex - 1, false), 0, 0);
                                                }
                                            }
                                            else
                                            {
                                                rowViewportInfo = rowViewport[rowViewport.Count - 1];
                                            }
                                        }
                                        else if (sheetView_My.UnBoundNewRowIndex >= 0)
                                        {
                                            rowViewportInfo = new BandRange(FindPreviousVisibleRow(sheetView_My.UnBoundNewRowIndex - 1, false), 0, 0);
                                        }
                                        else
                                        {
                                            rowViewportInfo = new BandRange(changedRowToMoveTo, 0, 0);
                                        }
                                    }
                                    else
                                    {
                                        rowViewportInfo = new BandRange(changedRowToMoveTo, 0, 0);
                                    }

                                }
                            }

                            // Same protection rule as for columns. It covers the moved block of
                            // columnViewportCount rows starting at anchorRow, and the destination
                            // row.
                            if ((
                                (worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0 &&
                                ((GrapeCity.Spreadsheet.Worksheet)worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None &&
                                !this.AllowRowMoveInternal) &&
                                (sheetView_My.HasLockedCells(anchorRow, 0, anchorRow + columnViewportCount - 1, sheetView_My.ColumnCount - 1) ||
                                sheetView_My.HasLockedCells(rowViewportInfo.Origin, 0, rowViewportInfo.Origin, sheetView_My.ColumnCount - 1)))
                            {
                                moveSucceeded = false;
                            }
                            else if (spread.RaiseRowDragMoveCompleting(this, anchorRow, columnViewportCount, rowViewportInfo.Origin))
                            {
                                moveSucceeded = false;
                            }
                            else if (this.AllowUndoInternal)
                            {
                                FarPoint.Win.Spread.UndoRedo.RowMoveUndoAction rowMoveUndoAction = new FarPoint.Win.Spread.UndoRedo.RowMoveUndoAction(sheetView_My, anchorRow, rowViewportInfo.Origin, columnViewportCount, g7);
                                // Marked as an intermediate step, like the column move.
                                rowMoveUndoAction.IsIntermediateStep = true;
                                moveSucceeded = UndoManager.PerformUndoAction(rowMoveUndoAction);

                            }
                            else
                            {
                                // No move needed when the RowHeader is dragged to original position,
                                // so just cancel processing.
                                if (rowViewportInfo.Origin >= anchorRow && rowViewportInfo.Origin < anchorRow + columnViewportCount)
                                {
                                    moveSucceeded = false;
                                }
                                else
                                {
                                    sheetView_My.MoveRow(anchorRow, rowViewportInfo.Origin, columnViewportCount, g7);
                                    sheetView_My.UpdateSpreadViews();
                                    int activeRow;
                                    // After a downward move, the active row is the destination
                                    // minus the count plus 1, clamped to 0. For example, rows 2 to
                                    // 4 (count 3) moved to 10 give 8. After an upward move, it is
                                    // the destination itself.
                                    if (anchorRow < rowViewportInfo.Origin)
                                    {
                                        activeRow = System.Math.Max(0, rowViewportInfo.Origin - columnViewportCount + 1);
                                    }
                                    else
                                    {
                                        activeRow = rowViewportInfo.Origin;
                                    }

                                    sheetView_My.SetActiveCell(activeRow, 0);
                                    // The moved rows are reselected unless the sheet is in
                                    // RowMode, and only when row block selection is enabled.
                                    if ((sheetView_My.OperationModeInternal != OperationMode.RowMode) && ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows))
                                    {
                                        sheetView_My.AddSelection(activeRow, -1, columnViewportCount, -1);
                                    }

                                    moveSucceeded = true;
                                    // Repaints three row headers starting one row above the
                                    // destination.
                                    InvalidateRowHeaderCells(rowViewportInfo.Origin - 1, -1, 3, -1);
                                }
                            }

                        }
                        catch (System.Exception e)
                        {
                            // As with columns, an unhandled error event causes the exception to be
                            // rethrown with a resource message.
                            if (!(spread.RaiseErrorWithDefaults(this, false, 0, anchorRow, -1, e.Message, e, false)))
                            {
                                throw new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.RowMoveException"), e);
                            }
                            moveSucceeded = false;
                        }
                        if (moveSucceeded && !this.AllowUndoInternal)
                        {
                            spread.RaiseRowDragMoveCompleted(this, anchorRow, columnViewportCount, rowViewportInfo.Origin);
                        }
                    }

                    // The snapshot reference is cleared here without calling Dispose.
                    snapshot = null;

                    if (!moveSucceeded)
                    {
                        Invalidate();
                    }
                }

                // A row selection drag, including the row-move branch above, leaves anchorRow set.
                // The selection is committed and both indices are reset.
                if (this.anchorRow != -1)
                {
                    InvalidateHoveredHeader();
                    CommitSelectionChange();
                    anchorRow = -1;
                    this.columnSelectionIndex = -1;
                }

                // Handles a column drag that is still pending after the branches above. A drop
                // inside the group-bar band, when the drag did not come from the group bar, groups
                // the clicked column. The protection test in this branch uses the row-move
                // permission.
                if (clickedViewColumn != -1)
                {
                    InvalidateHoveredHeader();
                    StopColumnSelecting();
                    var worksheet = sheetView_My.Worksheet;

                    if (GroupBarVisible && (viewportLayout.PendingRow < a.Y && a.Y < viewportLayout.PendingRow + GroupBarHeight) && !InputMapHelper)
                    {
                        bool canGroup = true;
                        if ((
                            (worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0 &&
                            ((GrapeCity.Spreadsheet.Worksheet)worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None &&
                            !this.AllowRowMoveInternal) &&
                            sheetView_My.HasLockedCells(0, 0, sheetView_My.RowCount - 1, sheetView_My.ColumnCount - 1)
                            )
                        {
                            canGroup = false;
                        }

                        if (canGroup)
                        {
                            if (AllowUndoInternal)
                            {
                                UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheetView_My, clickedViewColumn, false, false, -1));
                            }
                            else
                            {
                                var groupAction = new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheetView_My, clickedViewColumn, false, false, -1);
                                groupAction.PerformUndoAction(this);
                            }
                        }
                    }
                    // Resets the column drag state whether or not grouping happened.
                    InputMapHelper = false;
                    dropTargetColumn = -2;
                    groupSortColumn = -1;
                    clickedViewColumn = -1;
                }

                // In permanent edit mode, an editor is reactivated when the control has focus and
                // no windowless object, child control or visible focus target holds input.
                if (sheetView_My != null && this.EditModePermanentInternal && spread.ContainsFocus && spread.ActiveWindowlessObject == null && spread.ActiveChildControl == null)
                {
                    if (FocusTarget == null || !((System.Windows.Forms.Control)this.FocusTarget).Visible)
                    {
                        int modelColumn = viewportLayout.FindRowInBody(a.X, a.Y);
                        // Outside the cell panes, with the filter bar not editing, the editor is
                        // activated at the position returned by FindRowInBody.
                        if ((pane1 == -2 || pane2 == -2) && !FilterBarEditMode && modelColumn != -2)
                        {
                            ColumnSegment info = sheetView_My.IsColumnVisibleAvailable ? this.FindColumnPaneSegment(modelColumn, a.X) : null;
                            if (info != null)
                            {
                                this.ActivateCellEditor(null, info.Index, modelColumn, false);
                            }
                        }
                        else if (!sheetView_My.NotesContainer.IsEditorVisible() && !this.EditMode && this.GetCellRectangle(this.GetActiveRowPaneIndex(), this.GetActiveColumnPaneIndex(), sheetView_My.ActiveRowIndex, sheetView_My.ActiveColumnIndex) != System.Drawing.Rectangle.Empty)
                        {
                            this.StartCellEditing(null, this.CanEditFormulaAtActiveCell());
                        }
                    }
                }

                // Auto-scrolling started by a drag stops once the button is released.
                if (this.horizontalScrollTimer != null)
                {
                    this.StopScrollTimer();
                }

                if (pane1 != -2 && pane2 != -2)
                {
                    var reservedHit = spread.ReservedMouseSupport;
                    // The pending reserved action is cleared before dispatch, so it runs at most
                    // once. It only runs over a cell pane and only when isInsertingLink was not
                    // set.
                    if (reservedHit != null)
                    {
                        spread.StopRefreshTimer();
                        spread.ReservedMouseSupport = null;
                        // A flagged multi-cell selection cancels the pending print state instead
                        // of dispatching the reserved click.
                        if (isInsertingLink)
                        {
                            spread.IsPrintingPending = false;
                        }
                        else
                        {
                            this.HandleReservedMouseClick(reservedHit, sheetView_My, pane1, pane2, a);
                        }
                    }

                    // Skipped when a formula was being held at the start of the left-button
                    // handling.
                    if (!isFormulaHolding)
                    {
                        if (this.activeCommentRow != -1 || this.activeCommentColumn != -1)
                        {
                            // Popups are shown only for non-group data models, for a view without
                            // a parent view, and when the enhanced shape engine is enabled.
                            if (!(spread.ActiveSheet.DataModel is FarPoint.Win.Spread.Model.IGroupSupport) &&
                                this.parentView2 == null && spread.Features.EnhancedShapeEngine)
                            {
                                GrapeCity.Spreadsheet.Worksheet worksheet = sheetView_My.Worksheet;
                                // The stored comment position must lie within the worksheet's row
                                // and column counts, and comment storage must exist.
                                if (this.activeCommentRow < ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RowCount &&
                                    this.activeCommentColumn < ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).ColumnCount &&
                                    worksheet.IsCommentStorageAvailable())
                                {
                                    var legacyCell = worksheet.Cells[this.activeCommentRow, this.activeCommentColumn];
                                    var threadedCell = legacyCell.CommentThreaded;
                                    // Only threaded comments that are not legacy comments open the
                                    // popup. Legacy comments are left to the note handling above.
                                    if (threadedCell != null && !((GrapeCity.Spreadsheet.CommentBase)(object)threadedCell).IsLegacyComment())
                                    {
                                        this.ShowCommentPopup(pane1, pane2, this.activeCommentRow, this.activeCommentColumn, threadedCell, false, false, false, false);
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
