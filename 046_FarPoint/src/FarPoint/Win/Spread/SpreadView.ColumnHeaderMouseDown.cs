/*
 * Handles a mouse press on the column header area of a spread view and turns it into the matching
 * action. The press is classified first. Near a column boundary, in the viewport, the frozen front
 * columns or the row-header corner, it starts a resize, or it auto-fits on a double-click.
 * Otherwise it works out which header cell, span, auto-filter row and auto-sort row were hit. It
 * then chooses one outcome: open a filter-bar drop-down, show a filter list or table context menu,
 * sort the column through the undo manager, prepare a column drag, start a formula reference, or
 * select the column. Cell click, double-click, leave-cell and enter-cell events are raised along
 * the way, and a handled event ends the press early. Later mouse handlers read shared view state
 * set or used here: clickedViewColumn, the drag anchors, rowSpanTable, autoSortColumns and the
 * bounds tables keyed by CellBounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using MWorksheet = GrapeCity.Spreadsheet.Worksheet;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Runs for every mouse-down in the column header strip of the viewport given by
        /// viewportIndex. The helper calls below also receive -1 for the front column area and -2
        /// for the row-header boundary. It returns early without effect when no sheet view or
        /// spread control is attached.
        /// </summary>
        private void HandleColumnHeaderMouseDown(int viewportIndex, System.Windows.Forms.MouseEventArgs me)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null || this.spreadControl == null)
                return;

            // A right press cancels any shape editing up front, even when the press later resolves
            // to a header cell rather than a boundary.
            if (MouseButtons.Right == me.Button)
                this.CancelShapeEditing();

            // The legacy protect flag bypasses every worksheet lock check in this method:
            // FormatColumns here, and AutoFilter and Sort further down.
            bool legacyProtect = (sheetView.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
            // userCanChange gates only resizing and auto-fit. It is true with legacy protection,
            // with design behavior on, or when the sheet is unlocked for formatting columns.
            bool userCanChange = legacyProtect || this.spreadControl.IsDesignBehaviorEnabled || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns);

            // Hit tests for the press point: the header row band under Y, the column segment and
            // span under X, and a resize boundary inside this viewport.
            BandRange rowProperty = this.FindRowPane(me.Y);
            ColumnSegment columnProperty = this.FindColumnPaneSegment(viewportIndex, me.X);
            CellSpanInfo cellProperty = this.GetColumnSpanRangeForRow(viewportIndex, me.X, me.Y);
            ColumnSegment columnHeaderColumn = this.HitTestColumnResizeInPane(viewportIndex, me.X, this.IsTouchStatus);
            // Only viewport 0 also tests for a boundary in the front column area (pane -1), so a
            // boundary shared by both areas can be caught by either test.
            ColumnSegment columnFrontColumn = viewportIndex == 0 ? this.HitTestColumnResizeInPane(-1, me.X, this.IsTouchStatus) : null;

            // UpdateColumnHitRange may replace all four hit results through the ref parameters. It
            // is given whichever boundary hit is present, preferring the one in the viewport.
            UpdateColumnHitRange(this.IsTouchStatus, columnHeaderColumn ?? columnFrontColumn, sheetView, viewportIndex, rowProperty, ref columnProperty, ref cellProperty, ref columnHeaderColumn, ref columnFrontColumn, true);

            // The boundary next to the row header is only tested for the front area and the first
            // viewport, where that boundary can appear.
            ColumnSegment rowHeaderColumn = (viewportIndex == -1 || viewportIndex == 0) ? this.FindColumnResizeHandle(me.X) : null;

            int col;
            int lastRow;
            bool started = false;
            bool isEditModeAvailableForCell = false;
            bool showFormulaEditor = false;
            bool showAutoFilterSortMenu = false;
            bool autoFilterOpened = false;
            // Remembers which column's filter list is already visible. A second press on the glyph
            // of that same column then hides the list instead of reopening it.
            int lastFilterColumn = -1;
            if (InputState != null && InputState.IsVisible)
                lastFilterColumn = InputState.FilterColumnIndex;
            SortIndicator sortIndicator = SortIndicator.None;
            // An auto-sort row of -1 or past the end falls back to the last header row. For
            // example, with 3 header rows and AutoSortIndex 5, autoSortRow becomes 2.
            int autoSortRow = sheetView.ColumnHeader.AutoSortIndex;
            if (autoSortRow == -1 || autoSortRow >= sheetView.ColumnHeaderDataModel.RowCount)
                autoSortRow = sheetView.ColumnHeaderDataModel.RowCount - 1;
            // Same fallback for the auto-filter row. Both values are compared with the pressed
            // header row to decide whether a sort or filter glyph can be there.
            int autoFilterRow = sheetView.ColumnHeaderAutoFilterIndex;
            if (autoFilterRow == -1 || autoFilterRow >= sheetView.ColumnHeaderDataModel.RowCount)
                autoFilterRow = sheetView.ColumnHeaderDataModel.RowCount - 1;

            if (columnProperty != null)
            {
                // Per-column indices are read for the column under the press, taken from the span
                // info when the press is inside a span.
                int columnIndex = cellProperty != null ? cellProperty.Row : columnProperty.Index;
                if (sheetView.ColumnAxisModel is IAutoFilterIndexSupport)
                {
                    // A column axis model that supports per-column filter rows overrides the
                    // sheet-wide value. The view column is converted to a model column first.
                    // Negative results are clamped too, not only -1.
                    autoFilterRow = ((IAutoFilterIndexSupport)sheetView.ColumnAxisModel).GetAutoFilterIndex(sheetView.GetModelColumnFromViewColumn(columnIndex));
                    if (autoFilterRow < 0 || autoFilterRow >= sheetView.ColumnHeaderDataModel.RowCount)
                        autoFilterRow = sheetView.ColumnHeaderDataModel.RowCount - 1;
                }
                if (sheetView.ColumnAxisModel is IAutoSortIndexSupport)
                {
                    // Same per-column override and clamping for the auto-sort row.
                    autoSortRow = ((IAutoSortIndexSupport)sheetView.ColumnAxisModel).GetAutoSortIndex(sheetView.GetModelColumnFromViewColumn(columnIndex));
                    if (autoSortRow < 0 || autoSortRow >= sheetView.ColumnHeaderDataModel.RowCount)
                        autoSortRow = sheetView.ColumnHeaderDataModel.RowCount - 1;
                }
            }

            // With a grouping data model, both rows are set to -1 so the lastRow comparisons below
            // take the plain click paths instead of the sort or filter paths.
            if (sheetView.DataModel is IGroupSupport)
            {
                autoSortRow = -1;
                autoFilterRow = -1;
            }

            // In permanent edit mode the control must hold focus before the press is processed, so
            // focus is pulled back to it here.
            if (this.EditModePermanentInternal && !this.spreadControl.ContainsFocus)
                this.spreadControl.Focus();

            // The hover highlight is repainted away before any state changes.
            this.InvalidateHoveredHeader();
            // selectArea is used only to give the touch strip a column. When there is no span
            // info, a single left click on a boundary looks up the span segment in the pressed
            // header row at the boundary column.
            CellSpanInfo selectArea = cellProperty;
            if (selectArea == null && me.Button == MouseButtons.Left && me.Clicks == 1 && rowProperty != null)
            {
                if (columnHeaderColumn != null)
                {
                    selectArea = this.GetColumnSpanSegmentForRow(viewportIndex, rowProperty.Origin, columnHeaderColumn.Index);
                }
                else if (columnFrontColumn != null && sheetView.GetColumnSizeable(columnFrontColumn.Index))
                {
                    // The front-area lookup passes viewport -1 and needs a sizeable column, the
                    // same condition that lets the front-area resize branch below run.
                    selectArea = this.GetColumnSpanSegmentForRow(-1, rowProperty.Origin, columnFrontColumn.Index);
                }
            }

            // stopEdit becomes true only when the press is not taken by resizing: a locked sheet,
            // or no boundary hit. Right presses on a boundary leave it false, so the header-cell
            // logic is skipped for them.
            bool stopEdit = false;

            // Boundary inside the viewport. Sizeability is not checked here, unlike the front-area
            // branch.
            if (columnHeaderColumn != null)
            {
                if (me.Button == MouseButtons.Left)
                {
                    if (userCanChange)
                    {
                        // The first click of a press starts a resize drag and may also open the
                        // touch strip.
                        if (me.Clicks == 1)
                        {
                            //resize column header cell if the down location is around the header boundary
                            StartColumnResizing(viewportIndex, columnHeaderColumn.Index, me.X);
                            // The touch strip gets the header row origin, or -1, and the span's
                            // column when a span was found, otherwise the boundary column.
                            TryOpenTouchStrip(rowProperty != null ? rowProperty.Origin : -1, selectArea != null ? selectArea.Row : columnHeaderColumn.Index, viewportIndex, false, false);
                        }
                        else if(me.Clicks == 2)
                        {
                            // A double-click first cancels the resize that its first click began,
                            // then auto-fits the column. Three or more clicks do nothing here.
                            this.CancelColumnResizing();
                            this.ApplyColumnAutoFit(columnHeaderColumn.Index);
                        }
                    }
                    else
                    {
                        // When the sheet is locked for column formatting, the boundary press is
                        // handled as an ordinary header press instead.
                        stopEdit = true;
                    }
                }
                else if (me.Button == MouseButtons.Right && this.IsTouchStatus && !this.spreadControl.GetRootWorkbook().EditModePermanentInternal)
                {
                    // A touch right press fires the touch strip unless the root workbook is in
                    // permanent edit mode.
                    this.UpdateTouchStripFiring(true, true);
                }
            }
            else if (columnFrontColumn!=null && sheetView.GetColumnSizeable(columnFrontColumn.Index))
            {
                if (me.Button == MouseButtons.Left)
                {
                    if (userCanChange)
                    {
                        if (me.Clicks == 1)
                        {
                            //resize column header cell if the down location is around the header boundary
                            StartColumnResizing(-1, columnFrontColumn.Index, me.X);
                            TryOpenTouchStrip(rowProperty != null ? rowProperty.Origin : -1, selectArea != null ? selectArea.Row : columnFrontColumn.Index, -1, false, false);
                        }
                        else if(me.Clicks == 2)
                        {
                            this.CancelColumnResizing();
                            this.ApplyColumnAutoFit(columnFrontColumn.Index);
                        }
                    }
                    else
                    {
                        stopEdit = true;
                    }
                }
                else if (me.Button == MouseButtons.Right && this.IsTouchStatus && !this.spreadControl.GetRootWorkbook().EditModePermanentInternal)
                {
                    this.UpdateTouchStripFiring(true, true);
                }
            }

            else if (rowHeaderColumn != null)
            {
                if (me.Button == MouseButtons.Left && me.Clicks == 1)
                {
                    if (userCanChange)
                        StartColumnResizing(-2, rowHeaderColumn.Index, me.X);
                    else
                        stopEdit = true;
                }
            }
            else
            {
                // Not near any boundary, so this is an ordinary header cell press.
                stopEdit = true;
            }

            // Cell-level handling needs both a header row band and a column segment. Every step
            // below relies on rowProperty and columnProperty being non-null.
            if (stopEdit && rowProperty != null && columnProperty != null)
            {
                // The sort and filter glyph size is scaled by OwnerScaleDimension, and every glyph
                // rectangle below is built from it.
                int indicatorSize = FarPoint.Win.Spread.CellType.ColumnHeaderRenderer.GetFilterSortButtonSize(OwnerScaleDimension);
                Rectangle rcAutoSort = Rectangle.Empty;
                // lastRow and col start as the pressed header row and view column. When span info
                // exists they are replaced by its Level and Depth.
                lastRow = rowProperty.Origin;
                col = columnProperty.Index;

                if (cellProperty != null)
                {
                    lastRow = cellProperty.Level;
                    col = cellProperty.Depth;
                }

                // Captured before any selection change. It is recomputed further down after a sort
                // or selection may have changed it.
                bool isSelected = sheetView.SelectionModel.IsSelected(-1, col);

                // When the press lands inside a multi-row header span below its top row, the press
                // is moved to the span's anchor cell. The column changes only in that case.
                CellRange span = sheetView.ColumnHeaderSpanModel.Find(lastRow, col);

                if (span != null && span.Row != lastRow)
                {
                    lastRow = span.Row;
                    col = span.Column;
                }

                if (span != null)
                {
                    // A filter or sort row that falls strictly inside the span, below its top, is
                    // moved to the span's top row so a merged header cell still matches. For
                    // example, a span with Row 0 and RowCount 3 and autoFilterRow 2 gives
                    // autoFilterRow 0, which then equals lastRow.
                    if (span.Row < autoFilterRow && autoFilterRow < span.Row + span.RowCount)
                        autoFilterRow = span.Row;

                    if (span.Row < autoSortRow && autoSortRow < span.Row + span.RowCount)
                        autoSortRow = span.Row;
                }

                // A row or column viewport index of -1 sets leftSpan or topSpan. In those cases
                // the Y or X of the header rectangle is later taken from the cached rowSpanTable
                // or autoSortColumns rectangles.
                int rowIndex = GetRowViewportIndexFromY(me.Y);
                bool leftSpan = false;
                bool topSpan = false;

                if (rowIndex == -1)
                    leftSpan = true;

                int colIndex = GetColumnViewportIndexFromX(me.X);
                if (colIndex == -1)
                    topSpan = true;

                Rectangle rect;

                // The header cell rectangle comes from the span info's view bounds when present,
                // otherwise from the band and segment extents.
                if (cellProperty != null)
                    rect = new Rectangle(cellProperty.ViewColumn, cellProperty.ViewRow, cellProperty.ViewColumnCount, cellProperty.ViewRowCount);
                else if (rowProperty != null && columnProperty != null)
                    rect = new Rectangle(columnProperty.Start, rowProperty.Start, columnProperty.Width, rowProperty.Count);
                else
                    rect = GetColumnHeaderCellRectangle(colIndex, lastRow, col);


                // The enhanced context menu serves sort and filter together. It requires the sheet
                // option, the enhanced menu filter mode, and a column that allows both filtering
                // and auto-sort.
                bool isAutoSortEnhancedContextMenu = sheetView.AutoSortEnhancedContextMenu && sheetView.GetColumnAllowFilter(col)
                && sheetView.GetColumnAllowAutoSort(col) && sheetView.AutoFilterMode == FarPoint.Win.Spread.AutoFilterMode.EnhancedContextMenu;
                // A filter glyph can exist only outside FilterBar mode, when filtering is allowed,
                // and only on the filter row. The column must allow filtering, or the enhanced
                // menu must apply.
                bool isFilterButton = sheetView.AutoFilterMode != FarPoint.Win.Spread.AutoFilterMode.FilterBar
                    && InputState.AllowFilter && lastRow == autoFilterRow && (sheetView.GetColumnAllowFilter(col) || isAutoSortEnhancedContextMenu);

                // Under the Enhanced zero-width indicator, a collapsed column cannot expose a
                // filter glyph, so the glyph test is switched off.
                bool isZeroWidthColumn = this.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced && columnProperty.Width == 0;
                if (isZeroWidthColumn)
                    isFilterButton = false;
                bool isFilterIndicatorHit = false;

                // The filter bar indicator is only active when no modeless form is open, the table
                // at the active cell has its header row at the top, and that table's data range
                // covers the pressed column.
                bool isFilterBarSelected = !IsModelessFormShowing;
                bool isFilterBarButton = false;
                TableView fbTableView = sheetView.GetTable(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                Rectangle fbIndicatorRectangle = Rectangle.Empty;
                bool isFilterBarIndicatorActive = isFilterBarSelected && IsHeaderRowAtTop(sheetView, fbTableView) && fbTableView.DataRange.IntersectColumn(col);
                // Read-only sheets skip the filter bar button test entirely.
                if (isFilterBarIndicatorActive && sheetView.OperationModeInternal != OperationMode.ReadOnly)
                {

                    // Cached bounds for the filter bar cell are keyed by viewport, the table's
                    // data row and the column. When nothing is cached, no button is hit.
                    if (publicStateByCellKey.ContainsKey(new CellBounds(0, viewportIndex, fbTableView.DataRange.Row, col)))
                    {
                        fbIndicatorRectangle = publicStateByCellKey[new CellBounds(0, viewportIndex, fbTableView.DataRange.Row, col)].Area2;
                        // In touch mode the button is grown by 6 pixels on each side for the hit
                        // test. If the press continues past the early return, it is shrunk back so
                        // the rectangle matches the painted button when it is used for the
                        // drop-down.
                        if (IsTouchStatus)
                            fbIndicatorRectangle.Inflate(6, 6);
                        isFilterBarButton = fbIndicatorRectangle.Contains(me.Location);

                        // A press on an enabled filter bar button ends here. The button's own
                        // handling takes over, and no click event or selection follows.
                        if (isFilterBarButton && publicStateByCellKey[new CellBounds(0, viewportIndex, fbTableView.DataRange.Row, col)].Enabled2)
                            return;

                        if (IsTouchStatus)
                            fbIndicatorRectangle.Inflate(-6, -6);
                    }
                }

                if (isFilterButton)
                {
                    if (isAutoSortEnhancedContextMenu)
                    {
                        BoundsInfo state = null;
                        // The enhanced menu glyph bounds are cached under header row -1. They are
                        // only used when the filter bar indicator is not active.
                        // fbIndicatorRectangle then anchors the context menu if one is opened.
                        if(!isFilterBarIndicatorActive && stateByCellKey.TryGetValue(new CellBounds(0, viewportIndex, -1, col), out state) && state!=null)
                        {
                            fbIndicatorRectangle = state.Area2;
                            if (IsTouchStatus)
                                fbIndicatorRectangle.Inflate(6, 6);
                            isFilterIndicatorHit = fbIndicatorRectangle.Contains(me.Location);
                            // As with the filter bar button, a hit on an enabled glyph ends the
                            // press here.
                            if (isFilterIndicatorHit && state.Enabled2)
                                return;

                            if (IsTouchStatus)
                                fbIndicatorRectangle.Inflate(-6, -6);
                        }
                    }
                    else
                    {
                        // For the plain filter glyph, cached span rectangles replace the Y or X
                        // when the press was outside the row or column viewports.
                        if (rowSpanTable.ContainsKey(col))
                        {
                            if (leftSpan)
                            {
                                rect.Y = ((Rectangle)rowSpanTable[col]).Y;
                            }
                            if (topSpan)
                            {
                                rect.X = ((Rectangle)rowSpanTable[col]).X;
                            }
                        }

                        // The filter glyph sits at the trailing edge: at the right edge for
                        // left-to-right, and at the left edge otherwise. It is centered
                        // vertically. For example, with rect X 100, Width 80, Y 20, Height 24 and
                        // size 16, the left-to-right glyph is at X 164 minus the adjustment and Y
                        // 24. Math.Max keeps it from rising above a header shorter than the glyph.
                        if (this.IsLeftToRight())
                            rcAutoSort = new Rectangle(rect.X + rect.Width - indicatorSize - HeaderIndicatorPositionAdjusting,
                                rect.Y + Math.Max(0, rect.Height - indicatorSize) / 2, indicatorSize,
                                indicatorSize);
                        else
                            rcAutoSort = new Rectangle(rect.X + HeaderIndicatorPositionAdjusting,
                                rect.Y + Math.Max(0, rect.Height - indicatorSize) / 2, indicatorSize,
                                indicatorSize);

                        isFilterIndicatorHit = rcAutoSort.Contains(me.X, me.Y);

                    }
                }

                // A double-click raises CellDoubleClick first. When that event reports it was
                // handled, started is set and the method returns before the click logic.
                if (me.Clicks > 1)
                {
                    started = this.spreadControl.RaiseCellDoubleClick(this, lastRow, col, me.X, me.Y, me.Button, true, false, false, rowProperty.Origin, columnProperty.Index);

                    // An unhandled double-click groups by the column when grouping is allowed and
                    // no modeless form is open. Presses on a filter glyph or filter bar button are
                    // excluded.
                    if (!IsModelessFormShowing && !started && sheetView.AllowGroup)
                    {
                        if (col >= 0 && !isFilterIndicatorHit && !isFilterBarButton)
                        {
                            // With undo, the undo manager's result becomes started. Without undo,
                            // the action runs directly and started stays false, so processing
                            // continues and SelectionChanged is not raised.
                            if (AllowUndoInternal)
                            {
                                started = UndoManager.PerformUndoAction(new GroupColumnUndoAction(sheetView, col, false));
                            }
                            else
                            {
                                var action = new GroupColumnUndoAction(sheetView, col, false);
                                action.PerformUndoAction(this);
                            }

                            // After a grouping done through the undo manager, listeners are told
                            // about the most recent selection range, which is the last entry of
                            // the selection model.
                            if (started && Owner != null && sheetView != null && sheetView.SelectionModel != null && sheetView.SelectionModel.Count > 0)
                        {
                            Owner.RaiseSelectionChanged(this, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);
                            }
                        }
                    }
                }

                // stopAutoSortExcute true means the press missed every sort and filter glyph and
                // counts as a plain header click. False means a glyph or filter bar action takes
                // over.
                bool stopAutoSortExcute = false;

                // && binds tighter than ||. An active filter bar indicator on an unselected
                // column, or a hit on the filter bar button, is never a plain click.
                if (isFilterBarIndicatorActive && !isSelected ||
                                    isFilterBarButton)
                {
                    stopAutoSortExcute = false;
                }
                else if (isFilterButton)
                {
                    // Inside the filter glyph, the press belongs to the filter.
                    if (isFilterIndicatorHit || isFilterBarButton)
                    {
                        stopAutoSortExcute = false;
                    }
                    else if (lastRow == autoSortRow && sheetView.GetColumnAllowAutoSort(col))
                    {
                        if (lastRow == autoSortRow)
                            sortIndicator = sheetView.ColumnAxisModel.GetSortIndicator(col);
                        else
                            sortIndicator = SortIndicator.None;
                        //using touch area
                        if (autoSortColumns.ContainsKey(col))
                        {
                            if (leftSpan)
                            {
                                rect.Y = ((Rectangle)autoSortColumns[col]).Y;
                            }

                            if (topSpan)
                            {
                                rect.X = ((Rectangle)autoSortColumns[col]).X;
                            }
                            if (IsLeftToRight())
                            {
                                rcAutoSort = new Rectangle(rect.X + rect.Width - (indicatorSize * 2) - HeaderIndicatorPositionAdjusting,
                                    rect.Y + Math.Max(0, rect.Height - indicatorSize) / 2, indicatorSize,
                                    indicatorSize);
                            }
                            else
                            {
                                rcAutoSort = new Rectangle(rect.X + indicatorSize + HeaderIndicatorPositionAdjusting,
                                    rect.Y + Math.Max(0, rect.Height - indicatorSize) / 2, indicatorSize,
                                    indicatorSize);
                            }

                            if (rcAutoSort.Contains(me.X, me.Y))
                            {
                                stopAutoSortExcute = false;
                            }
                            else
                            {
                                stopAutoSortExcute = true;
                            }
                        }
                        else
                        {
                            stopAutoSortExcute = true;
                        }
                    }
                    else
                    {
                        stopAutoSortExcute = true;
                    }
                }
                else if (lastRow == autoSortRow && sheetView.GetColumnAllowAutoSort(col))
                {
                    if (lastRow == autoSortRow)
                        sortIndicator = sheetView.ColumnAxisModel.GetSortIndicator(col);
                    else
                        sortIndicator = SortIndicator.None;
                    if (autoSortColumns.ContainsKey(col))
                    {
                        if (leftSpan)
                        {
                            rect.Y = ((Rectangle)autoSortColumns[col]).Y;
                        }

                        if (topSpan)
                        {
                            rect.X = ((Rectangle)autoSortColumns[col]).X;
                        }
                        if (IsLeftToRight())
                        {
                            rcAutoSort = new Rectangle(rect.X + rect.Width - indicatorSize - HeaderIndicatorPositionAdjusting,
                                rect.Y + Math.Max(0, rect.Height - indicatorSize) / 2, indicatorSize,
                                indicatorSize);
                        }
                        else
                        {
                            rcAutoSort = new Rectangle(rect.X + HeaderIndicatorPositionAdjusting,
                                rect.Y + Math.Max(0, rect.Height - indicatorSize) / 2, indicatorSize,
                                indicatorSize);
                        }

                        if (rcAutoSort.Contains(me.X, me.Y))
                        {
                            stopAutoSortExcute = false;
                        }
                        else
                        {
                            stopAutoSortExcute = true;
                        }
                    }
                    else
                    {
                        stopAutoSortExcute = true;
                    }
                }
                else
                {
                    stopAutoSortExcute = true;
                }

                // CellClick is raised only for the first click of a plain press. Glyph presses and
                // double-clicks do not raise it.
                if (stopAutoSortExcute && me.Clicks == 1)
                {
                    started = this.spreadControl.RaiseCellClick(this, lastRow, col, me.X, me.Y, me.Button, true, false, false, rowProperty.Origin, columnProperty.Index);
                }

                // A handled click ends the press, as does a control that was detached during event
                // handling.
                if (started || this.spreadControl == null)
                    return;
                // Non-left presses never select. They close at most one open popup, checked in
                // order: cell, header, filter.
                if (me.Button != MouseButtons.Left)
                {
                    if (me.Button == MouseButtons.Right && this.IsTouchStatus && !this.spreadControl.GetRootWorkbook().EditModePermanentInternal)
                        this.UpdateTouchStripFiring(true, true);
                    if (this.spreadControl.PopupManager.IsCellPopupOpen)
                    {
                        this.spreadControl.PopupManager.CloseCellPopup(this, false);
                    }
                    else if (this.spreadControl.PopupManager.IsHeaderPopupOpen)
                    {
                        this.spreadControl.PopupManager.CloseHeaderPopup(this, false);
                    }
                    else if (this.spreadControl.PopupManager.IsFilterPopupOpen)
                    {
                        this.spreadControl.PopupManager.CloseFilterPopup();
                    }
                }
                else
                {
                    // When a formula editor exists and its CanCopy is false, cell editing must
                    // stop first. A refused stop, or a refused filter bar edit stop, abandons the
                    // press.
                    IFormulaEditor2 use_formulaEditor = this.FormulaEditor;

                    if (use_formulaEditor != null && !use_formulaEditor.CanCopy && !this.StopCellEditing())
                        return;
                    if (!this.StopFilterBarEditing())
                        return;

                    // newRow is the first visible row. It is the target row for the column
                    // selection and is passed by reference to the leave-cell event.
                    int newRow = this.FindVisibleRow(0, false);
                    bool stopSelect = false;

                    if (stopAutoSortExcute)
                    {
                        // For a plain click, col is widened to the column of the painted header
                        // range, so a spanned header selects from its first column.
                        CellRange range = this.GetPaintedColumnRange(sheetView, lastRow, col, false, columnProperty.Index);
                        col = range.Column;
                        // The touch strip may take over the press, in which case stopSelect
                        // suppresses the column selection further down.
                        stopSelect = !EditModePermanentInternal
                            && !IsModelessFormShowing
                            && (use_formulaEditor == null || !use_formulaEditor.CanCopy)
                            && this.TryOpenTouchStrip(rowProperty.Origin, columnProperty.Index, viewportIndex, false, false);

                        if (!stopSelect)
                        {
                            // LeaveCell is raised only when the active cell would move and
                            // whole-column selection is permitted. Ctrl must not be held, the mode
                            // must be Normal or ReadOnly, and the column range from lastRow to the
                            // last row must be selectable.
                            if ((use_formulaEditor == null || !use_formulaEditor.CanCopy) && !IsModelessFormShowing &&
                                sheetView.RowCount > 0 && (sheetView.ActiveColumnIndex != col || sheetView.ActiveRowIndex != newRow)
                                && (SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns
                                && !EditModePermanentInternal && System.Windows.Forms.Control.ModifierKeys != Keys.Control
                                && (OperationMode == OperationMode.Normal || OperationMode == OperationMode.ReadOnly)
                                && CanSelectRange(sheetView, lastRow, col, sheetView.RowCount - 1, col))
                            {
                                isEditModeAvailableForCell = true;
                                // Handlers may change newRow and col through the ref parameters or
                                // cancel. A cancel ends the press, and otherwise EnterCell is
                                // raised at the end.
                                started = this.spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref newRow, ref col);
                                if (started)
                                    return;
                            }
                        }
                    }

                    // Activates the row pane 0 and the pressed column viewport before any
                    // selection is made.
                    SetActiveViewportInternal(0, viewportIndex, true);
                    bool selected = false;
                    bool sameRowRange = false;
                    // blockOptionsCase selects table data in the column on a single click over an
                    // active filter bar indicator of an unselected column. It needs Normal or
                    // ReadOnly mode, cell block selection, and cell selection unit.
                    bool blockOptionsCase = (!stopAutoSortExcute && !isSelected)
                                    && isFilterBarIndicatorActive
                                    && me.Clicks == 1
                                    && (fbTableView.Owner.OperationModeInternal == OperationMode.Normal || fbTableView.Owner.OperationModeInternal == OperationMode.ReadOnly)
                                    && (SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells
                                    && fbTableView.Owner.SelectionUnitInternal == SelectionUnit.Cell;

                    // The selection ranges are scanned to decide which table block to select next.
                    // selected reflects the last range examined: whether it equals the data rows
                    // only of this column. The scan stops once a range equals the column over the
                    // whole data range.
                    if (blockOptionsCase && sheetView.SelectionModel.Count > 0)
                    {
                        int fstart, fcount, frow;
                        fstart = fbTableView.FirstDataRowIndex;
                        fcount = fbTableView.DataRowCount;
                        frow = fbTableView.DataRange.Row;
                        var rowcount = fbTableView.DataRange.RowCount;
                        var enm = sheetView.SelectionModel.GetEnumerator();
                        while (enm.MoveNext() && (enm.Current != null && !sameRowRange))
                        {
                            selected = ((CellRange)enm.Current).Equals(fstart, col, fcount, 1);
                            sameRowRange = ((CellRange)enm.Current).Equals(frow, col, rowcount, 1);
                        }
                    }
                    // A filter bar button press closes any open popup, then opens the drop-down at
                    // the button's rectangle. The area is repainted and the cursor set back to an
                    // arrow.
                    if (!stopAutoSortExcute && isFilterBarButton)
                    {
                        if (this.spreadControl.PopupManager.IsCellPopupOpen)
                        {
                            this.spreadControl.PopupManager.CloseCellPopup(this, false);
                        }
                        else if (this.spreadControl.PopupManager.IsHeaderPopupOpen)
                        {
                            this.spreadControl.PopupManager.CloseHeaderPopup(this, false);
                        }
                        else if (this.spreadControl.PopupManager.IsFilterPopupOpen)
                        {
                            this.spreadControl.PopupManager.CloseFilterPopup();
                        }

                        DrawAutoFillIndicator(sheetView, fbIndicatorRectangle, Screen.FromPoint(me.Location).WorkingArea, rowProperty, columnProperty, fbTableView);
                        this.spreadControl.Invalidate(fbIndicatorRectangle);
                        this.spreadControl.Cursor = Cursors.Arrow;
                    }
                    else if (blockOptionsCase && !sameRowRange)
                    {
                        // While a formula is being typed, the block becomes a relative range
                        // reference instead of a selection. Its end row is startRow + rowCount -
                        // 1, which is 13 in the example above.
                        if (!EditModePermanentInternal && use_formulaEditor != null && use_formulaEditor.CanCopy)
                        {
                            int startRow = fbTableView.FirstDataRowIndex;
                            int rowCount = fbTableView.DataRowCount;
                            if (selected)
                            {
                                startRow = fbTableView.DataRange.Row;
                                rowCount = fbTableView.DataRange.RowCount;
                            }
                            var reference = new GrapeCity.CalcEngine.RangeReference(startRow, col, GrapeCity.CalcEngine.CellRelation.Relative, startRow + rowCount - 1, col, GrapeCity.CalcEngine.CellRelation.Relative);
                            this.IsSelectionStarted = true;
                            this.BeginFormulaReference(this.GetActiveRowPaneIndexForSheet(sheetView), viewportIndex, reference, false);
                        }
                        else
                        {
                            this.IsSelectionStarted = true;
                            if (selected)
                            {
                                SetSelectionRange(this.GetActiveRowPaneIndexForSheet(sheetView), viewportIndex,
                                                                            fbTableView.DataRange.Row, col, fbTableView.DataRange.RowCount, -1);
                            }
                            else
                            {
                                SetSelectionRange(this.GetActiveRowPaneIndexForSheet(sheetView), viewportIndex, fbTableView.FirstDataRowIndex,
                                                                            col, fbTableView.DataRowCount, -1);
                            }
                        }
                    }
                    else if (isFilterButton && !stopAutoSortExcute)
                    {
                        if (isFilterIndicatorHit || isFilterBarButton)
                        {
                            if (legacyProtect || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.AutoFilter))
                            {
                                // Editing must stop before a filter list or menu opens. A refused
                                // stop abandons the press.
                                if (!StopCellEditing())
                                    return;

                                ResetSelectionState(!EditModePermanentInternal);

                                autoFilterOpened = true;

                                if (sheetView.AutoFilterMode == FarPoint.Win.Spread.AutoFilterMode.FilterGadget)
                                {
                                    // Filter gadget mode toggles. A new column shows its list,
                                    // while a press on the column whose list is already visible
                                    // hides it.
                                    if (col != lastFilterColumn)
                                    {
                                        ArrayList array = sheetView.GetDropDownFilterItems(col);
                                        string[] items = null;
                                        if (array != null && array.Count > 0)
                                        {
                                            // The drop-down items are copied into a string array.
                                            // The list opens just below the header band at the
                                            // column's left edge and as wide as the column. Filter
                                            // state and list behavior come from the model column.
                                            int index = sheetView.GetModelColumnFromViewColumn(col);
                                            items = new string[array.Count];
                                            array.CopyTo(items);

                                            InputState.FilterItems = items;

                                            BeginDragFill(false, true);
                                            InputState.ShowFilterList(col, sheetView.RowFilter.GetColumnFilterBy(index), new Point(columnProperty.Start, (rowProperty.Start + rowProperty.Count)), columnProperty.Width, true, sheetView.RowFilter.GetFilterColumnDefinition(index).ListBehavior);
                                            array = null;
                                        }
                                    }
                                    else if (InputState.IsVisible)
                                        InputState.HideFilterList();
                                }
                                else if (sheetView.AutoFilterMode == FarPoint.Win.Spread.AutoFilterMode.EnhancedContextMenu)
                                {
                                    if (InputState.IsVisible)
                                        InputState.HideFilterList();

                                    // The context menu is anchored at the enhanced glyph rectangle
                                    // when that mode applies, otherwise at the plain glyph
                                    // rectangle computed above.
                                    if (isAutoSortEnhancedContextMenu)
                                        ShowTableContextMenu(sheetView, fbIndicatorRectangle, Screen.FromPoint(me.Location).WorkingArea, rowProperty, columnProperty, null, cellProperty);
                                    else
                                        ShowTableContextMenu(sheetView, rcAutoSort, Screen.FromPoint(me.Location).WorkingArea, rowProperty, columnProperty, null, cellProperty);
                                }
                                // Repaints the last header row cell and the filter bar cell of the
                                // column so the glyph state updates. The press then ends.
                                InvalidateColumnHeaderCells(sheetView.ColumnHeaderRowCount - 1, col, 1, 1);
                                InvalidateFilterBar(col, 1);
                                return;
                            }
                        }

                        // Sort glyph check for a header that also has a filter glyph. Zero-width
                        // columns are excluded, matching the filter glyph rule.
                        if (!isZeroWidthColumn && lastRow == autoSortRow && sheetView.GetColumnAllowAutoSort(col))
                        {
                            bool stopSort = false;
                            if (lastRow == autoSortRow)
                                sortIndicator = sheetView.ColumnAxisModel.GetSortIndicator(col);
                            else
                                sortIndicator = SortIndicator.None;
                            if (autoSortColumns.ContainsKey(col))
                            {
                                if (leftSpan)
                                {
                                    rect.Y = ((Rectangle)autoSortColumns[col]).Y;
                                }

                                if (topSpan)
                                {
                                    rect.X = ((Rectangle)autoSortColumns[col]).X;
                                }

                                // Two-glyph layout: the sort glyph sits inside the filter glyph,
                                // as in the earlier classification.
                                if (IsLeftToRight())
                                    rcAutoSort = new Rectangle(rect.X + rect.Width - (indicatorSize * 2) - HeaderIndicatorPositionAdjusting,
                                        rect.Y + Math.Max(0, rect.Height - indicatorSize) / 2, indicatorSize,
                                        indicatorSize);
                                else
                                    rcAutoSort = new Rectangle(rect.X + indicatorSize + HeaderIndicatorPositionAdjusting,
                                        rect.Y + Math.Max(0, rect.Height - indicatorSize) / 2, indicatorSize,
                                        indicatorSize);

                                // Sorting also needs the sheet unlocked for Sort. A locked sheet
                                // makes the glyph press act like a plain header press.
                                if (rcAutoSort.Contains(me.X, me.Y) && (legacyProtect || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Sort)))
                                {
                                    this.ReleaseWorkbookLinks(this);
                                    this.ResetSelectionState(!this.EditModePermanentInternal);

                                    showAutoFilterSortMenu = true;

                                    // Without undo, the column is sorted directly. With undo,
                                    // permanent edit mode must first stop both cell and filter bar
                                    // editing, or the sort is dropped.
                                    if (AllowUndoInternal)
                                    {
                                        bool ok = true;
                                        if (EditModePermanentInternal)
                                        {
                                            ok = this.StopCellEditing();
                                            if (!this.StopFilterBarEditing())
                                                ok = false;
                                        }
                                        if (!ok)
                                            return;
                                        if (isAutoSortEnhancedContextMenu)
                                        {
                                            var res = true;
                                            // Enhanced menu sorting toggles per column using the
                                            // sheet's stored state. It is ascending unless this
                                            // same column was last sorted ascending. For example,
                                            // pressing column 3 three times gives ascending,
                                            // descending, ascending.
                                            if (sheetView.autoSortedColumn == col && sheetView.autoSortAscending)
                                            {
                                                res = false;
                                            }
                                            // The current auto-filter sort range is kept for undo,
                                            // while the new sort covers every row and column of
                                            // the sheet with one value key on the pressed column.
                                            var oldRange = new CellRange(((MWorksheet)sheetView.Worksheet).AutoFilter.Sort.Range);
                                            SpreadWorksheet2 sheet = sheetView.Worksheet;
                                            GrapeCity.Spreadsheet.Sort sort = ((GrapeCity.Spreadsheet.Win.Factory)sheet.WorkbookSet.Factory).GetSort((GrapeCity.Spreadsheet.ISortOwner)sheet);
                                            sort.Range = new GrapeCity.Spreadsheet.Reference(0, 0, ((GrapeCity.Spreadsheet.WorksheetBase)sheet).RowCount - 1, ((GrapeCity.Spreadsheet.WorksheetBase)sheet).ColumnCount - 1);
                                            ((GrapeCity.Spreadsheet.ISort)sort).SortFields.Add(col, GrapeCity.Spreadsheet.SortOn.Value, res ? GrapeCity.Spreadsheet.SortOrder.Ascending : GrapeCity.Spreadsheet.SortOrder.Descending, GrapeCity.Spreadsheet.SortDataOption.Normal);
                                            var action = new SortUndoAction2(sheetView, oldRange, sort);
                                            if (AllowUndoInternal)
                                            {
                                                UndoManager.PerformUndoAction(action);
                                            }
                                            else
                                            {
                                                action.PerformUndoAction(null);
                                            }
                                            // The stored column and direction drive the next
                                            // toggle.
                                            sheetView.autoSortedColumn = col;
                                            sheetView.autoSortAscending = res;
                                        }
                                        else
                                            UndoManager.PerformUndoAction(new AutoSortColumnUndoAction(sheetView, col, true));
                                    }
                                    else
                                    {
                                        sheetView.AutoSortColumn(col);
                                    }

                                    // A sort consumes the press, so no selection or anchor update
                                    // follows.
                                    return;
                                }
                                else
                                {
                                    stopSort = true;
                                }
                            }
                            else
                            {
                                stopSort = true;
                            }
                            if (stopSort)
                            {
                                // A plain press prepares a possible column drag when moving is
                                // allowed and the sheet is not read-only. It records the anchor
                                // point and the offset from the column's left edge, then selects
                                // the column unless in permanent edit mode.
                                if (this.AllowColumnMoveInternal && sheetView.OperationModeInternal != FarPoint.Win.Spread.OperationMode.ReadOnly)
                                {
                                    if (!IsModelessFormShowing)
                                    {
                                        // With column-span selection enabled, the drag source
                                        // column is recorded only in these cases: the column is
                                        // already selected, permanent edit mode is on,
                                        // whole-column blocks are disabled, or the operation mode
                                        // is RowMode, MultiSelect or ExtendedSelect.
                                        if (columnSpanSelectionEnabled)
                                        {
                                            if (isSelected || this.EditModePermanentInternal || (SelectionBlockOptionsInternal & FarPoint.Win.Spread.SelectionBlockOptions.Columns) == 0 || sheetView.OperationModeInternal == OperationMode.RowMode
                                                            || sheetView.OperationModeInternal == OperationMode.MultiSelect || sheetView.OperationModeInternal == OperationMode.ExtendedSelect)
                                            {
                                                clickedViewColumn = col;
                                            }
                                        }
                                        else
                                        {
                                            clickedViewColumn = col;
                                        }
                                        columnGroupAnchor = viewportIndex;
                                        anchorX = me.X;
                                        anchorY = me.Y;
                                        dragOffsetX = me.X - columnProperty.Start;
                                        if (!EditModePermanentInternal)
                                            this.UpdateColumnSelection(viewportIndex, newRow, col, lastRow, false, columnProperty.Index);
                                    }
                                }
                                else if (!EditModePermanentInternal)
                                    this.UpdateColumnSelection(viewportIndex, newRow, col, lastRow, false, columnProperty.Index);
                            }
                        }
                        else if (this.AllowColumnMoveInternal && sheetView.OperationModeInternal != FarPoint.Win.Spread.OperationMode.ReadOnly)
                        {
                            if (!IsModelessFormShowing)
                            {
                                if (columnSpanSelectionEnabled)
                                {
                                    if (isSelected || this.EditModePermanentInternal || (SelectionBlockOptionsInternal & FarPoint.Win.Spread.SelectionBlockOptions.Columns) == 0 || sheetView.OperationModeInternal == OperationMode.RowMode
                                                    || sheetView.OperationModeInternal == OperationMode.MultiSelect || sheetView.OperationModeInternal == OperationMode.ExtendedSelect)
                                    {
                                        clickedViewColumn = col;
                                    }
                                }
                                else
                                {
                                    clickedViewColumn = col;
                                }
                                columnGroupAnchor = viewportIndex;
                                anchorX = me.X;
                                anchorY = me.Y;
                                dragOffsetX = me.X - columnProperty.Start;
                                if (!EditModePermanentInternal)
                                    this.UpdateColumnSelection(viewportIndex, newRow, col, lastRow, false, columnProperty.Index);
                            }
                        }

                        else if (!EditModePermanentInternal)
                            this.UpdateColumnSelection(viewportIndex, newRow, col, lastRow, false, columnProperty.Index);
                    }
                    else if (!stopAutoSortExcute && lastRow == autoSortRow && sheetView.GetColumnAllowAutoSort(col))
                    {
                        bool stopSort = false;
                        if (lastRow == autoSortRow)
                            sortIndicator = sheetView.ColumnAxisModel.GetSortIndicator(col);
                        else
                            sortIndicator = SortIndicator.None;
                        if (autoSortColumns.ContainsKey(col) && (legacyProtect || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Sort)))
                        {
                            if (leftSpan)
                            {
                                rect.Y = ((Rectangle)autoSortColumns[col]).Y;
                            }

                            if (topSpan)
                            {
                                rect.X = ((Rectangle)autoSortColumns[col]).X;
                            }

                            if (this.IsLeftToRight())
                                rcAutoSort = new Rectangle(rect.X + rect.Width - indicatorSize - HeaderIndicatorPositionAdjusting,
                                    rect.Y + Math.Max(0, rect.Height - indicatorSize) / 2, indicatorSize,
                                    indicatorSize);
                            else
                                rcAutoSort = new Rectangle(rect.X + HeaderIndicatorPositionAdjusting,
                                    rect.Y + Math.Max(0, rect.Height - indicatorSize) / 2, indicatorSize,
                                    indicatorSize);

                            if (rcAutoSort.Contains(me.X, me.Y))
                            {
                                this.ReleaseWorkbookLinks(this);

                                // The undo path requires stopping edits in permanent edit mode. If
                                // either stop is refused, nothing is sorted, but the press still
                                // continues below.
                                if (AllowUndoInternal)
                                {
                                    bool ok = true;
                                    if (EditModePermanentInternal)
                                    {
                                        ok = this.StopCellEditing();
                                        if (!this.StopFilterBarEditing())
                                            ok = false;
                                    }
                                    if (ok)
                                    {
                                        if (isAutoSortEnhancedContextMenu && sheetView.GetColumnAllowFilter(col)
                                        && sheetView.GetColumnAllowAutoSort(col) && sheetView.AutoFilterMode == FarPoint.Win.Spread.AutoFilterMode.EnhancedContextMenu)
                                        {
                                            var res = true;
                                            if (sheetView.autoSortedColumn == col && sheetView.autoSortAscending)
                                            {
                                                res = false;
                                            }
                                            SpreadWorksheet2 sheet = sheetView.Worksheet;
                                            GrapeCity.Spreadsheet.Sort sort = ((GrapeCity.Spreadsheet.Win.Factory)sheet.WorkbookSet.Factory).GetSort((GrapeCity.Spreadsheet.ISortOwner)sheet);
                                            sort.Range = new GrapeCity.Spreadsheet.Reference(0, 0, ((GrapeCity.Spreadsheet.WorksheetBase)sheet).RowCount - 1, ((GrapeCity.Spreadsheet.WorksheetBase)sheet).ColumnCount - 1);
                                            ((GrapeCity.Spreadsheet.ISort)sort).SortFields.Add(col, GrapeCity.Spreadsheet.SortOn.Value, res ? GrapeCity.Spreadsheet.SortOrder.Ascending : GrapeCity.Spreadsheet.SortOrder.Descending, GrapeCity.Spreadsheet.SortDataOption.Normal);
                                            // The enhanced menu sort here records a header-style
                                            // range for the column as the undo range. The toggle
                                            // logic is the same as in the filter-glyph path.
                                            var action = new SortUndoAction2(sheetView, new CellRange(-1, col, -1, 1), sort);
                                            if (AllowUndoInternal)
                                            {
                                                UndoManager.PerformUndoAction(action);
                                            }
                                            else
                                            {
                                                action.PerformUndoAction(null);
                                            }
                                            sheetView.autoSortedColumn = col;
                                            sheetView.autoSortAscending = res;
                                        }
                                        else
                                            UndoManager.PerformUndoAction(new AutoSortColumnUndoAction(sheetView, col, true));
                                    }
                                }
                                else
                                {
                                    // Direct sorting also refreshes the data model so the view
                                    // shows the new order.
                                    sheetView.AutoSortColumn(col);
                                    sheetView.RefreshDataModel();
                                }
                            }
                            else
                            {
                                stopSort = true;
                            }
                        }
                        else
                        {
                            stopSort = true;
                        }
                        // A missed glyph or a locked sheet falls back to drag preparation or
                        // column selection, as for a plain press.
                        if (stopSort)
                        {
                            if (this.AllowColumnMoveInternal && sheetView.OperationModeInternal != FarPoint.Win.Spread.OperationMode.ReadOnly)
                            {
                                if (!IsModelessFormShowing)
                                {
                                    if (columnSpanSelectionEnabled)
                                    {
                                        if (isSelected || this.EditModePermanentInternal || (SelectionBlockOptionsInternal & FarPoint.Win.Spread.SelectionBlockOptions.Columns) == 0 || sheetView.OperationModeInternal == OperationMode.RowMode
                                                        || sheetView.OperationModeInternal == OperationMode.MultiSelect || sheetView.OperationModeInternal == OperationMode.ExtendedSelect)
                                        {
                                            clickedViewColumn = col;
                                        }
                                    }
                                    else
                                    {
                                        clickedViewColumn = col;
                                    }
                                    columnGroupAnchor = viewportIndex;
                                    anchorX = me.X;
                                    anchorY = me.Y;
                                    dragOffsetX = me.X - columnProperty.Start;
                                    if (!EditModePermanentInternal)
                                        this.UpdateColumnSelection(viewportIndex, newRow, col, lastRow, false, columnProperty.Index);
                                }
                            }
                            else if (!EditModePermanentInternal)
                                this.UpdateColumnSelection(viewportIndex, newRow, col, lastRow, false, columnProperty.Index);
                        }

                        // The sort indicator and selection are read again because the sort or
                        // selection above may have changed them.
                        if (lastRow == autoSortRow)
                            sortIndicator = sheetView.ColumnAxisModel.GetSortIndicator(col);
                        else
                            sortIndicator = SortIndicator.None;

                        isSelected = sheetView.SelectionModel.IsSelected(-1, col);
                        // A column that is still unselected and unsorted gets the anchor setup and
                        // column selection applied again.
                        if (!isSelected && sortIndicator == SortIndicator.None)
                        {
                            if (this.AllowColumnMoveInternal && sheetView.OperationModeInternal != FarPoint.Win.Spread.OperationMode.ReadOnly)
                            {
                                if (!IsModelessFormShowing)
                                {
                                    columnGroupAnchor = viewportIndex;
                                    anchorX = me.X;
                                    anchorY = me.Y;
                                    dragOffsetX = me.X - columnProperty.Start;
                                    if (!EditModePermanentInternal)
                                        this.UpdateColumnSelection(viewportIndex, newRow, col, lastRow, false, columnProperty.Index);
                                }
                            }
                            else if (!EditModePermanentInternal)
                                this.UpdateColumnSelection(viewportIndex, newRow, col, lastRow, false, columnProperty.Index);
                        }
                    }

                    else if (this.AllowColumnMoveInternal && sheetView.OperationModeInternal != FarPoint.Win.Spread.OperationMode.ReadOnly && !IsModelessFormShowing && !this.spreadControl.PopupManager.IsHeaderPopupOpen)
                    {

                        if (columnSpanSelectionEnabled)
                        {
                            // In this path SingleSelect also qualifies for recording the drag
                            // source column, unlike the glyph fallbacks above.
                            if (isSelected || this.EditModePermanentInternal || (SelectionBlockOptionsInternal & FarPoint.Win.Spread.SelectionBlockOptions.Columns) == 0 || sheetView.OperationModeInternal == OperationMode.RowMode
                                            || sheetView.OperationModeInternal == OperationMode.MultiSelect || sheetView.OperationModeInternal == OperationMode.ExtendedSelect || sheetView.OperationModeInternal == OperationMode.SingleSelect)
                            {
                                clickedViewColumn = col;
                            }
                        }
                        else
                        {
                            clickedViewColumn = col;
                        }
                        columnGroupAnchor = viewportIndex;
                        anchorX = me.X;
                        anchorY = me.Y;
                        dragOffsetX = me.X - columnProperty.Start;
                        // stopSelect keeps the selection untouched when the touch strip took the
                        // press.
                        if (!EditModePermanentInternal && !stopSelect)
                            this.UpdateColumnSelection(viewportIndex, newRow, col, lastRow, false, columnProperty.Index);
                    }
                    else if (!EditModePermanentInternal)
                    {
                        // While a formula can take references, the press starts a mouse-driven
                        // column reference instead of a selection. Touch hit info is passed only
                        // in touch mode.
                        if (use_formulaEditor != null && use_formulaEditor.CanCopy)
                        {
                            // A formula input whose selection unit is Row cannot take a column
                            // reference while a modeless form is open, so the press is dropped.
                            if (AllowInputingFormulas && IsModelessFormShowing && use_formulaEditor.SelectionUnit == SelectionUnit.Row)
                            {
                                return;
                            }
                            else
                            {
                                showFormulaEditor = true;
                                StartFormulaMouseSelection(-1, viewportIndex, -1, col, IsTouchStatus ? columnProperty : null, null, IsTouchStatus ? cellProperty : null);
                            }
                        }
                        else if (!stopSelect)
                        {
                            this.UpdateColumnSelection(viewportIndex, newRow, col, lastRow, false, columnProperty.Index);
                        }
                    }

                    // The selection anchor moves to the pressed header cell only when the press
                    // produced an ordinary selection. Filter bar blocks, formula references, glyph
                    // hits, sort presses and filter bar buttons leave it unchanged.
                    if (!blockOptionsCase && !showFormulaEditor && !isFilterIndicatorHit && !showAutoFilterSortMenu && !isFilterBarButton)
                    {
                        this.SetSelectionAnchor(sheetView, columnProperty.Index, rowProperty.Origin, false, true);
                    }

                    if (autoFilterOpened == false)
                    {
                        // EnterCell pairs with the LeaveCell raised earlier. It is raised only
                        // when that event was raised and not canceled, and only while lastRow and
                        // col lie within the sheet's row and column counts.
                        if (isEditModeAvailableForCell)
                        {
                            if (0 <= lastRow && lastRow < sheetView.RowCount &&
                                0 <= col && col < sheetView.ColumnCount)
                                this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                        }
                    }
                }
            }
        }
    }
}
