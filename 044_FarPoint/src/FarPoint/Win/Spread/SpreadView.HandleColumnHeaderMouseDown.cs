/*
 * Dispatches a mouse press on a spread view's column header. The point is hit-tested into a header
 * row segment, a column band, a spanned header cell and resize edges. A resize edge wins and
 * starts a drag resize or, on a double click, an auto-fit. Otherwise the filter and sort header
 * rows are resolved for the column and the hit moves to its span anchor. Button rectangles are
 * then tested to choose between opening a filter list or popup, sorting, selecting a table block
 * or the column, or recording MouseDown* and RowSplitIndex state for a column drag. A handled
 * CellClick, CellDoubleClick or LeaveCell event ends the work early.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Drawing.Imaging;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// viewportIndex is the column viewport under the pointer. When it is 0, viewport -1 is
        /// also searched for resize edges; when it is 0 or -1, the corner resize handle is searched
        /// as well. Only left presses go past the click events: other buttons raise them, fire
        /// touch strips and close drop-downs, then return.
        /// </summary>
        void HandleColumnHeaderMouseDown(int viewportIndex, MouseEventArgs e)
        {
            // Without a sheet or a host control there is nothing to hit-test or raise events on,
            // so the press is ignored.
            SheetView sheet = GetSheetView();
            if (sheet == null || spreadControl == null)
                return;

            // A right press closes shape editing before any header logic runs, even when the press
            // later lands on a resize edge.
            if (e.Button == MouseButtons.Right)
                EndShapeEditing();

            bool protect = ((sheet.Worksheet.SpreadBook.LegacyBehaviors & LegacyBehaviors.Protect) != 0);
            // allowCellOverflow gates column resizing below. It is true when the workbook has the
            // legacy Protect behavior bit, when the control ignores worksheet locks, or when the
            // FormatColumns lock permits editing. When it is false, a left press on a resize edge
            // is treated as a plain header hit instead of starting a resize.
            bool allowCellOverflow = protect || spreadControl.IgnoreWorksheetLocks || IsEditAllowed(sheet.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns);

            SheetSegment rowSegment = GetRowSegmentEnd(e.Y);
            AxisBand columnBand = GetColumnSegmentByViewport(viewportIndex, e.X);
            CellSpan headerCell = GetColumnHeaderCellEnd(viewportIndex, e.X, e.Y);
            AxisBand resizeBand = FindColumnResizeInternal(viewportIndex, e.X, IsTouchStatus);
            // frozenResizeBand is looked up in viewport -1, and only when the press is in viewport
            // 0, so viewport -1's resize edges are also reachable from viewport 0.
            AxisBand frozenResizeBand = viewportIndex == 0 ? FindColumnResizeInternal(-1, e.X, IsTouchStatus) : null;
            // ResolveColumnHit may rewrite the column band, header cell and both resize bands by
            // reference, using touch status and whichever resize band was found. Every later test
            // therefore uses the values left by this call, not the raw hit-test results.
            ResolveColumnHit(IsTouchStatus, resizeBand != null ? resizeBand : frozenResizeBand, sheet, viewportIndex, rowSegment, ref columnBand, ref headerCell, ref resizeBand, ref frozenResizeBand, true);
            // The corner resize handle is searched only for viewports -1 and 0. It is consulted
            // only when neither of the other resize bands is in effect.
            AxisBand cornerResizeBand = (viewportIndex == -1 || viewportIndex == 0) ? FindColumnResizeHandle(e.X) : null;

            // handled records whether user code consumed a raised event. selectionChanging records
            // that LeaveCell was raised, so that EnterCell is raised at the end. flagSkipFilter
            // suppresses that EnterCell after a filter button press.
            bool handled = false;
            bool selectionChanging = false;
            bool flagSkipFilter = false;
            // autoFilterRowIndex holds a column, not a row. It is set to the column whose filter
            // list is open, and a later press on that same column closes the list instead of
            // reopening it.
            int autoFilterRowIndex = -1;
            // autoFilterRangeColumnIndex is the header row that carries filter buttons. A value of
            // -1, or one at or past the header row count, falls back to the last header row: with
            // three header rows, -1 becomes 2.
            int autoFilterRangeColumnIndex = sheet.ColumnHeaderAutoFilterIndex;
            if (autoFilterRangeColumnIndex == -1 || autoFilterRangeColumnIndex >= sheet.ColumnHeaderDataModel.RowCount)
                autoFilterRangeColumnIndex = sheet.ColumnHeaderDataModel.RowCount - 1;
            if (ActiveNoteRenderer != null && ActiveNoteRenderer.IsOpen)
                autoFilterRowIndex = ActiveNoteRenderer.ColumnIndex;
            SortIndicator sortIndicator = SortIndicator.None;
            // autoSortRowIndex is the header row that carries the sort indicator, with the same
            // fallback to the last header row.
            int autoSortRowIndex = sheet.ColumnHeader.AutoSortIndex;
            if (autoSortRowIndex == -1 || autoSortRowIndex >= sheet.ColumnHeaderDataModel.RowCount)
                autoSortRowIndex = sheet.ColumnHeaderDataModel.RowCount - 1;

            if (columnBand != null)
            {
                // A spanned header cell supplies its anchor column. The axis models that support
                // it then override the sheet-wide filter and sort rows per column, after mapping
                // the view column to a model column.
                int headerColumn = headerCell != null ? headerCell.AnchorColumn : columnBand.Index;
                if (sheet.ColumnAxisModel is IAutoFilterIndexSupport)
                {
                    autoFilterRangeColumnIndex = ((IAutoFilterIndexSupport)sheet.ColumnAxisModel).GetAutoFilterIndex(sheet.GetModelColumnFromViewColumn(headerColumn));
                    // Here any negative result, not only -1, falls back to the last header row.
                    if (autoFilterRangeColumnIndex < 0 || autoFilterRangeColumnIndex >= sheet.ColumnHeaderDataModel.RowCount)
                        autoFilterRangeColumnIndex = sheet.ColumnHeaderDataModel.RowCount - 1;
                }
                if (sheet.ColumnAxisModel is IAutoSortIndexSupport)
                {
                    autoSortRowIndex = ((IAutoSortIndexSupport)sheet.ColumnAxisModel).GetAutoSortIndex(sheet.GetModelColumnFromViewColumn(headerColumn));
                    if (autoSortRowIndex < 0 || autoSortRowIndex >= sheet.ColumnHeaderDataModel.RowCount)
                        autoSortRowIndex = sheet.ColumnHeaderDataModel.RowCount - 1;
                }
            }

            // Data models with group support turn both features off by setting the rows to -1. The
            // span adjustment below cannot move a -1 for a span starting at row 0 or later.
            // canFilter and the sort branches both require row to equal these values.
            if (sheet.DataModel is IGroupSupport)
            {
                autoSortRowIndex = -1;
                autoFilterRangeColumnIndex = -1;
            }

            // In edit-overflow mode, the control takes focus before any handling if it does not
            // already have it.
            if (EffectiveAllowEditOverflow && !spreadControl.ContainsFocus)
                spreadControl.Focus();

            // The hovered header is repainted before any action, whichever branch follows.
            InvalidateHoveredHeader();

            // resizeCell is the header cell whose anchor column seeds the touch strip when a
            // resize starts. If no header cell was hit on a single left click, it is looked up at
            // the start of the resize band: a regular band in this viewport, or a sizeable frozen
            // band in viewport -1.
            CellSpan resizeCell = headerCell;
            if (resizeCell == null && e.Button == MouseButtons.Left && e.Clicks == 1 && rowSegment != null)
            {
                if (resizeBand != null)
                    resizeCell = GetColumnHeaderCellStart(viewportIndex, rowSegment.Index, resizeBand.Index);
                else if (frozenResizeBand != null && sheet.GetColumnSizeable(frozenResizeBand.Index))
                    resizeCell = GetColumnHeaderCellStart(-1, rowSegment.Index, frozenResizeBand.Index);
            }

            // hitHeader decides whether the header logic below runs. Resize edges are tried in
            // order: this viewport's band, then the frozen band if its column is sizeable, then
            // the corner handle. A press that hits none of them is a header hit.
            bool hitHeader = false;
            if (resizeBand != null)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (allowCellOverflow)
                    {
                        // A single left press starts a drag resize at e.X and tries to begin a
                        // touch strip. A double left press prepares the owner for auto-fit and
                        // then fits the column. Presses with more clicks do nothing. Without
                        // resize permission, the press falls through to the header logic.
                        if (e.Clicks == 1)
                        {
                            StartColumnResizing(viewportIndex, resizeBand.Index, e.X);
                            TryBeginTouchStrip(rowSegment != null ? rowSegment.Index : -1, resizeCell != null ? resizeCell.AnchorColumn : resizeBand.Index, viewportIndex, false, false);
                        }
                        else if (e.Clicks == 2)
                        {
                            Owner.PrepareColumnAutoFit();
                            AutoFitColumn(resizeBand.Index);
                        }
                    }
                    else
                    {
                        hitHeader = true;
                    }
                }
                else if (e.Button == MouseButtons.Right && IsTouchStatus && !spreadControl.GetRootWorkbook().IsPopupSuppressed)
                {
                    // A right press on a resize edge fires the touch strip only in touch mode, and
                    // only when the root workbook does not suppress popups. It never reaches the
                    // header logic, because hitHeader stays false.
                    UpdateTouchStripFiring(true, true);
                }
            }
            else if (frozenResizeBand != null && sheet.GetColumnSizeable(frozenResizeBand.Index))
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (allowCellOverflow)
                    {
                        if (e.Clicks == 1)
                        {
                            // Frozen-band resizes pass viewport -1 to both calls, because the band
                            // was found in that viewport rather than in viewportIndex.
                            StartColumnResizing(-1, frozenResizeBand.Index, e.X);
                            TryBeginTouchStrip(rowSegment != null ? rowSegment.Index : -1, resizeCell != null ? resizeCell.AnchorColumn : frozenResizeBand.Index, -1, false, false);
                        }
                        else if (e.Clicks == 2)
                        {
                            Owner.PrepareColumnAutoFit();
                            AutoFitColumn(frozenResizeBand.Index);
                        }
                    }
                    else
                    {
                        hitHeader = true;
                    }
                }
                else if (e.Button == MouseButtons.Right && IsTouchStatus && !spreadControl.GetRootWorkbook().IsPopupSuppressed)
                {
                    UpdateTouchStripFiring(true, true);
                }
            }
            else if (cornerResizeBand != null)
            {
                // The corner handle reacts only to a single left press and resizes with viewport
                // -2. Other presses on it do nothing further. Without resize permission, the press
                // becomes a header hit.
                if (e.Button == MouseButtons.Left && e.Clicks == 1)
                {
                    if (allowCellOverflow)
                        StartColumnResizing(-2, cornerResizeBand.Index, e.X);
                    else
                        hitHeader = true;
                }
            }
            else
            {
                hitHeader = true;
            }

            // The header logic needs both a header row and a column. A header hit missing either
            // one ends the method here.
            if (hitHeader && rowSegment != null && columnBand != null)
            {
                // btnSize is the filter and sort button edge length, scaled by the owner's scale
                // dimension. Every button rectangle computed below is a btnSize square.
                int btnSize = FarPoint.Win.Spread.CellType.ColumnHeaderRenderer.GetFilterSortButtonSize(this.OwnerScaleDimension);
                Rectangle headerAutoFilterRect = Rectangle.Empty;
                int row;
                int column;

                // row and column come from the hit header cell when there is one, otherwise from
                // the row segment and column band indices.
                if (headerCell != null)
                {
                    row = headerCell.Row;
                    column = headerCell.Column;
                }
                else
                {
                    row = rowSegment.Index;
                    column = columnBand.Index;
                }

                // selected is read before the span remap below, so it reflects the column actually
                // under the pointer, not the span's anchor column.
                bool selected = sheet.SelectionModel.IsSelected(-1, column);

                CellRange span = sheet.ColumnHeaderSpanModel.Find(row, column);
                // When the hit lies inside a header span, the action is moved to the span's anchor
                // cell, both when it spans several rows and when it spans several columns.
                if (span != null && (span.Row != row || span.Column != column))
                {
                    row = span.Row;
                    column = span.Column;
                }

                // If the filter or sort row lies inside the hit span below its first row, it is
                // moved up to the span's first row, which is where row now points. Example: a span
                // at row 0 with RowCount 3 and autoSortRowIndex 2 gives 0 < 2 < 3, so
                // autoSortRowIndex becomes 0 and matches row.
                if (span != null)
                {
                    if (span.Row < autoFilterRangeColumnIndex && autoFilterRangeColumnIndex < span.Row + span.RowCount)
                    {
                        autoFilterRangeColumnIndex = span.Row;
                    }
                    if (span.Row < autoSortRowIndex && autoSortRowIndex < span.Row + span.RowCount)
                    {
                        autoSortRowIndex = span.Row;
                    }
                }

                // rowTables and columnTables are true when the point falls in viewport -1 along
                // that axis. In that case the cached filter or sort rectangle for the column
                // supplies the Y or X of the header rectangle, instead of the hit geometry.
                int rowViewportIndex = GetRowViewportIndexFromY(e.Y);
                bool rowTables = false;
                bool columnTables = false;

                if (rowViewportIndex == -1)
                {
                    rowTables = true;
                }

                int columnViewportIndex = GetColumnViewportIndexFromX(e.X);
                if (columnViewportIndex == -1)
                {
                    columnTables = true;
                }

                // rect is the header rectangle that button positions are computed from: the
                // spanned header cell when one was hit, otherwise the band and segment under the
                // pointer.
                Rectangle rect;
                if (headerCell != null)
                    rect = new Rectangle(headerCell.X, headerCell.Y, headerCell.Width, headerCell.Height);
                else if (rowSegment != null && columnBand != null)
                    rect = new Rectangle(columnBand.Start, rowSegment.Origin, columnBand.Size, rowSegment.Size);
                else
                    rect = GetColumnHeaderCellRectangle(columnViewportIndex, row, column);

                // useContextMenu requires enhanced sort menus, filtering and auto-sort both
                // allowed for the column, and EnhancedContextMenu filter mode.
                bool useContextMenu = sheet.AutoSortEnhancedContextMenu && sheet.GetColumnAllowFilter(column) && sheet.GetColumnAllowAutoSort(column) && sheet.AutoFilterMode == AutoFilterMode.EnhancedContextMenu;
                // canFilter needs a filter mode other than FilterBar, a visible
                // ActiveNoteRenderer, the press on the filter row, and either filtering allowed
                // for the column or the context menu in use.
                bool canFilter = sheet.AutoFilterMode != AutoFilterMode.FilterBar && ActiveNoteRenderer.Visible && row == autoFilterRangeColumnIndex && (sheet.GetColumnAllowFilter(column) || useContextMenu);
                // A zero-width column drawn with the Enhanced resize-zero indicator never gets a
                // filter hit, so such a press continues as a header press.
                bool isResizeZeroIndicatorEnhancedRendering = (this.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced) && (columnBand.Size == 0);
                canFilter = canFilter && !isResizeZeroIndicatorEnhancedRendering;

                bool autoFilterButtonHit = false;
                bool sortButtonHit = false;
                bool rangePointerStarted = false;
                // Table filter hotspots are disabled while a modeless form is showing.
                bool canShowHotspotFilterButton = !IsModelessFormShowing;
                bool scrollableAutoFilterButtonHit = false;
                // check scrolling area button
                TableView autoFilterActiveTable = sheet.GetTable(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                Rectangle scrollableAutoFilterRect = Rectangle.Empty;
                bool canShowScrollableAutoFilter = canShowHotspotFilterButton && IsTableHeaderVisible(sheet, autoFilterActiveTable) && autoFilterActiveTable.DataRange.IntersectColumn(column);
                // Table buttons are looked up in buttonsByCell under the key (0, viewport, first
                // data-range row, column). In read-only operation the lookup is skipped, so no
                // table button can be hit.
                if (canShowScrollableAutoFilter && sheet.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly && this.buttonsByCell.ContainsKey(new CellKey(0, viewportIndex, autoFilterActiveTable.DataRange.Row, column)))
                {
                    scrollableAutoFilterRect = this.buttonsByCell[new CellKey(0, viewportIndex, autoFilterActiveTable.DataRange.Row, column)].Bounds2;
                    // Touch mode grows the hit area by 6 pixels on each side: a 16×16 button at
                    // (100, 4) is tested as (94, -2, 28, 28). The later Inflate(-6, -6) restores
                    // the local copy, because the rectangle is reused to place an indicator or a
                    // popup.
                    if (IsTouchStatus)
                        scrollableAutoFilterRect.Inflate(6, 6);

                    scrollableAutoFilterButtonHit = scrollableAutoFilterRect.Contains(e.Location);

                    // A hit on a visible table button returns here and leaves the press to that
                    // button. A hit on a button that is not visible continues.
                    if (scrollableAutoFilterButtonHit && this.buttonsByCell[new CellKey(0, viewportIndex, autoFilterActiveTable.DataRange.Row, column)].IsVisible)
                        return;

                    if (IsTouchStatus)
                        scrollableAutoFilterRect.Inflate(-6, -6);
                }

                if (canFilter)
                {
                    // auto filter
                    if (useContextMenu)
                    {
                        // In context-menu mode, the header button comes from dragFillStateByKey
                        // under (0, viewport, -1, column), and only when no table button applies.
                        // Its bounds go into scrollableAutoFilterRect, which later anchors the
                        // filter popup. A hit on a visible button returns, as in the table case.
                        DropDownButtonInfo button = null;
                        if (!canShowScrollableAutoFilter && this.dragFillStateByKey.TryGetValue(new CellKey(0, viewportIndex, -1, column), out button) && button != null)
                        {
                            scrollableAutoFilterRect = button.Bounds2;
                            if (IsTouchStatus)
                                scrollableAutoFilterRect.Inflate(6, 6);

                            autoFilterButtonHit = scrollableAutoFilterRect.Contains(e.Location);

                            if (autoFilterButtonHit && button.IsVisible)
                                return;

                            if (IsTouchStatus)
                                scrollableAutoFilterRect.Inflate(-6, -6);
                        }
                    }
                    else
                    {
                        // Otherwise the filter button rectangle is computed here. In viewport -1,
                        // the cached ColumnFilterStates rectangle supplies the Y or X.
                        if (ColumnFilterStates.ContainsKey(column))
                        {
                            if (rowTables)
                            {
                                Rectangle r = (Rectangle)ColumnFilterStates[column];
                                rect.Y = r.Y;
                            }
                            if (columnTables)
                            {
                                Rectangle r = (Rectangle)ColumnFilterStates[column];
                                rect.X = r.X;
                            }
                        }

                        // The button sits at the far edge in left-to-right layout and at the near
                        // edge otherwise, centred vertically. Example: rect (100, 0, 80, 20) with
                        // btnSize 16 gives X = 164 - HeaderIndicatorPositionAdjusting and Y = 0 +
                        // (20 - 16) / 2 = 2. Math.Max stops a header shorter than the button from
                        // pushing Y above rect.Y.
                        if (IsLeftToRight())
                        {
                            headerAutoFilterRect = new Rectangle(rect.X + rect.Width - btnSize - HeaderIndicatorPositionAdjusting, rect.Y + (Math.Max(0, rect.Height - btnSize) / 2), btnSize, btnSize);
                        }
                        else
                        {
                            headerAutoFilterRect = new Rectangle(rect.X + HeaderIndicatorPositionAdjusting, rect.Y + (Math.Max(0, rect.Height - btnSize) / 2), btnSize, btnSize);
                        }
                        autoFilterButtonHit = headerAutoFilterRect.Contains(e.X, e.Y);
                    }
                }

                bool flagClickSortHeader = false;

                // A multi-click press first raises CellDoubleClick with the header flag set. If
                // user code does not handle it, no modeless form is showing, grouping is allowed,
                // the column is non-negative and no filter button was hit, the column is grouped
                // through GroupColumnUndoAction.
                if (e.Clicks > 1)
                {
                    handled = spreadControl.RaiseCellDoubleClick(this, row, column, e.X, e.Y, e.Button, true, false, false, rowSegment.Index, columnBand.Index);

                    if (IsModelessFormShowing == false && handled == false && sheet.AllowGroup && column >= 0)
                    {
                        if (autoFilterButtonHit == false && scrollableAutoFilterButtonHit == false)
                        {
                            // With undo enabled, the action's result becomes handled. A true
                            // result pushes the newest selection range to the owner and then ends
                            // the method at the handled check below. Without undo, handled stays
                            // false and processing continues.
                            if (UndoEnabled == true)
                            {
                                handled = this.UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheet, column, false));
                            }
                            else
                            {
                                FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction action = new FarPoint.Win.Spread.UndoRedo.GroupColumnUndoAction(sheet, column, false);
                                action.PerformUndoAction(this);
                            }
                            if (handled && Owner != null && sheet != null && sheet.SelectionModel != null && sheet.SelectionModel.Count > 0)
                            {
                                Owner.OnSetSelection(this, sheet.SelectionModel[sheet.SelectionModel.Count - 1]);
                            }
                        }
                    }
                }

                // headerClicked is true when the press lands on the header body rather than on a
                // button. An unselected column with a table button, a table button hit and a
                // filter button hit are all excluded. On the sort row, the cached sort rectangle
                // is tested, and a press inside it is not a body click.
                bool headerClicked = false;
                if ((canShowScrollableAutoFilter && !selected) || scrollableAutoFilterButtonHit)
                    headerClicked = false;
                else if (canFilter)
                {
                    if (autoFilterButtonHit || scrollableAutoFilterButtonHit)
                    {
                        headerClicked = false;
                    }
                    else if (row == autoSortRowIndex && sheet.GetColumnAllowAutoSort(column))
                    {
                        if (row == autoSortRowIndex)
                        {
                            sortIndicator = sheet.ColumnAxisModel.GetSortIndicator(column);
                        }
                        else
                        {
                            sortIndicator = SortIndicator.None;
                        }
                        if (ColumnSortStates.ContainsKey(column))
                        {
                            if (rowTables)
                            {
                                Rectangle r = (Rectangle)ColumnSortStates[column];
                                rect.Y = r.Y;
                            }
                            if (columnTables)
                            {
                                Rectangle r = (Rectangle)ColumnSortStates[column];
                                rect.X = r.X;
                            }
                            // With a filter button present, the sort button sits one button
                            // further inward. Example: rect X 100, width 80 and btnSize 16 put the
                            // sort button at 148 - adjust in left-to-right layout, next to the
                            // filter button at 164 - adjust.
                            if (IsLeftToRight())
                            {
                                headerAutoFilterRect = new Rectangle(rect.X + rect.Width - (btnSize * 2) - HeaderIndicatorPositionAdjusting, rect.Y + (Math.Max(0, rect.Height - btnSize) / 2), btnSize, btnSize);
                            }
                            else
                            {
                                headerAutoFilterRect = new Rectangle(rect.X + btnSize + HeaderIndicatorPositionAdjusting, rect.Y + (Math.Max(0, rect.Height - btnSize) / 2), btnSize, btnSize);
                            }
                            if (headerAutoFilterRect.Contains(e.X, e.Y))
                            {
                                headerClicked = false;
                            }
                            else
                            {
                                headerClicked = true;
                            }
                        }
                        else
                        {
                            headerClicked = true;
                        }
                    }
                    else
                    {
                        headerClicked = true;
                    }
                }
                else if (row == autoSortRowIndex && sheet.GetColumnAllowAutoSort(column))
                {
                    if (row == autoSortRowIndex)
                    {
                        sortIndicator = sheet.ColumnAxisModel.GetSortIndicator(column);
                    }
                    else
                    {
                        sortIndicator = SortIndicator.None;
                    }
                    // If no sort rectangle is cached for the column, the whole header counts as a
                    // body click.
                    if (ColumnSortStates.ContainsKey(column))
                    {
                        if (rowTables)
                        {
                            Rectangle r = (Rectangle)ColumnSortStates[column];
                            rect.Y = r.Y;
                        }
                        if (columnTables)
                        {
                            Rectangle r = (Rectangle)ColumnSortStates[column];
                            rect.X = r.X;
                        }
                        // Without a filter button, the sort button takes the edge slot that a
                        // filter button would otherwise use.
                        if (IsLeftToRight())
                        {
                            headerAutoFilterRect = new Rectangle(rect.X + rect.Width - btnSize - HeaderIndicatorPositionAdjusting, rect.Y + (Math.Max(0, rect.Height - btnSize) / 2), btnSize, btnSize);
                        }
                        else
                        {
                            headerAutoFilterRect = new Rectangle(rect.X + HeaderIndicatorPositionAdjusting, rect.Y + (Math.Max(0, rect.Height - btnSize) / 2), btnSize, btnSize);
                        }
                        if (headerAutoFilterRect.Contains(e.X, e.Y))
                        {
                            headerClicked = false;
                        }
                        else
                        {
                            headerClicked = true;
                        }
                    }
                    else
                    {
                        headerClicked = true;
                    }
                }
                else
                {
                    headerClicked = true;
                }

                // flagClickSortHeader keeps the body-click result for the rest of the method. The
                // later table, filter and sort branches run only when it is false.
                flagClickSortHeader = headerClicked;

                // Only a single body press raises CellClick. A handled result from either click
                // event, or a control that has gone null, stops the press here.
                if (headerClicked && e.Clicks == 1)
                {
                    handled = spreadControl.RaiseCellClick(this, row, column, e.X, e.Y, e.Button, true, false, false, rowSegment.Index, columnBand.Index);
                }
                if (handled || spreadControl == null)
                {
                    return; // user intercepted this event
                }

                // Non-left presses end here. In touch mode a right press fires the touch strip.
                // Then a visible combo box or, failing that, a visible list box is hidden;
                // otherwise a visible column-functions drop-down is hidden.
                if (e.Button != MouseButtons.Left)
                {
                    if (e.Button == MouseButtons.Right && IsTouchStatus && !spreadControl.GetRootWorkbook().IsPopupSuppressed)
                    {
                        UpdateTouchStripFiring(true, true);
                    }
                    if (spreadControl.dropDownHost.IsComboBoxVisible)
                    {
                        spreadControl.dropDownHost.HideComboBox(this, false);
                        return;
                    }
                    if (spreadControl.dropDownHost.IsListBoxVisible)
                    {
                        spreadControl.dropDownHost.HideListBox(this, false);
                        return;
                    }
                    if (spreadControl.dropDownHost.IsColumnFunctionsVisible)
                    {
                        spreadControl.dropDownHost.HideColumnFunctions();
                    }
                    return;
                }

                // A cell editor whose caret is not at the end must stop editing first, and the
                // press is dropped if it refuses. An editor with the caret at the end stays open,
                // and later branches use the press to insert a range reference into it.
                IFormulaEditor2 oEditor = ActiveCellEditor;
                if (oEditor != null && !oEditor.IsCaretAtEnd)
                {
                    if (!StopCellEditing())
                    {
                        return;
                    }
                }

                // Filter bar editing must also end, or the press is dropped.
                if (!StopFilterBarEditing())
                {
                    return;
                }
                // tempRow is the first visible row, which becomes the active row when the column
                // is selected. LeaveCell may change it by reference.
                int tempRow = FindVisibleRowForward(0, false);
                bool cancel = false;

                if (flagClickSortHeader)
                {
                    // For a body press, column moves to the start column of its span range. cancel
                    // becomes true when TryBeginTouchStrip returns true, which requires no edit
                    // overflow, no modeless form and no caret-at-end editor. A true cancel skips
                    // the selection in the generic branches below.
                    CellRange csr = GetColumnSpanRange(sheet, row, column, false, columnBand.Index);
                    column = csr.Column;
                    cancel = (!EffectiveAllowEditOverflow && !this.IsModelessFormShowing && (oEditor == null || !oEditor.IsCaretAtEnd) && TryBeginTouchStrip(rowSegment.Index, columnBand.Index, viewportIndex, false, false));
                    if (cancel == false)
                    {
                        if ((oEditor == null || !oEditor.IsCaretAtEnd))
                        {
                            if (IsModelessFormShowing == false && sheet.RowCount > 0)
                            {
                                if (sheet.ActiveColumnIndex != column || sheet.ActiveRowIndex != tempRow)
                                {
                                    // LeaveCell is raised only when all of these hold: the active
                                    // cell would move, column selection blocks are enabled, edit
                                    // overflow is off, Shift is not the held modifier, the mode is
                                    // Normal or ReadOnly, and IsCellSelectionAllowed accepts the
                                    // column down to the last sheet row. The handler can redirect
                                    // tempRow and column, or cancel the whole press.
                                    if ((SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Columns) == FarPoint.Win.Spread.SelectionBlockOptions.Columns && !EffectiveAllowEditOverflow && Control.ModifierKeys != Keys.Shift)
                                    {
                                        if (this.OperationMode == FarPoint.Win.Spread.OperationMode.Normal || this.OperationMode == FarPoint.Win.Spread.OperationMode.ReadOnly)
                                        {
                                            if (IsCellSelectionAllowed(sheet, row, column, sheet.RowCount - 1, column))
                                            {
                                                selectionChanging = true;
                                                handled = spreadControl.RaiseLeaveCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex, ref tempRow, ref column);
                                                if (handled)
                                                {
                                                    return; // user intercepted this event
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The pressed viewport becomes the active pane before any selection is made.
                SetActivePane(0, viewportIndex, true);

                bool selectEntireColumn = false;
                bool columnScrollableAutoFilterButtonHit = false;
                // checkTableColumn marks a single press on an unselected column with a table
                // button that is not a body click. It also requires the table owner in Normal or
                // ReadOnly mode, cell block selection enabled, and Cell as the selection unit.
                bool checkTableColumn = !flagClickSortHeader && !selected && canShowScrollableAutoFilter && e.Clicks == 1 && (autoFilterActiveTable.Owner.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.Normal || autoFilterActiveTable.Owner.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.ReadOnly) && ((SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Cells) == FarPoint.Win.Spread.SelectionBlockOptions.Cells) && autoFilterActiveTable.Owner.EffectiveSelectionUnit == FarPoint.Win.Spread.Model.SelectionUnit.Cell;
                // The loop compares each selection range with two blocks of the column:
                // FirstDataRowIndex with DataRowCount, and the DataRange rows. It stops once a
                // range equals the DataRange block. columnScrollableAutoFilterButtonHit is
                // overwritten on each pass, so it reflects the last range compared.
                if (checkTableColumn && sheet.SelectionModel.Count > 0)
                {
                    int unScrollableAutoFilterRow = autoFilterActiveTable.FirstDataRowIndex;
                    int unScrollableAutoFilterRowCount = autoFilterActiveTable.DataRowCount;
                    int scrollableAutoFilterRow = autoFilterActiveTable.DataRange.Row;
                    int scrollableAutoFilterRowCount = autoFilterActiveTable.DataRange.RowCount;
                    IEnumerator ie = sheet.SelectionModel.GetEnumerator();
                    while (ie.MoveNext() && ie.Current != null && !selectEntireColumn)
                    {
                        columnScrollableAutoFilterButtonHit = ((FarPoint.Win.Spread.Model.CellRange)ie.Current).Equals(unScrollableAutoFilterRow, column, unScrollableAutoFilterRowCount, 1);
                        selectEntireColumn = ((FarPoint.Win.Spread.Model.CellRange)ie.Current).Equals(scrollableAutoFilterRow, column, scrollableAutoFilterRowCount, 1);
                    }
                }

                // A hit on a visible table button already returned, so this branch handles a hit
                // inside the bounds of a table button whose IsVisible is false. Open drop-downs
                // are closed, the autofill indicator is drawn at the button rectangle within the
                // screen's working area, and the cursor resets to an arrow.
                if (!flagClickSortHeader && scrollableAutoFilterButtonHit)
                {
                    if (spreadControl.dropDownHost.IsComboBoxVisible)
                    {
                        spreadControl.dropDownHost.HideComboBox(this, false);
                    }
                    else if (spreadControl.dropDownHost.IsListBoxVisible)
                    {
                        spreadControl.dropDownHost.HideListBox(this, false);
                    }
                    else if (spreadControl.dropDownHost.IsColumnFunctionsVisible)
                    {
                        spreadControl.dropDownHost.HideColumnFunctions();
                    }

                    RenderAutoFillIndicator(sheet, scrollableAutoFilterRect, Screen.FromPoint(e.Location).WorkingArea, rowSegment, columnBand, autoFilterActiveTable);
                    spreadControl.Invalidate(scrollableAutoFilterRect);
                    spreadControl.Cursor = Cursors.Arrow;
                }
                else if (checkTableColumn && !selectEntireColumn)
                {
                    // When a formula editor's caret is at the end, the block is inserted as a
                    // relative range reference instead of being selected. Example: start 3 and
                    // count 5 reference rows 3 to 7 of the column.
                    if (!EffectiveAllowEditOverflow && oEditor != null && oEditor.IsCaretAtEnd)
                    {
                        int start = autoFilterActiveTable.FirstDataRowIndex;
                        int count = autoFilterActiveTable.DataRowCount;
                        if (columnScrollableAutoFilterButtonHit)
                        {
                            start = autoFilterActiveTable.DataRange.Row;
                            count = autoFilterActiveTable.DataRange.RowCount;
                        }

                        GrapeCity.CalcEngine.RangeReference rangeReference = new GrapeCity.CalcEngine.RangeReference(start, column, GrapeCity.CalcEngine.CellRelation.Relative, start + count - 1, column, GrapeCity.CalcEngine.CellRelation.Relative);
                        this.isRowSelecting = true;
                        UpdateFormulaReference(GetActiveRowPaneForSheet(sheet), viewportIndex, rangeReference, false);
                    }
                    else
                    {
                        this.isRowSelecting = true;
                        // SelectBlock receives the block's start row, the column and the block's
                        // row count.
                        if (columnScrollableAutoFilterButtonHit)
                            SelectBlock(GetActiveRowPaneForSheet(sheet), viewportIndex, autoFilterActiveTable.DataRange.Row, column, autoFilterActiveTable.DataRange.RowCount, -1);
                        else
                            SelectBlock(GetActiveRowPaneForSheet(sheet), viewportIndex, autoFilterActiveTable.FirstDataRowIndex, column, autoFilterActiveTable.DataRowCount, -1);
                    }
                }
                else if (canFilter && flagClickSortHeader == false)
                {
                    // A filter button press ends cell editing and resets selection state. It also
                    // sets flagSkipFilter, so EnterCell is not raised at the end.
                    if (autoFilterButtonHit || scrollableAutoFilterButtonHit)
                    {
                        if (!StopCellEditing())
                            return;
                        ResetSelectionState(!EffectiveAllowEditOverflow);

                        flagSkipFilter = true;
                        // In Standard mode, a press on another column opens that column's
                        // drop-down list under the header row, at the band's left edge and with
                        // the band's width. The list is fed with a string copy of
                        // GetDropDownFilterItems and the model column's current filter; no list
                        // opens when there are no items. A press on the column whose list is open
                        // closes it instead.
                        if (sheet.AutoFilterMode == AutoFilterMode.Standard)
                        {
                            if (column != autoFilterRowIndex)
                            {
                                ArrayList items = sheet.GetDropDownFilterItems(column);
                                string[] newItems = null;
                                if (items != null && items.Count > 0)
                                {
                                    int modelColumn = sheet.GetModelColumnFromViewColumn(column);
                                    newItems = new string[items.Count];
                                    items.CopyTo(newItems);
                                    ActiveNoteRenderer.MyItems = newItems;
                                    BeginDragFill(false, true);
                                    ActiveNoteRenderer.FilterMultipleBy(column, sheet.RowFilter.GetColumnFilterBy(modelColumn), new Point(columnBand.Start, rowSegment.Origin + rowSegment.Size), columnBand.Size, true, sheet.RowFilter.GetFilterColumnDefinition(modelColumn).ListBehavior);
                                    items = null;
                                }
                            }
                            else if (ActiveNoteRenderer.IsOpen)
                            {
                                ActiveNoteRenderer.ListBoxHide();
                            }
                        }
                        else if (sheet.AutoFilterMode == AutoFilterMode.EnhancedContextMenu)
                        {
                            // EnhancedContextMenu mode closes any open list, then shows the filter
                            // popup. The popup is anchored on the context-menu button bounds or on
                            // the computed header button rectangle.
                            if (ActiveNoteRenderer.IsOpen)
                            {
                                ActiveNoteRenderer.ListBoxHide();
                            }

                            if (useContextMenu)
                                ShowFilterPopup(sheet, scrollableAutoFilterRect, Screen.FromPoint(e.Location).WorkingArea, rowSegment, columnBand, null, headerCell);
                            else
                                ShowFilterPopup(sheet, headerAutoFilterRect, Screen.FromPoint(e.Location).WorkingArea, rowSegment, columnBand, null, headerCell);
                        }
                        // The column's cell in the last header row and its filter bar cell are
                        // repainted so the button shows its new state.
                        InvalidateColumnHeaderCells(sheet.ColumnHeaderRowCount - 1, column, 1, 1);
                        InvalidateFilterBar(column, 1);
                    }
                    else if (isResizeZeroIndicatorEnhancedRendering == false && row == autoSortRowIndex && sheet.GetColumnAllowAutoSort(column))
                    {
                        bool cancelHeaderClick = false;
                        if (row == autoSortRowIndex)
                        {
                            sortIndicator = sheet.ColumnAxisModel.GetSortIndicator(column);
                        }
                        else
                        {
                            sortIndicator = SortIndicator.None;
                        }
                        if (ColumnSortStates.ContainsKey(column))
                        {
                            if (rowTables)
                            {
                                Rectangle r = (Rectangle)ColumnSortStates[column];
                                rect.Y = r.Y;
                            }
                            if (columnTables)
                            {
                                Rectangle r = (Rectangle)ColumnSortStates[column];
                                rect.X = r.X;
                            }
                            if (IsLeftToRight())
                            {
                                headerAutoFilterRect = new Rectangle(rect.X + rect.Width - (btnSize * 2) - HeaderIndicatorPositionAdjusting, rect.Y + (Math.Max(0, rect.Height - btnSize) / 2), btnSize, btnSize);
                            }
                            else
                            {
                                headerAutoFilterRect = new Rectangle(rect.X + btnSize + HeaderIndicatorPositionAdjusting, rect.Y + (Math.Max(0, rect.Height - btnSize) / 2), btnSize, btnSize);
                            }
                            if (headerAutoFilterRect.Contains(e.X, e.Y))
                            {
                                // Linked views are synchronised and selection state is reset
                                // before sorting. sortButtonHit keeps the selection anchor
                                // unchanged at the end.
                                SyncLinkedViews(this);
                                ResetSelectionState(!EffectiveAllowEditOverflow);
                                sortButtonHit = true;

                                if (UndoEnabled)
                                {
                                    bool success = true;
                                    // In edit-overflow mode, both cell editing and filter bar
                                    // editing must stop for the sort to run. Both stops are
                                    // attempted even when the first one fails.
                                    if (EffectiveAllowEditOverflow)
                                    {
                                        success = StopCellEditing();
                                        if (!StopFilterBarEditing())
                                        {
                                            success = false;
                                        }
                                    }

                                    if (success)
                                    {
                                        if (sheet.AutoSortEnhancedContextMenu && sheet.GetColumnAllowAutoSort(column) && sheet.GetColumnAllowFilter(column) && sheet.AutoFilterMode == AutoFilterMode.EnhancedContextMenu)
                                        {
                                            // The sort direction alternates per column through
                                            // sheet.activeSpreadViewIndex and
                                            // sheet.isActivationPending, which store the last
                                            // sorted column and whether that sort was ascending.
                                            // Example: a first press on column 2 sorts ascending
                                            // and stores (2, true); the next press on column 2
                                            // sorts descending and stores (2, false); a third
                                            // sorts ascending again. A press on a different column
                                            // starts ascending.
                                            bool ascending = true;
                                            if (sheet.activeSpreadViewIndex == column && sheet.isActivationPending)
                                            {
                                                ascending = false;
                                            }

                                            // The sort covers the whole worksheet and is keyed on
                                            // the pressed column's values. The undo action also
                                            // receives a copy of the worksheet's AutoFilter sort
                                            // range, taken before the sort runs.
                                            CellRange tmp = new CellRange(sheet.Worksheet.AutoFilter.Sort.Range);
                                            SpreadWorksheetAdapter worksheet = sheet.Worksheet;
                                            GrapeCity.Spreadsheet.Sort sortAction = ((GrapeCity.Spreadsheet.Win.Factory)worksheet.BookSet.Factory).GetSort(worksheet);
                                            sortAction.Range = new GrapeCity.Spreadsheet.Reference(0, 0, worksheet.RowCount - 1, worksheet.ColumnCount - 1);
                                            sortAction.SortFields.Add(column, GrapeCity.Spreadsheet.SortOn.Value, ascending ? GrapeCity.Spreadsheet.SortOrder.Ascending : GrapeCity.Spreadsheet.SortOrder.Descending, GrapeCity.Spreadsheet.SortDataOption.Normal);

                                            SortUndoAction2 autoSortUndo = new SortUndoAction2(sheet, tmp, sortAction);

                                            if (this.UndoEnabled == true)
                                            {
                                                this.UndoManager.PerformUndoAction(autoSortUndo);
                                            }
                                            else
                                            {
                                                autoSortUndo.PerformUndoAction(null);
                                            }

                                            sheet.activeSpreadViewIndex = column;
                                            sheet.isActivationPending = ascending;
                                        }
                                        else
                                        {
                                            // Outside enhanced context-menu mode the column is
                                            // sorted through AutoSortColumnUndoAction. Without
                                            // undo, AutoSortColumn sorts it directly.
                                            this.UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.AutoSortColumnUndoAction(sheet, column, true));
                                        }
                                    }
                                }
                                else
                                {
                                    sheet.AutoSortColumn(column);
                                }
                            }
                            else
                            {
                                cancelHeaderClick = true;
                            }
                        }
                        else
                        {
                            cancelHeaderClick = true;
                        }
                        if (cancelHeaderClick)
                        {
                            // Drag setup requires column drag focus, a sheet that is not read-only
                            // and no modeless form. The column goes into RowSplitIndex
                            // unconditionally when not shift-anchored. When shift-anchored, it
                            // goes in only if the column is selected, edit overflow is on, column
                            // blocks are disabled, or the mode is RowMode, MultiSelect or
                            // ExtendedSelect. The press position and its offset into the band are
                            // recorded: e.X 130 in a band starting at 100 gives 30.
                            if (this.HasColumnDragFocus == true && sheet.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly)
                            {
                                if (IsModelessFormShowing == false)
                                {
                                    if (this.IsShiftAnchored == true)
                                    {
                                        if (selected || EffectiveAllowEditOverflow || (this.SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Columns) == SelectionBlockOptions.None || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.RowMode || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.MultiSelect || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.ExtendedSelect)
                                        {
                                            this.RowSplitIndex = column;
                                        }
                                    }
                                    else
                                    {
                                        this.RowSplitIndex = column;
                                    }
                                    this.MouseDownViewport = viewportIndex;
                                    this.MouseDownX = e.X;
                                    this.MouseDownY = e.Y;
                                    this.MouseDownOffsetX = e.X - columnBand.Start;
                                    if (!EffectiveAllowEditOverflow)
                                        SelectColumnRange(viewportIndex, tempRow, column, row, false, columnBand.Index);
                                }
                            }
                            else if (!EffectiveAllowEditOverflow)
                            {
                                // Without drag focus, or on a read-only sheet, the column is
                                // selected directly, again only when edit overflow is off.
                                SelectColumnRange(viewportIndex, tempRow, column, row, false, columnBand.Index);
                            }
                        }
                    }
                    else
                    {
                        // A press in the filter branch that hits neither a filter button nor a
                        // sortable sort row gets the same drag setup and column selection.
                        if (this.HasColumnDragFocus == true && sheet.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly)
                        {
                            if (IsModelessFormShowing == false)
                            {
                                if (this.IsShiftAnchored == true)
                                {
                                    if (selected || EffectiveAllowEditOverflow || (this.SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Columns) == SelectionBlockOptions.None || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.RowMode || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.MultiSelect || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.ExtendedSelect)
                                    {
                                        this.RowSplitIndex = column;
                                    }
                                }
                                else
                                {
                                    this.RowSplitIndex = column;
                                }
                                this.MouseDownViewport = viewportIndex;
                                this.MouseDownX = e.X;
                                this.MouseDownY = e.Y;
                                this.MouseDownOffsetX = e.X - columnBand.Start;
                                if (!EffectiveAllowEditOverflow)
                                    SelectColumnRange(viewportIndex, tempRow, column, row, false, columnBand.Index);
                            }
                        }
                        else if (!EffectiveAllowEditOverflow)
                        {
                            SelectColumnRange(viewportIndex, tempRow, column, row, false, columnBand.Index);
                        }
                    }
                }
                else if (flagClickSortHeader == false && row == autoSortRowIndex && sheet.GetColumnAllowAutoSort(column))
                {
                    // Without a filter button, a non-body press on the sort row tests the sort
                    // button in the edge slot. The sort logic matches the filter branch, with two
                    // differences: the undo action gets a header-only range for the column, and
                    // the no-undo path refreshes the views afterwards.
                    bool cancelHeaderClick = false;
                    if (row == autoSortRowIndex)
                    {
                        sortIndicator = sheet.ColumnAxisModel.GetSortIndicator(column);
                    }
                    else
                    {
                        sortIndicator = SortIndicator.None;
                    }
                    if (ColumnSortStates.ContainsKey(column))
                    {
                        if (rowTables)
                        {
                            Rectangle r = (Rectangle)ColumnSortStates[column];
                            rect.Y = r.Y;
                        }
                        if (columnTables)
                        {
                            Rectangle r = (Rectangle)ColumnSortStates[column];
                            rect.X = r.X;
                        }
                        if (IsLeftToRight())
                        {
                            headerAutoFilterRect = new Rectangle(rect.X + rect.Width - btnSize - HeaderIndicatorPositionAdjusting, rect.Y + (Math.Max(0, rect.Height - btnSize) / 2), btnSize, btnSize);
                        }
                        else
                        {
                            headerAutoFilterRect = new Rectangle(rect.X + HeaderIndicatorPositionAdjusting, rect.Y + (Math.Max(0, rect.Height - btnSize) / 2), btnSize, btnSize);
                        }
                        if (headerAutoFilterRect.Contains(e.X, e.Y))
                        {
                            SyncLinkedViews(this);
                            if (UndoEnabled == true)
                            {
                                bool success = true;
                                if (EffectiveAllowEditOverflow)
                                {
                                    success = StopCellEditing();
                                    if (!StopFilterBarEditing()) success = false;
                                }

                                if (success)
                                {
                                    if (sheet.AutoSortEnhancedContextMenu && sheet.GetColumnAllowFilter(column) && sheet.GetColumnAllowAutoSort(column) && sheet.AutoFilterMode == AutoFilterMode.EnhancedContextMenu)
                                    {
                                        bool ascending = true;
                                        if (sheet.activeSpreadViewIndex == column && sheet.isActivationPending)
                                        {
                                            ascending = false;
                                        }

                                        SpreadWorksheetAdapter worksheet = sheet.Worksheet;
                                        GrapeCity.Spreadsheet.Sort sortAction = ((GrapeCity.Spreadsheet.Win.Factory)worksheet.BookSet.Factory).GetSort(worksheet);
                                        sortAction.Range = new GrapeCity.Spreadsheet.Reference(0, 0, worksheet.RowCount - 1, worksheet.ColumnCount - 1);
                                        sortAction.SortFields.Add(column, GrapeCity.Spreadsheet.SortOn.Value, ascending ? GrapeCity.Spreadsheet.SortOrder.Ascending : GrapeCity.Spreadsheet.SortOrder.Descending, GrapeCity.Spreadsheet.SortDataOption.Normal);

                                        SortUndoAction2 autoSortUndo = new SortUndoAction2(sheet, new CellRange(-1, column, -1, 1), sortAction);

                                        if (this.UndoEnabled == true)
                                        {
                                            this.UndoManager.PerformUndoAction(autoSortUndo);
                                        }
                                        else
                                        {
                                            autoSortUndo.PerformUndoAction(null);
                                        }

                                        sheet.activeSpreadViewIndex = column;
                                        sheet.isActivationPending = ascending;
                                    }
                                    else
                                    {
                                        this.UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.AutoSortColumnUndoAction(sheet, column, true));
                                    }
                                }
                            }
                            else
                            {
                                sheet.AutoSortColumn(column);
                                sheet.RefreshSpreadViews();
                            }
                        }
                        else
                        {
                            cancelHeaderClick = true;
                        }
                    }
                    else
                    {
                        cancelHeaderClick = true;
                    }
                    if (cancelHeaderClick)
                    {
                        if (this.HasColumnDragFocus == true && sheet.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly)
                        {
                            if (IsModelessFormShowing == false)
                            {
                                if (this.IsShiftAnchored == true)
                                {
                                    if (selected || EffectiveAllowEditOverflow || (this.SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Columns) == SelectionBlockOptions.None || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.RowMode || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.MultiSelect || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.ExtendedSelect)
                                    {
                                        this.RowSplitIndex = column;
                                    }
                                }
                                else
                                {
                                    this.RowSplitIndex = column;
                                }
                                this.MouseDownViewport = viewportIndex;
                                this.MouseDownX = e.X;
                                this.MouseDownY = e.Y;
                                this.MouseDownOffsetX = e.X - columnBand.Start;
                                if (!EffectiveAllowEditOverflow)
                                    SelectColumnRange(viewportIndex, tempRow, column, row, false, columnBand.Index);
                            }
                        }
                        else if (!EffectiveAllowEditOverflow)
                        {
                            SelectColumnRange(viewportIndex, tempRow, column, row, false, columnBand.Index);
                        }

                    }
                    // After the sort or the fallback, the sort indicator and the selection state
                    // are read again. If the column is still unselected and has no sort indicator,
                    // drag state is recorded and the column is selected once more. RowSplitIndex
                    // is left unchanged here.
                    if (row == autoSortRowIndex)
                    {
                        sortIndicator = sheet.ColumnAxisModel.GetSortIndicator(column);
                    }
                    else
                    {
                        sortIndicator = SortIndicator.None;
                    }

                    selected = sheet.SelectionModel.IsSelected(-1, column);
                    if (!selected && sortIndicator == SortIndicator.None)
                    {
                        if (this.HasColumnDragFocus == true && sheet.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly)
                        {
                            if (IsModelessFormShowing == false)
                            {
                                this.MouseDownViewport = viewportIndex;
                                this.MouseDownX = e.X;
                                this.MouseDownY = e.Y;
                                this.MouseDownOffsetX = e.X - columnBand.Start;
                                if (!EffectiveAllowEditOverflow)
                                    SelectColumnRange(viewportIndex, tempRow, column, row, false, columnBand.Index);
                            }
                        }
                        else if (!EffectiveAllowEditOverflow)
                        {
                            SelectColumnRange(viewportIndex, tempRow, column, row, false, columnBand.Index);
                        }
                    }
                }
                else if (this.HasColumnDragFocus == true && sheet.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly && IsModelessFormShowing == false && spreadControl.dropDownHost.IsListBoxVisible == false)
                {
                    // Presses that reach this branch, body presses included, start a column drag
                    // when drag focus is held on a sheet that is not read-only, with no modeless
                    // form and no visible list box. The shift-anchored test here also accepts
                    // SingleSelect mode. Selection is skipped when a touch strip began.
                    if (this.IsShiftAnchored == true)
                    {
                        if (selected || EffectiveAllowEditOverflow || (this.SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Columns) == SelectionBlockOptions.None || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.RowMode || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.MultiSelect || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.ExtendedSelect || sheet.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.SingleSelect)
                        {
                            this.RowSplitIndex = column;
                        }
                    }
                    else
                    {
                        this.RowSplitIndex = column;
                    }
                    this.MouseDownViewport = viewportIndex;
                    this.MouseDownX = e.X;
                    this.MouseDownY = e.Y;
                    this.MouseDownOffsetX = e.X - columnBand.Start;
                    if (!EffectiveAllowEditOverflow && cancel == false)
                        SelectColumnRange(viewportIndex, tempRow, column, row, false, columnBand.Index);
                }
                else
                {
                    // Otherwise, with edit overflow off, a formula editor whose caret is at the
                    // end gets a range pointer selection for the column; touch mode also passes
                    // the band and header cell. The press is ignored when a drawing layer, a
                    // modeless form and a row-unit editor all apply. Any other press selects the
                    // column unless a touch strip began.
                    if (!EffectiveAllowEditOverflow)
                    {
                        if (oEditor != null && oEditor.IsCaretAtEnd)
                        {
                            if (HasDrawingLayer && IsModelessFormShowing && oEditor.SelectionUnit == FarPoint.Win.Spread.Model.SelectionUnit.Row)
                                return;
                            rangePointerStarted = true;
                            StartRangePointerSelection(-1, viewportIndex, -1, column, IsTouchStatus ? columnBand : null, null, IsTouchStatus ? headerCell : null);
                        }
                        else if (cancel == false)
                        {
                            SelectColumnRange(viewportIndex, tempRow, column, row, false, columnBand.Index);
                        }
                    }
                }

                // The selection anchor moves to the pressed band and row only for ordinary column
                // presses. Table blocks, range pointers and button presses leave it where it was.
                if (!checkTableColumn && !rangePointerStarted && !autoFilterButtonHit && !sortButtonHit && !scrollableAutoFilterButtonHit)
                {
                    UpdateSelectionAnchor(sheet, columnBand.Index, rowSegment.Index, false, true);
                }

                // EnterCell pairs with the earlier LeaveCell. It is raised only when LeaveCell was
                // raised, no filter button was pressed, and row and column lie within the sheet's
                // row and column counts, and it reports the active cell after the selection.
                if (!flagSkipFilter)
                {
                    if (selectionChanging && 0 <= row && row < sheet.RowCount && 0 <= column && column < sheet.ColumnCount)
                    {
                        spreadControl.RaiseEnterCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                    }
                }
            }
        }
    }
}
