/*
 * Reacts to change notifications from a sheet's data, style, axis, span, selection and shape
 * models by repainting the affected cells, headers, footers, filter bar or group bar, or by
 * resetting the layout. Most handlers first take the active sheet from GetSheetView and return
 * when there is none. When sheet.isStateChanged is set, each model row or column is mapped to its
 * view index and invalidated alone; otherwise the event's range is invalidated as given.
 * Structural events (insert, add, remove, model updated) stop open editors, then call ResetLayout
 * and RefreshDrawingContainer. Row and column count changes also clamp viewport origins and the
 * active cell, then re-pick the active pane through UpdateRowScrollPosition and
 * UpdateColumnScrollPosition, sharing the cached frozen counts and active row and column fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        #region internal members
        /// <summary>
        /// Processes the layout of the sheet rows.
        /// </summary>
        /// <param name="sheet">The sheet for layout process.</param>
        internal void UpdateRowViewports(SheetView sheet)
        {
            int toppane = GetActiveRowPane();
            int lp = GetActiveColumnPane();
            int bp = GetRowPaneCount();
            int rp = GetColumnPaneCount();

            // Pinned row indexes are passed to FindNextUnpinnedIndex so that a pane's top row is
            // chosen with the pinned rows taken into account.
            int[] ll = sheet.GetPinnedAxisIndexes(true);
            SpreadViewportInfo v = GetActiveViewportInfo();
            // The frozen counts are cached in fields that other handlers, such as
            // OnSheetDataModelUpdated, also refresh and read.
            frozenRowCount = sheet.FrozenRowCount;
            frozenTrailingRowCount = sheet.FrozenTrailingRowCount;
            int rowCount = sheet.RowCount;

            // for these panels, set the topRow.
            int cachedTopRow = v.FrozenTopRow;
            // With no frozen rows, each row pane restarts from the index derived from the previous
            // FrozenTopRow. With frozen rows, it restarts from the index derived from
            // frozenRowCount. For example, with 2 frozen rows every pane's top row is
            // FindNextUnpinnedIndex(2, rowCount, ll).
            for (int y = 0; y < v.RowPaneCount; y++)
            {
                if (frozenRowCount == 0)
                {
                    v.TopRow[y] = FindNextUnpinnedIndex(cachedTopRow, rowCount, ll);
                }
                else
                {
                    v.TopRow[y] = FindNextUnpinnedIndex(frozenRowCount, rowCount, ll);
                }
                // The pixel offset is cleared so that each pane starts at the top edge of its new
                // top row rather than partway through it.
                v.TopOffset[y] = 0;
            }

            // FrozenTopRow is read into cachedTopRow before this reset, so the loop above still
            // used the old value.
            if (frozenRowCount == 0)
            {
                v.FrozenTopRow = 0;
            }

            // The virtual Y extent is recomputed after the top rows change. The active row pane is
            // then re-chosen for the cached active row.
            v.UpdatedViewportVirtualY(sheet);
            UpdateRowScrollPosition(sheet, toppane, lp, bp, frozenRowCount, frozenTrailingRowCount, this.cachedActiveRow);
        }

        /// <summary>
        /// Processes the layout of the sheet columns.
        /// </summary>
        /// <param name="sheet">The sheet for layout process.</param>
        internal void UpdateColumnViewports(SheetView sheet)
        {
            int toppane = GetActiveRowPane();
            int lp = GetActiveColumnPane();
            int bp = GetRowPaneCount();
            int rp = GetColumnPaneCount();

            SpreadViewportInfo viewport = GetActiveViewportInfo();

            // Column counterpart of UpdateRowViewports: the leading column of every column pane is
            // recomputed with pinned columns taken into account, and the pixel offsets are
            // cleared.
            int[] ll = sheet.GetPinnedAxisIndexes(false);
            int colcount = sheet.ColumnCount;
            this.frozenColumnCount = sheet.FrozenColumnCount;
            this.frozenTrailingColumnCount = sheet.FrozenTrailingColumnCount;

            int cachedLeftCol = viewport.FrozenLeftColumn;
            for (int x = 0; x < viewport.ColumnPaneCount; x++)
            {
                if (this.frozenColumnCount == 0)
                {
                    // Without frozen columns the previous FrozenLeftColumn is the starting point;
                    // otherwise scrolling starts from the first index FindNextUnpinnedIndex
                    // derives from frozenColumnCount.
                    viewport.LeftColumn[x] = FindNextUnpinnedIndex(cachedLeftCol, colcount, ll);
                }
                else
                {
                    viewport.LeftColumn[x] = FindNextUnpinnedIndex(this.frozenColumnCount, colcount, ll);
                }
                viewport.LeftOffset[x] = 0;
            }

            if (this.frozenColumnCount == 0)
            {
                // The cached left column has already been read, so clearing FrozenLeftColumn here
                // does not affect the loop above.
                viewport.FrozenLeftColumn = 0;
            }

            viewport.UpdatedViewportVirtualX(sheet);

            // The active column pane is re-chosen from the cached active column, using the freshly
            // cached frozen counts.
            UpdateColumnScrollPosition(sheet, toppane, lp, rp, this.frozenColumnCount, this.frozenTrailingColumnCount, this.cachedActiveColumn);
        }

        /// <summary>
        /// Refreshes the indicator of the active sheet.
        /// </summary>
        internal void RefreshFocusIndicator()
        {
            SheetView sv = GetSheetView();
            // Nothing happens unless the active sheet has a validation note, which is kept inside
            // the frozen boundaries.
            if (sv != null && sv.validationNote != null)
                sv.validationNote.EnsureRowColumnWithinFrozenBoundaries(sv);
        }

        /// <summary>
        /// Ends the edit of the data row behind the active row.
        /// </summary>
        /// <param name="view">The sheet.</param>
        private void RefreshActiveRowData(SheetView view)
        {
            // Errors raised while ending the edit are swallowed here because throwException is
            // false.
            EndDataRowEdit(view, cachedActiveRow, false);
        }

        /// <summary>
        /// Commits a pending edit on the DataRowView behind a view row. It uses the data model as
        /// IDataSourceSupport, or the TargetModel of a grouping model, and maps view row to model
        /// row to data row. It returns silently when the sheet is null, there is no data-source
        /// model, or the model has no DataView. EndEdit exceptions propagate only when
        /// throwException is true.
        /// </summary>
        internal void EndDataRowEdit(SheetView view, int activeRow, bool throwException)
        {
            if (view == null) return;
            FarPoint.Win.Spread.Model.IDataSourceSupport dataModel = view.DataModel as FarPoint.Win.Spread.Model.IDataSourceSupport;
            // A grouping model wraps the real data-source model, so the binding support is looked
            // up on its TargetModel.
            if (dataModel == null && view.DataModel is FarPoint.Win.Spread.Model.IGroupSupport)
               dataModel = ((FarPoint.Win.Spread.Model.IGroupSupport)view.DataModel).TargetModel as FarPoint.Win.Spread.Model.IDataSourceSupport;

            if (dataModel != null)
            {
                System.Data.DataView view1 = dataModel.GetDataView(false);

                if (view1 != null)
                {
                    int cachedRow = dataModel.GetDataRowFromModelRow(view.GetModelRowFromViewRow(activeRow));
                    System.Data.DataRowView v = null;

                    // A negative data row or one past the DataView's count skips EndEdit, but the
                    // row is still repainted below.
                    if (cachedRow >= 0 && cachedRow < view1.Count)
                    {
                        try
                        {
                            v = view1[cachedRow];
                            v.EndEdit();
                        }
                        catch
                        {
                            if (throwException) throw;
                        }
                    }

                    // The whole active row is repainted once a DataView exists, whether or not
                    // EndEdit ran or succeeded.
                    InvalidateCells(activeRow, -1, 1, -1);
                }
            }
        }

        private void OnSheetDataModelChanged(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
        {
            if (e.Type == SheetDataModelEventType.DataChanged)
            {
                // Data changes are repainted in the row header. Structural changes below rebuild
                // the layout.
                SheetView sheet1 = GetSheetView();
                int row = e.Row;
                int col = e.Column;

                // Without an active sheet the event's model coordinates are used unmapped.
                if (sheet1 != null)
                {
                    row = sheet1.GetViewRowFromModelRow(row);
                    col = sheet1.GetViewColumnFromModelColumn(col);
                }

                InvalidateRowHeaderCells(row, col, e.RowCount, e.ColumnCount);
            }
            else
            {
                if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsAdded ||
                    e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved ||
                    e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ModelUpdated)
                {
                    // A column add, a column remove or a model update changes the geometry, so the
                    // layout is rebuilt before the drawing container is refreshed.
                    ResetLayout();

                    // column index changed, invalid range is no longer valid
                    RefreshDrawingContainer();
                }
            }
        }

        private void OnRowStyleModelChanged(object sender, FarPoint.Win.Spread.Model.SheetStyleModelEventArgs e)
        {
            // Handles row header style changes. Only CellChanged repaints a region; every other
            // event type repaints the whole view.
            SheetView sheet = GetSheetView();
            if (sheet == null) return;

            if (e.Type == SheetStyleModelEventType.CellChanged)
            {
                if (!sheet.isStateChanged)
                {
                    InvalidateRowHeaderCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                }
                else
                {
                    // In the state-changed case each model row is mapped separately, because
                    // consecutive model rows need not be consecutive in the view. For example, Row
                    // 3 with RowCount 2 maps rows 3 and 4 one at a time.
                    int viewRow;

                    for (int row = e.Row; row < e.Row + e.RowCount; row++)
                    {
                        viewRow = sheet.GetViewRowFromModelRow(row);
                        InvalidateRowHeaderCells(viewRow, e.Column, 1, e.ColumnCount);
                    }
                }
            }
            else
            {
                Invalidate();
            }
        }

        private void OnRowAxisModelChanged(object sender, FarPoint.Win.Spread.Model.SheetAxisModelEventArgs e)
        {
            // Any open cell editor and filter bar editor are closed, and a held formula range
            // selection is released, before the row axis is relaid out. Edits positioned by the
            // old axis are therefore not left open across the change.
            if (activeEditor != null)
            {
                StopCellEditing();
            }

            if (spreadControl._shapeRenderer.IsFormulaHolding)
            {
                // The held formula selection is released against this view with false.
                spreadControl._shapeRenderer.HoldFormulaAndSelectRange(this, false);
            }

            if (activeEditor2 != null)
            {
                StopFilterBarEditing();
            }

            // Only inserts and full model updates rebuild the layout here. Other axis events only
            // stop editing.
            if (e.Type == SheetAxisModelEventType.Inserted ||
                       e.Type == SheetAxisModelEventType.ModelUpdated)
            {
                ResetLayout();
                RefreshDrawingContainer();
            }
        }

        private void OnRowSpanModelChanged(object sender, FarPoint.Win.Spread.Model.SheetSpanModelEventArgs e)
        {
            // Every span event type clears the horizontal offsets.
            if (e.Type == SheetSpanModelEventType.ModelUpdated)
            {
                this.ClearHorizontalOffsets();
            }
            else
            {
                this.ClearHorizontalOffsets();
            }
        }

        private void OnDataModelHeaderChanged(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
        {
            // Handles data changes in the column header model. The state-changed path maps each
            // model column to its view column one at a time.
            SheetView sheet = GetSheetView();
            if (sheet == null) return;

            if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.DataChanged)
            {
                if (!sheet.isStateChanged)
                {
                    InvalidateColumnHeaderCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                }
                else
                {
                    int viewColumn;

                    for (int col = e.Column; col < e.Column + e.ColumnCount; col++)
                    {
                        viewColumn = sheet.GetViewColumnFromModelColumn(col);
                        InvalidateColumnHeaderCells(e.Row, viewColumn, e.RowCount, 1);
                    }
                }

                // With a grouping model, grouping allowed and the group bar shown, the top strip
                // of Bounds, GroupBarHeight tall, is repainted too. A zero or negative height
                // repaints nothing.
                if (sheet.DataModel is FarPoint.Win.Spread.Model.IGroupSupport && sheet.AllowGroup && sheet.GroupBarVisible)
                {
                    Rectangle rect = Bounds;
                    rect.Height = this.GroupBarHeight;
                    if (rect.Height > 0) Invalidate(rect);
                }
            }
            else
            {
                // Row add, row remove or model update in the header model changes header geometry,
                // so the layout is rebuilt.
                if (e.Type == SheetDataModelEventType.RowsAdded ||
                    e.Type == SheetDataModelEventType.RowsRemoved ||
                    e.Type == SheetDataModelEventType.ModelUpdated)
                {
                    ResetLayout();
                    RefreshDrawingContainer();
                }
            }
        }

        private void OnFilterBarStyleChanged(object sender, FarPoint.Win.Spread.Model.SheetStyleModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null) return;

            // Filter bar cell style changes repaint only the affected filter bar columns. Any
            // other style event repaints the whole view.
            if (e.Type == SheetStyleModelEventType.CellChanged)
            {
                if (!sheet.isStateChanged)
                {
                    // Returns straight after the direct repaint so the per-column mapping below
                    // runs only in the state-changed case.
                    InvalidateFilterBar(e.Column, e.ColumnCount);
                    return;
                }
                int viewColumn;

                for (int col = e.Column; col < e.Column + e.ColumnCount; col++)
                {
                    viewColumn = sheet.GetViewColumnFromModelColumn(col);
                    InvalidateFilterBar(viewColumn, 1);
                }
            }
            else
            {
                Invalidate();
            }
        }

        private void OnColumnHeaderStyleChanged(object sender, FarPoint.Win.Spread.Model.SheetStyleModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null) return;

            // Same scheme as the row header style handler, but column-oriented: the header rows
            // stay as given and only columns are mapped to view indices.
            if (e.Type == FarPoint.Win.Spread.Model.SheetStyleModelEventType.CellChanged)
            {
                if (!sheet.isStateChanged)
                {
                    InvalidateColumnHeaderCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                }
                else
                {
                    int viewColumn;

                    for (int col = e.Column; col < e.Column + e.ColumnCount; col++)
                    {
                        viewColumn = sheet.GetViewColumnFromModelColumn(col);
                        InvalidateColumnHeaderCells(e.Row, viewColumn, e.RowCount, 1);
                    }
                }
            }
            else
            {
                Invalidate();
            }
        }

        private void OnColumnAxisModelChanged(object sender, FarPoint.Win.Spread.Model.SheetAxisModelEventArgs e)
        {
            // Both editors are closed before a column axis change, so neither stays open on a
            // column that has moved or gone.
            if (activeEditor != null)
            {
                StopCellEditing();
            }

            if (activeEditor2 != null)
            {
                StopFilterBarEditing();
            }

            // Only inserts and full model updates rebuild the layout.
            if (e.Type == SheetAxisModelEventType.Inserted ||
                       e.Type == SheetAxisModelEventType.ModelUpdated)
            {
                ResetLayout();
                RefreshDrawingContainer();
            }
        }

        private void OnColumnSpanModelChanged(object sender, FarPoint.Win.Spread.Model.SheetSpanModelEventArgs e)
        {
            // Every span event type clears the vertical offsets.
            if (e.Type == FarPoint.Win.Spread.Model.SheetSpanModelEventType.ModelUpdated)
            {
                this.ClearVerticalOffsets();
            }
            else
            {
                this.ClearVerticalOffsets();
            }
        }

        private void OnColumnFooterDataChanged(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null) return;

            if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.DataChanged)
            {
                // Footer data changes repaint footer cells. Footer row add, remove or model update
                // rebuilds the layout instead.
                int viewColumn;

                if (!sheet.isStateChanged)
                {
                    // Outside the state-changed case only e.Column is mapped, and e.ColumnCount
                    // columns are invalidated starting at that view column.
                    viewColumn = sheet.GetViewColumnFromModelColumn(e.Column);
                    InvalidateColumnFooterCells(e.Row, viewColumn, e.RowCount, e.ColumnCount);
                    
                }
                else
                {                    

                    // Each model column is mapped and repainted on its own, keeping the footer
                    // rows as given.
                    for (int col = e.Column; col < e.Column + e.ColumnCount; col++)
                    {
                        viewColumn = sheet.GetViewColumnFromModelColumn(col);
                        InvalidateColumnFooterCells(e.Row, viewColumn, e.RowCount, 1);
                    }
                }
            }
            else
            {
                if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsAdded ||
                    e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved ||
                    e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ModelUpdated)
                {
                    ResetLayout();
                    RefreshDrawingContainer();
                }
            }
        }

        private void OnColumnFooterStyleChanged(object sender, FarPoint.Win.Spread.Model.SheetStyleModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null) return;

            // Footer style CellChanged repaints footer cells, with per-column mapping in the
            // state-changed case. Any other style event repaints the whole view.
            if (e.Type == FarPoint.Win.Spread.Model.SheetStyleModelEventType.CellChanged)
            {
                if (!sheet.isStateChanged)
                {
                    InvalidateColumnFooterCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                }
                else
                {
                    int viewColumn;

                    for (int col = e.Column; col < e.Column + e.ColumnCount; col++)
                    {
                        viewColumn = sheet.GetViewColumnFromModelColumn(col);
                        InvalidateColumnFooterCells(e.Row, viewColumn, e.RowCount, 1);
                    }
                }
            }
            else
            {
                Invalidate();
            }

        }

        private void OnFilterAxisModelChanged(object sender, FarPoint.Win.Spread.Model.SheetAxisModelEventArgs e)
        {
            // Same editor shutdown and layout rule as the other axis handlers, applied to the
            // filter axis model.
            if (activeEditor != null)
            {
                StopCellEditing();
            }

            if (activeEditor2 != null)
            {
                StopFilterBarEditing();
            }

            if (e.Type == SheetAxisModelEventType.Inserted ||
                       e.Type == SheetAxisModelEventType.ModelUpdated)
            {
                ResetLayout();
                RefreshDrawingContainer();
            }
        }

        private void OnFooterSpanModelChanged(object sender, FarPoint.Win.Spread.Model.SheetSpanModelEventArgs e)
        {
            // Every footer span event type clears the pane cache.
            if (e.Type == FarPoint.Win.Spread.Model.SheetSpanModelEventType.ModelUpdated)
            {
                this.ClearPaneCache();
            }
            else
            {
                this.ClearPaneCache();
            }
        }

        private void OnShapeInvalidated(object sender, PaintShapeEventArgs e)
        {
            // Shape repaint requests from a shapes container are honoured only when the container
            // belongs to the active sheet and the request targets a different control. In that
            // case the shape's zoomed rectangle, rounded to pixels, is repainted, or the whole
            // view when no shape is given.
            if (sender is SpreadShapesContainer)
            {
                SpreadShapesContainer container = (SpreadShapesContainer)sender;
                if (GetSheetView() == container.SheetView && spreadControl != e.TargetControl)
                {
                    if (e.TargetShape != null)
                        Invalidate(Rectangle.Round(e.TargetShape.ZoomedRectangle));
                    else
                        Invalidate();
                    return;
                }
            }
            else
            {
                // Other senders repaint just e.Bounds when the request targets this control, and
                // the whole view otherwise.
                if (spreadControl == e.TargetControl)
                    Invalidate(e.Bounds);
                else
                    Invalidate();
            }
        }

        ///<summary>
        /// Handles the notify visual change.
        ///</summary>
        internal void NotifyShapeVisualChange(object sender, SpreadShapesContainer shapesContainer, Rectangle oldRect)
        {
            // Runs only when an owner exists, the enhanced shape engine is on, the calculation
            // engine is tracking visual changes, and the container belongs to the active sheet. It
            // turns a shape's pixel rectangle into a cell range and reports that range to the
            // calculation engine.
            if (Owner != null && Owner.Features.EnhancedShapeEngine && Owner.Workbook.WorkbookSet.CalculationEngine.IsTrackingVisualChange())
            {
                SheetView sheetView = shapesContainer.SheetView;
                if (GetSheetView() == sheetView)
                {
                    int minRowIndex = 0;
                    int maxRowIndex = 0;
                    int minColumnIndex = 0;
                    int maxColumnIndex = 0;
                    int maxRowCount = 0;
                    PSObject psObject = sender as PSObject;
                    if (psObject != null)
                    {
                        // For a paint object, the caller's oldRect is replaced by the object's own
                        // adjusted, zoomed rectangle.
                        oldRect = Rectangle.Round(psObject.AdjustPaintingRectangle(psObject.ZoomedRectangle));
                        PSShape psShape = psObject as PSShape;
                        if (psShape != null)
                        {
                            ShapeAnchor rangeChange = shapesContainer.GetShapeInfoById(psShape.UniqueIdentifier.ToString());
                            if (rangeChange != null)
                            {
                                // When the shape has anchor info, the anchor's notified range is
                                // reported, but the low row becomes the row at the rectangle's top
                                // whenever that row is smaller.
                                shapesContainer.LocateRowInSpread(Math.Max(oldRect.Top, 0), ref minRowIndex, ref maxRowCount, false);
                                Owner.Workbook.WorkbookSet.CalculationEngine.NotifyVisualChanged(sheetView.Worksheet, Math.Min(rangeChange.NotifiedLowRow, minRowIndex), rangeChange.NotifiedLowColumn, rangeChange.NotifiedHighRow, rangeChange.NotifiedHighColumn);
                                return;
                            }
                        }
                    }
                    // Each rectangle edge is clamped to 0 and located as a row or column index.
                    // maxRowCount only receives the extra output of every call and is never
                    // reported.
                    shapesContainer.LocateRowInSpread(Math.Max(oldRect.Top, 0), ref minRowIndex, ref maxRowCount, false);
                    shapesContainer.LocateRowInSpread(Math.Max(oldRect.Bottom, 0), ref maxRowIndex, ref maxRowCount, false);
                    shapesContainer.LocateColumnInSpread(Math.Max(oldRect.Left, 0), ref minColumnIndex, ref maxRowCount, false);
                    shapesContainer.LocateColumnInSpread(Math.Max(oldRect.Right, 0), ref maxColumnIndex, ref maxRowCount, false);
                    Owner.Workbook.WorkbookSet.CalculationEngine.NotifyVisualChanged(sheetView.Worksheet, minRowIndex, minColumnIndex, maxRowIndex, maxColumnIndex);
                }
            }
        }

        internal void RefreshBindingPosition()
        {
            // Moving the position one step away and then back again makes the currency manager
            // raise its position notifications again without ending on a different row. Binding
            // events are suppressed while this happens, so the view does not react to its own
            // nudge.
            if (bindingManager == null) return;

            suppressBindingEvents = true;
            bindingUpdating = true;
            // Position is moved away and back in a direction that keeps it in range: from 0 it
            // goes to 1 and back to 0, and from 3 it goes to 2 and back to 3. The position is
            // never stepped to -1.
            if (bindingManager.Position > 0)
            {
                bindingManager.Position--;
                bindingManager.Position++;
            }
            else
            {
                bindingManager.Position++;
                bindingManager.Position--;
            }
            // The flags are cleared in the reverse order they were set, once the position is back
            // where it started.
            bindingUpdating = false;
            suppressBindingEvents = false;
        }

        internal void SetBindingPosition(int row)
        {
            // A negative row or a missing binding manager does nothing. The position is assigned
            // only when it differs, and the binding flags are set around the assignment so the
            // view ignores the events it causes.
            if (bindingManager == null || row < 0) return;

            suppressBindingEvents = true;
            bindingUpdating = true;
            if (bindingManager.Position != row)
                bindingManager.Position = row;
            bindingUpdating = false;
            suppressBindingEvents = false;
        }

        private void OnSheetDataModelUpdated(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
        {
            // Nothing is processed while layout is suspended or invalidation is deferred. Those
            // cases are expected to be handled by a later full relayout.
            if (LayoutSuspended)
                return;
            if (invalidationDeferred)
                return;
            SheetView view = GetSheetView();
            if (view == null) return;

            int toppane = this.GetActiveRowPane();
            int lp = this.GetActiveColumnPane();
            int bp = this.GetRowPaneCount();
            int rp = this.GetColumnPaneCount();

            if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsAdded || e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved)
            {
                // Row add or remove: refresh the cached frozen counts and active row, then keep
                // every viewport's top row inside the new row count.
                this.frozenRowCount = view.FrozenRowCount;
                this.frozenTrailingRowCount = view.FrozenTrailingRowCount;
                this.cachedActiveRow = view.ActiveRowIndex;

                SpreadView rootView = this.GetRootWorkbook();

                int rowCount = view.RowCount;

                for (int x = 0; x < this.GetRowViewportCount(); x++)
                {
                    int toprow = this.GetViewportTopRow(x);
                    // A top row at or beyond the count moves to the last row. For example, with 10
                    // rows a top row of 12 becomes 9, and with 0 rows it becomes 0.
                    if (rowCount <= toprow)
                    {
                        SetViewportTopRow(x, Math.Max(0, rowCount - 1), false);
                    }
                }

                if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved)
                {
                    // After removal the active row is clamped the same way, so it never points
                    // past the last row.
                    if (view.ActiveRowIndex >= rowCount)
                        view.ActiveRowIndex = Math.Max(0, rowCount - 1);

                    // While a move is being committed, each removal is queued as a (row, count)
                    // pair in pendingRangeUpdates for later processing.
                    if (this.isCommittingMove)
                    {
                        if (this.pendingRangeUpdates == null)
                            this.pendingRangeUpdates = new System.Collections.Generic.List<int>();
                        this.pendingRangeUpdates.Add(e.Row);
                        this.pendingRangeUpdates.Add(e.RowCount);
                    }
                }

                // The active row pane is re-chosen from the sheet's current frozen counts and
                // active row rather than from the cached fields.
                this.UpdateRowScrollPosition(view, toppane, lp, bp, view.FrozenRowCount, view.FrozenTrailingRowCount, view.ActiveRowIndex);

                DrawingSpace.SpreadShapesContainer sscGridNou = view.DrawingContainer;
                if (sscGridNou != null)
                {
                    // The shapes container is flagged for refresh and given the new visible cell
                    // range and offsets of the active panes.
                    sscGridNou.needsRefresh = true;
                    sscGridNou.UpdateViewport(this.GetViewportLeftColumn(lp), this.GetViewportTopRow(toppane), this.GetViewportRightColumn(lp), this.GetViewportBottomRow(toppane), this.GetViewportTopOffset(toppane), this.GetViewportLeftOffset(lp));
                }

                // When a root workbook view exists it resets the whole layout. Otherwise only the
                // rows and vertical scroll bars are refreshed.
                if (rootView != null)
                {
                    rootView.ResetLayout();
                }
                else
                {
                    InvalidateRows();
                    ResetVerticalScrollBars();
                }

                UpdateActiveSelection(false);
            }
            else if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsAdded || e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved)
            {
                // Column counterpart of the row branch: refresh caches, keep each viewport's left
                // column inside the column count, and clamp the active column after removal.
                this.frozenTrailingColumnCount = view.FrozenTrailingColumnCount;
                this.frozenColumnCount = view.FrozenColumnCount;
                this.cachedActiveColumn = view.ActiveColumnIndex;

                int colcount = view.ColumnCount;

                for (int x = 0; x < this.GetColumnViewportCount(); x++)
                {
                    int leftCol = this.GetViewportLeftColumn(x);
                    if (colcount <= leftCol)
                    {
                        SetViewportLeftColumn(x, Math.Max(0, colcount - 1), false);
                    }
                }

                if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved)
                {
                    if (view.ActiveColumnIndex >= colcount)
                        view.ActiveColumnIndex = Math.Max(0, colcount - 1);
                }

                this.UpdateColumnScrollPosition(view, toppane, lp, rp, view.FrozenColumnCount, view.FrozenTrailingColumnCount, view.ActiveColumnIndex);

                DrawingSpace.SpreadShapesContainer sscGridNou = view.DrawingContainer;
                if (sscGridNou != null)
                {
                    sscGridNou.needsRefresh = true;
                    sscGridNou.UpdateViewport(this.GetViewportLeftColumn(lp), this.GetViewportTopRow(toppane), this.GetViewportRightColumn(lp), this.GetViewportBottomRow(toppane), this.GetViewportTopOffset(toppane), this.GetViewportLeftOffset(lp));
                }

                // With AsNeeded scroll bars the full layout is reset. Otherwise only the columns
                // and horizontal scroll bars are refreshed.
                if (this.ScrollBarVisibility == ScrollBarPolicy.AsNeeded)
                {
                    ResetLayout();
                }
                else
                {
                    InvalidateColumns();
                    ResetHorizontalScrollBars();
                }
            }
            else if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ModelUpdated)
            {
                // re-compute offsets.
                int c = view.FrozenColumnCount;
                // A full model update keeps viewport origins and only re-chooses the active row
                // and column panes from the current frozen counts and active cell.
                int r = view.FrozenRowCount;
                int ar = view.ActiveRowIndex;
                int ac = view.ActiveColumnIndex;
                this.UpdateRowScrollPosition(view, toppane, lp, bp, r, view.FrozenTrailingRowCount, ar);
                this.UpdateColumnScrollPosition(view, toppane, lp, rp, c, view.FrozenTrailingColumnCount, ac);
            }

            // The formula text box is updated only when a formula is not being held and the box
            // exists.
            if (!IsFormulaHolding && formulaTextBox != null)
            {
                switch (e.Type)
                {
                    case FarPoint.Win.Spread.Model.SheetDataModelEventType.DataChanged:
                        // A data change at the active cell reloads the formula editor, unless
                        // drawing objects are selected on the worksheet. The event row and column
                        // are passed through GetModelRowFromViewRow and
                        // GetModelColumnFromViewColumn first.
                        if (e.Row == view.ActiveRowIndex && e.Column == view.ActiveColumnIndex && formulaTextBox != null && !((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).Drawing.ContainsSelectedDrawingObjects)
                            UpdateFormulaEditor(view.GetModelRowFromViewRow(e.Row), view.GetModelColumnFromViewColumn(e.Column), true);
                        break;
                    case FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsAdded:
                    case FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved:
                    case FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsAdded:
                    case FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved:
                        // After a structural change the formula text box is refreshed only if the
                        // active sheet index is within sheetViews and that sheet has an active
                        // cell.
                        Cell cell = null;
                        if (this.sheetViews.Count > this.ActiveSheetIndex)
                            cell = this.sheetViews[this.ActiveSheetIndex].ActiveCell;

                        if (cell != null && formulaTextBox != null)
                        {
                            RefreshFormulaTextBox(false);
                            return;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Picks the active column pane for viewColumn; bp is the current column pane and rp the
        /// column pane count. Pane -1 holds the frozen or pinned leading columns, and rp is used
        /// for the trailing frozen columns. For example, with 20 columns, 2 frozen, 3 trailing
        /// frozen and rp 1: column 1 gives pane -1, column 18 gives pane 1, and column 5 moves from
        /// pane -1 to 0. Only the active sheet is handled.
        /// </summary>
        private void UpdateColumnScrollPosition(SheetView sheet, int toppane, int bp, int rp, int frozen, int frozenTrailing, int viewColumn)
        {
            if (sheet != this.GetSheetView())
                return;

            // A pinned column is treated like a frozen one and excluded from the trailing and
            // scrollable cases.
            bool v = IsIndexPinned(viewColumn, sheet.GetPinnedAxisIndexes(false));

            if (viewColumn >= 0 && (viewColumn < frozen || v) && bp != -1)
            {
                SetActivePane(toppane, -1, true);
            }
            else if (sheet.ColumnCount - frozenTrailing <= viewColumn && bp != rp && !v)
            {
                SetActivePane(toppane, rp, true);
            }
            else if (frozen <= viewColumn && bp == -1 && !v)
            {
                SetActivePane(toppane, 0, true);
            }
            else if (viewColumn >= 0 && viewColumn < sheet.ColumnCount - frozenTrailing && bp == rp && !v)
            {
                // A scrollable column while the trailing pane rp is active moves to rp - 1. When
                // no case matches, the active pane is left unchanged.
                SetActivePane(toppane, rp - 1, true);
            }
        }

        /// <summary>
        /// Row version of UpdateColumnScrollPosition. toppane is the current row pane and bp the
        /// row pane count. Frozen or pinned rows select pane -1, trailing frozen rows select pane
        /// bp, and scrollable rows leave -1 for 0 or bp for bp - 1. Only the active sheet is
        /// handled.
        /// </summary>
        private void UpdateRowScrollPosition(SheetView sheet, int toppane, int lp, int bp, int frozen, int frozenTrailing, int viewRow)
        {
            if (sheet != GetSheetView())
                return;

            bool v = IsIndexPinned(viewRow, sheet.GetPinnedAxisIndexes(true));

            if (viewRow >= 0 && (viewRow < frozen || v) && toppane != -1)
            {
                SetActivePane(-1, lp, true);
            }
            else if (sheet.RowCount - frozenTrailing <= viewRow && toppane != bp && !v)
            {
                SetActivePane(bp, lp, true);
            }
            else if (frozen <= viewRow && toppane == -1 && !v)
            {
                SetActivePane(0, lp, true);
            }
            else if (viewRow >= 0 && viewRow < sheet.RowCount - frozenTrailing && toppane == bp && !v)
            {
                SetActivePane(bp - 1, lp, true);
            }
        }

        private void OnCellStyleModelChanged(object sender, FarPoint.Win.Spread.Model.SheetStyleModelEventArgs e)
        {
            // Nothing is processed while layout is suspended or invalidation is deferred, not even
            // stopping the editor below.
            if (LayoutSuspended)
                return;
            if (invalidationDeferred)
                return;
            SheetView sheet = GetSheetView();
            if (sheet == null) return;

            if (e.Type == FarPoint.Win.Spread.Model.SheetStyleModelEventType.CellChanged)
            {
                if (!sheet.isStateChanged)
                {
                    InvalidateCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                }
                else
                {
                    // In the state-changed case every cell of the range is mapped on both axes and
                    // repainted singly, so a 2 by 3 change issues six one-cell invalidations.
                    int viewRow, viewColumn;

                    for (int row = e.Row; row < e.Row + e.RowCount; row++)
                    {
                        viewRow = sheet.GetViewRowFromModelRow(row);
                        for (int col = e.Column; col < e.Column + e.ColumnCount; col++)
                        {
                            viewColumn = sheet.GetViewColumnFromModelColumn(col);
                            InvalidateCells(viewRow, viewColumn, 1, 1);
                        }
                    }
                }

                // A style change on the whole sheet, with row and column both -1, also notifies
                // the left tab.
                if (e.Row == -1 && e.Column == -1)
                {
                    NotifyLeftTabChanged();
                }
            }
            else
            {
                Invalidate();
            }

            // The cell editor is closed when the active cell lies inside the changed range, with
            // -1 meaning the whole axis. For example, Row 4 with RowCount 3 covers active rows 4
            // to 6 but not 7.
            if (activeEditor != null)
            {
                // are our coordinates inside or not
                if (e.Row == -1 || (e.Row <= this.ActiveRow && this.ActiveRow < e.Row + e.RowCount))
                {
                    if (e.Column == -1 || (e.Column <= this.ActiveColumn && this.ActiveColumn < e.Column + e.ColumnCount))
                    {
                        this.StopCellEditing();
                    }
                }
            }
        }

        private void OnRowAxisChanged(object sender, FarPoint.Win.Spread.Model.SheetAxisModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null) return;

            // A touch insert that is not a size or visibility change resets the selection anchor's
            // column to -1 and keeps anchorRow.
            if (IsTouchStatus && e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.Inserted && !(e is SheetAxisModelSizeVisibilityEventArgs))
            {
                SetSelectionAnchor(GetSheetView(), -1, this.anchorRow);
            }

            // Appearance updates only repaint the row headers and cells of the affected rows,
            // after resetting the span cache. Every other row axis event closes the editor and
            // resets the layout.
            if (e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.AppearanceItemsUpdated)
            {
                this.ResetSpanCache();

                if (!sheet.isStateChanged)
                {
                    InvalidateRowHeaderCells(e.Index, -1, e.Count, -1);
                    InvalidateCells(e.Index, -1, e.Count, -1);
                }
                else
                {
                    int viewRow;

                    for (int row = e.Index; row < e.Index + e.Count; row++)
                    {
                        viewRow = sheet.GetViewRowFromModelRow(row);
                        InvalidateRowHeaderCells(viewRow, -1, 1, -1);
                        InvalidateCells(viewRow, -1, 1, -1);
                    }
                }
            }
            else
            {
                if (activeEditor != null)
                {
                    // The editor is closed only while the active row is still below the row count.
                    if (sheet.ActiveRowIndex < sheet.RowCount)
                    {
                        StopCellEditing();
                    }
                }

                ResetLayout();
            }
        }

        private void OnColumnAxisChanged(object sender, FarPoint.Win.Spread.Model.SheetAxisModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null) return;

            // A touch insert that is not a size or visibility change resets the selection anchor
            // with -1.
            if (IsTouchStatus && e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.Inserted && !(e is SheetAxisModelSizeVisibilityEventArgs))
            {
                ResetSelectionAnchor(-1);
            }

            if (e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.AppearanceItemsUpdated)
            {
                // Appearance updates reset the span cache, then repaint the column headers, filter
                // bar and cells of the affected columns, mapping each column in the state-changed
                // case.
                this.ResetSpanCache();

                if (!sheet.isStateChanged)
                {
                    InvalidateColumnHeaderCells(-1, e.Index, -1, e.Count);
                    InvalidateFilterBar(e.Index, e.Count);
                    InvalidateCells(-1, e.Index, -1, e.Count);
                }
                else
                {
                    int viewColumn;

                    for (int col = e.Index; col < e.Index + e.Count; col++)
                    {
                        viewColumn = sheet.GetViewColumnFromModelColumn(col);
                        InvalidateColumnHeaderCells(-1, viewColumn, -1, 1);
                        InvalidateFilterBar(viewColumn, 1);
                        InvalidateCells(-1, viewColumn, -1, 1);
                    }
                }
            }
            else
            {
                // For other column axis events, each editor is closed only when its column is
                // still below the column count. The layout is then reset and MinColumnIndex
                // cleared to -1.
                if (activeEditor != null)
                {
                    if (sheet.ActiveColumnIndex < sheet.ColumnCount)
                    {
                        StopCellEditing();
                    }
                }

                if (activeEditor2 != null)
                {
                    if (FilterBarEditColumn < sheet.ColumnCount)
                    {
                        StopFilterBarEditing();
                    }
                }

                ResetLayout();

                MinColumnIndex = -1;
            }
        }

        private void OnSpanModelChanged(object sender, FarPoint.Win.Spread.Model.SheetSpanModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null) return;
            // The active cell is moved to the top-left cell of any span that now contains it. For
            // example, an active cell at (5,3) inside a span starting at (4,2) becomes (4,2).
            int row = sheet.ActiveRowIndex;
            int column = sheet.ActiveColumnIndex;
            if (row != -1 && column != -1)
            {
                Model.CellRange range = sheet.SpanModel.Find(row, column);
                if (range != null)
                {
                    sheet.SetActiveCell(range.Row, range.Column);
                }
            }

            // The span cache is reset for every event type, before the suspension checks, so it is
            // cleared even when the repaint below is skipped.
            if (e.Type == FarPoint.Win.Spread.Model.SheetSpanModelEventType.ModelUpdated)
            {
                this.ResetSpanCache();
            }
            else
            {
                this.ResetSpanCache();
            }

            if (LayoutSuspended)
                return;
            if (invalidationDeferred)
                return;

            // An insert adds its ranges from the event through BuildSpanRanges. Any other change
            // discards cachedRanges and rebuilds it with GetSpanRanges before the cached span
            // cells are repainted.
            if (e.Type != FarPoint.Win.Spread.Model.SheetSpanModelEventType.Inserted)
            {
                cachedRanges = null;
                GetSpanRanges();
            }
            else
            {
                BuildSpanRanges(e);
            }
            InvalidateCachedRangeCells();
        }

        internal void OnSelectionModelChanged(object sender, FarPoint.Win.Spread.Model.SheetSelectionModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null) return;

            var isRangeSelection = false;
            // Range selection args are rebuilt as base args holding end indexes. For example, Row
            // 2 with RowCount 3 gives end row 4, and a -1 row or column stays -1 for a whole axis.
            var rectSelectionChangingEventArgs = e as RangeSelectionEventArgs;
            if (rectSelectionChangingEventArgs != null)
            {
                isRangeSelection = true;
                var currentSelectRange = rectSelectionChangingEventArgs.SelectRanges;
                e = new FarPoint.Win.Spread.Model.SheetSelectionModelEventArgs(currentSelectRange.Row, currentSelectRange.Column,
                    currentSelectRange.Row == -1 ? -1 : currentSelectRange.Row + currentSelectRange.RowCount - 1,
                    currentSelectRange.Column == -1 ? -1 : currentSelectRange.Column + currentSelectRange.ColumnCount - 1);
            }

            // The cached active row and column are refreshed before the active pane is re-applied
            // and the selection is repainted.
            this.cachedActiveRow = sheet.ActiveRowIndex;
            this.cachedActiveColumn = sheet.ActiveColumnIndex;

            SetActivePane(GetActiveRowPane(), GetActiveColumnPane(), false);

            InvalidateSelection(sender, e);
            if (spreadControl.StatusBar2 != null && spreadControl.StatusBar2.Visible)
            {
                spreadControl.StatusBar2.OnSheetSelectionChanged(sheet, EventArgs.Empty);
            }

            // The formula text box is refreshed only when the control is not in edit mode.
            if (!spreadControl.EditMode)
            {
                RefreshFormulaTextBox(false);
            }

            // The name box is told about plain selection changes only, not about events that
            // arrived as range selections.
            if (nameBoxControl != null && !isRangeSelection)
                nameBoxControl.OnSelectionChanged(spreadControl, new SelectionChangedEventArgs(this, new FarPoint.Win.Spread.Model.CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount)));
        }

        internal void InvalidateSelection(object sender, FarPoint.Win.Spread.Model.SheetSelectionModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            // Repainting is skipped while the active sheet is the pending sheet.
            if (sheet == pendingSheet)
                return;

            // A whole-sheet selection also repaints the corner, the filter bar header and the
            // footer corner. A whole-column or whole-row selection repaints the matching header,
            // footer and filter bar areas.
            if (e.Row == -1 && e.Column == -1)
            {
                this.InvalidateCorner();
                this.InvalidateFilterBarHeader();
                this.InvalidateFooterCorner();
            }

            if (e.Row == -1)
            {
                InvalidateColumnFooterCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                InvalidateFilterBar(e.Column, e.ColumnCount);
                InvalidateColumnHeaderCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
            }
            if (e.Column == -1)
            {
                InvalidateRowHeaderCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
            }

            if (IsTouchStatus || PaintSelectionBorder)
            {
                // With touch status or a painted selection border, the range is repainted with
                // padding of lineWidth + 1: 17 with optimized touch selection and 2 otherwise.
                int lineWidth = this.UsesOptimizedTouchSelection() ? 16 : 1;

                CellRange innerRange = new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
                RangeSelectionEventArgs rectSelectionChangingEventArgs = e as RangeSelectionEventArgs;
                // When the args are range selection args, their SelectRanges is preferred over the
                // event's own coordinates. Args rebuilt by OnSelectionModelChanged are of the base
                // type, so this applies only to callers that pass range selection args directly.
                if (rectSelectionChangingEventArgs != null && rectSelectionChangingEventArgs.SelectRanges != null)
                {
                    innerRange = rectSelectionChangingEventArgs.SelectRanges;
                }

                CellRange range = sheet.ResolvePreviewAwareRange(new CellRange(innerRange.Row, innerRange.Column, innerRange.RowCount, innerRange.ColumnCount));

                // function of invalidating the region
                InvalidateRangeWithPadding(range.Row,
                     range.Column,
                     range.RowCount,
                     range.ColumnCount,
                     true,
                     true,
                     lineWidth + 1, lineWidth + 1);
            }
            else
            {
                this.InvalidateRangeWithFlags(e.Row,
                          e.Column,
                          e.RowCount,
                          e.ColumnCount,
                          true,
                          true);
            }


            TableView oldTable = null;
            TableView table = sheet.GetTable(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
            oldTable = table;

            // When the active cell is on the total row of a table, that cell is repainted with
            // padding of 18 on both axes.
            if (table != null && oldTable.TotalRowIndex == sheet.ActiveRowIndex)
            {
                CellRange range1 = new CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1);
                InvalidateRangeWithPadding(range1.Row,
                     range1.Column,
                     range1.RowCount,
                     range1.ColumnCount,
                     true,
                     true,
                     18, 18);
            }

            // The focus overlay and drop-down button are repainted on the control at their last
            // bounds, when those bounds are not empty.
            if(!focusOverlay.Bounds2.IsEmpty)
                spreadControl.Invalidate(focusOverlay.Bounds2);
            if (!DropDownButton.Bounds2.IsEmpty)
                spreadControl.Invalidate(DropDownButton.Bounds2);
            // Stored edit-state bounds are repainted once, then the edit state is cleared so it is
            // not repainted again.
            if (ActiveEditStateValue != null && ActiveEditStateValue.HasFields)
            {
                Invalidate(ActiveEditStateValue.bounds);
                ClearActiveEditState();
            }

            UpdateActiveSelection(false);
            // Cached span cells are invalidated before and after the span ranges are rebuilt, so
            // both the old and the new span areas repaint.
            InvalidateCachedRangeCells();
            this.cachedRanges = null;

            GetSpanRanges();
            InvalidateCachedRangeCells();

            // invalidate the row headers
            InvalidateRowHeaderCells(e.Row, -1, e.RowCount, -1);

            // With the row selector shown, the rows containing e.Row are repainted as well.
            if (sheet.ShowRowSelector)
                InvalidateRowsContaining(e.Row);

            // invalidate the column headers
            InvalidateColumnHeaderCells(-1, e.Column, -1, e.ColumnCount);
            InvalidateFilterBar(e.Column, e.ColumnCount);
            InvalidateColumnFooterCells(-1, e.Column, -1, e.ColumnCount);

            // Selection state is reset last, after every affected area has been invalidated.
            ResetSelectionState(true);
        }
#endregion
    }
}
