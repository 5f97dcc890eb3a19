/*
 * Event handlers and helpers on SpreadView that keep the painted view, pane layout, editors and
 * data binding in step with changes to the sheet's data, style, axis, span and selection models.
 * Model events carry model-space row and column indexes. When sheet.hasCustomRowOrder is set, most
 * handlers map each index to view space one at a time before invalidating; otherwise they pass the
 * range straight through. Structural changes refresh the cached frozen counts and active indexes
 * (frozenRowCount, cachedActiveRow and their column forms) before AdjustRowScroll or
 * AdjustColumnScroll picks the active pane, because those helpers read the values just cached. The
 * binding helpers share the suppressPositionSync and positionSyncing flags, which stay set only
 * around their own position writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Rebuilds every row pane after the frozen rows change. Each pane's top row becomes the
        /// index NextUnpinnedIndex returns, starting from the old FrozenTopRow when nothing is
        /// frozen or just past the frozen block otherwise, and each pane's pixel offset is zeroed.
        /// After that the virtual Y is recomputed and the active row pane is reconciled with the
        /// active row.
        /// </summary>
        internal void UpdateRowViewport(SheetView sheet)
        {
            int rowPane = GetActiveRowPaneIndex();
            int columnPane = GetActiveColumnPaneIndex();
            int rowPaneCount = GetActiveSheetRowPaneCount();
            int columnPaneCount = GetActiveSheetColumnPaneCount();
            int[] pinnedRows = sheet.GetPinnedIndexesAfterFrozen(true);
            SpreadViewportInfo viewport = GetCurrentViewportInfo();
            // The frozen counts are cached on the view first, because the loop and the
            // AdjustRowScroll call at the end both read this.frozenRowCount rather than the sheet.
            this.frozenRowCount = sheet.FrozenRowCount;
            this.frozenTrailingRowCount = sheet.FrozenTrailingRowCount;
            int rowCount = sheet.RowCount;
            // This is read before the loop because FrozenTopRow is reset to 0 below when nothing
            // is frozen, so the panes start from the old value and not the reset one.
            int frozenTopRow = viewport.FrozenTopRow;
            for (int pane = 0; pane < viewport.RowPaneCount; pane++)
            {
                // With 3 frozen rows the search for each pane's top row starts at index 3, the
                // first row after the frozen block.
                if (this.frozenRowCount == 0)
                {
                    viewport.TopRow[pane] = NextUnpinnedIndex(frozenTopRow, rowCount, pinnedRows);
                }
                else
                {
                    viewport.TopRow[pane] = NextUnpinnedIndex(this.frozenRowCount, rowCount, pinnedRows);
                }
                // The offset is cleared so each pane starts exactly at the top edge of its new top
                // row.
                viewport.TopOffset[pane] = 0;
            }
            if (this.frozenRowCount == 0)
            {
                viewport.FrozenTopRow = 0;
            }
            // This runs only after the loop, when every pane already holds its new top row.
            viewport.UpdatedViewportVirtualY(sheet);
            // Passes the cached active row so the active pane matches where that row now falls
            // under the new frozen counts.
            this.AdjustRowScroll(sheet, rowPane, columnPane, rowPaneCount, this.frozenRowCount, this.frozenTrailingRowCount, this.cachedActiveRow);
        }
        /// <summary>
        /// Column counterpart of UpdateRowViewport. It resets each column pane's left column and
        /// offset from the frozen column count or the old FrozenLeftColumn, clears FrozenLeftColumn
        /// when nothing is frozen, recomputes virtual X and reconciles the active column pane.
        /// </summary>
        internal void UpdateColumnViewport(SheetView sheet)
        {
            int rowPane = GetActiveRowPaneIndex();
            int columnPane = GetActiveColumnPaneIndex();
            int rowPaneCount = GetActiveSheetRowPaneCount();
            int columnPaneCount = GetActiveSheetColumnPaneCount();
            SpreadViewportInfo viewport = GetCurrentViewportInfo();
            int[] pinnedColumns = sheet.GetPinnedIndexesAfterFrozen(false);
            int columnCount = sheet.ColumnCount;
            this.frozenColumnCount = sheet.FrozenColumnCount;
            this.frozenTrailingColumnCount = sheet.FrozenTrailingColumnCount;
            // This is captured before FrozenLeftColumn is zeroed below, so the panes use the
            // previous value.
            int frozenLeftColumn = viewport.FrozenLeftColumn;
            for (int pane = 0; pane < viewport.ColumnPaneCount; pane++)
            {
                if (this.frozenColumnCount == 0)
                {
                    viewport.LeftColumn[pane] = NextUnpinnedIndex(frozenLeftColumn, columnCount, pinnedColumns);
                }
                else
                {
                    viewport.LeftColumn[pane] = NextUnpinnedIndex(this.frozenColumnCount, columnCount, pinnedColumns);
                }
                viewport.LeftOffset[pane] = 0;
            }
            if (this.frozenColumnCount == 0)
            {
                viewport.FrozenLeftColumn = 0;
            }
            viewport.UpdatedViewportVirtualX(sheet);
            this.AdjustColumnScroll(sheet, rowPane, columnPane, columnPaneCount, this.frozenColumnCount, this.frozenTrailingColumnCount, this.cachedActiveColumn);
        }
        /// <summary>
        /// Only refreshes the sheet's data validation note, when the sheet has one.
        /// </summary>
        internal void RefreshSheetLayout()
        {
            SheetView sheet = GetSheetView();
            if (sheet != null && sheet.dataValidationNote != null)
            {
                sheet.dataValidationNote.Update(sheet);
            }
        }
        /// <summary>
        /// Commits the row at cachedActiveRow. It passes rethrow false, so a failing EndEdit is
        /// swallowed.
        /// </summary>
        private void CommitActiveRowData(SheetView sheet)
        {
            this.CommitRowData(sheet, this.cachedActiveRow, false);
        }
        /// <summary>
        /// Ends the pending edit on the bound DataRowView behind a view row. It maps the view row
        /// to a model row and then to a data row, and calls EndEdit only when that index lies
        /// inside the data view. Without a data source or a data view nothing happens. Otherwise
        /// the row is repainted even when the index was out of range or EndEdit failed. With
        /// rethrow true, an EndEdit failure propagates with its original stack.
        /// </summary>
        internal void CommitRowData(SheetView sheet, int row, bool rethrow)
        {
            if (sheet == null)
            {
                return;
            }
            FarPoint.Win.Spread.Model.IDataSourceSupport dataSource = sheet.DataModel as FarPoint.Win.Spread.Model.IDataSourceSupport;
            // A grouping model wraps the bound model, so the data source is looked up on its
            // TargetModel instead.
            if (dataSource == null && sheet.DataModel is FarPoint.Win.Spread.Model.IGroupSupport)
            {
                dataSource = ((FarPoint.Win.Spread.Model.IGroupSupport)sheet.DataModel).TargetModel as FarPoint.Win.Spread.Model.IDataSourceSupport;
            }
            if (dataSource != null)
            {
                DataView dataView = dataSource.GetDataView(false);
                if (dataView != null)
                {
                    // The row takes two steps: view row to model row through the sheet, then model
                    // row to data row through the data source.
                    int dataRow = dataSource.GetDataRowFromModelRow(sheet.GetModelRowFromViewRow(row));
                    DataRowView rowView = null;
                    // This keeps the DataView indexer within 0..Count-1. For example, a data row
                    // of -1 or one equal to Count skips the commit but still reaches the repaint
                    // below.
                    if (dataRow >= 0 && dataRow < dataView.Count)
                    {
                        try
                        {
                            rowView = dataView[dataRow];
                            rowView.EndEdit();
                        }
                        catch
                        {
                            // The bare throw keeps the original exception and stack. When rethrow
                            // is false the failure is dropped and the method goes on to repaint
                            // the row.
                            if (rethrow)
                            {
                                throw;
                            }
                        }
                    }
                    // Repaints the whole affected row, whether or not the commit ran or succeeded.
                    this.InvalidateCells(row, -1, 1, -1);
                }
            }
        }
        /// <summary>
        /// For CellsUpdated, the starting row and column are always mapped to view space and the
        /// row header cells are repainted, with the counts passed unchanged. Column additions,
        /// removals and full model updates rebuild the layout and the drawing container. Any other
        /// event type is ignored here.
        /// </summary>
        private void OnSheetDataModelChanged(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
        {
            if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.CellsUpdated)
            {
                SheetView sheet = GetSheetView();
                int row = e.Row;
                int column = e.Column;
                // Without a sheet, the model indexes are used as they are.
                if (sheet != null)
                {
                    row = sheet.GetViewRowFromModelRow(row);
                    column = sheet.GetViewColumnFromModelColumn(column);
                }
                this.InvalidateRowHeaderCells(row, column, e.RowCount, e.ColumnCount);
                return;
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsAdded || e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved || e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ModelUpdated)
            {
                this.ResetLayout();
                this.RefreshDrawingContainer();
            }
        }
        /// <summary>
        /// Style changes for CellsUpdated repaint only the affected row header cells; any other
        /// style event repaints the whole view. Under a custom row order, neighbouring model rows
        /// can land anywhere in view space. For example, model rows 5..7 might map to view rows 2,
        /// 9 and 4, so each row is mapped and invalidated on its own. Columns are passed through
        /// unmapped.
        /// </summary>
        private void OnSheetStyleModelChanged(object sender, FarPoint.Win.Spread.Model.SheetStyleModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetStyleModelEventType.CellsUpdated)
            {
                if (!sheet.hasCustomRowOrder)
                {
                    this.InvalidateRowHeaderCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                    return;
                }
                else
                {
                    int viewRow;
                    for (int modelRow = e.Row; modelRow < e.Row + e.RowCount; modelRow++)
                    {
                        viewRow = sheet.GetViewRowFromModelRow(modelRow);
                        this.InvalidateRowHeaderCells(viewRow, e.Column, 1, e.ColumnCount);
                    }
                    return;
                }
            }
            this.Invalidate();
        }
        /// <summary>
        /// Editing is ended before any layout work: the cell editor, any annotation in progress,
        /// and the filter bar editor. A layout rebuild then runs only for appearance or full-model
        /// updates.
        /// </summary>
        private void OnSheetAxisModelChanged(object sender, FarPoint.Win.Spread.Model.SheetAxisModelEventArgs e)
        {
            if (this.activeEditor != null)
            {
                this.StopCellEditing();
            }
            if (this.spreadControl.AnnotationHandler.IsAnnotating)
            {
                this.spreadControl.AnnotationHandler.EndAnnotation(this, false);
            }
            if (this.activeEditor2 != null)
            {
                this.StopFilterBarEditing();
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.AppearanceItemsUpdated || e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.ModelUpdated)
            {
                this.ResetLayout();
                this.RefreshDrawingContainer();
            }
        }
        /// <summary>
        /// Both branches clear the column bounds cache, so every span event type clears it.
        /// </summary>
        private void OnSpanModelChanged(object sender, FarPoint.Win.Spread.Model.SheetSpanModelEventArgs e)
        {
            if (e.Type == FarPoint.Win.Spread.Model.SheetSpanModelEventType.ModelUpdated)
            {
                this.ClearColumnBoundsCache();
                return;
            }
            this.ClearColumnBoundsCache();
        }
        /// <summary>
        /// For CellsUpdated, the affected column header cells are repainted, each column mapped
        /// separately when the sheet has a custom row order. When grouping is on and the group bar
        /// is visible, the group bar strip is repainted as well. Row additions, removals and full
        /// updates rebuild the layout.
        /// </summary>
        private void OnDataModelHeaderChanged(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.CellsUpdated)
            {
                if (!sheet.hasCustomRowOrder)
                {
                    this.InvalidateColumnHeaderCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                }
                else
                {
                    int viewColumn;
                    for (int modelColumn = e.Column; modelColumn < e.Column + e.ColumnCount; modelColumn++)
                    {
                        viewColumn = sheet.GetViewColumnFromModelColumn(modelColumn);
                        this.InvalidateColumnHeaderCells(e.Row, viewColumn, e.RowCount, 1);
                    }
                }
                if (sheet.DataModel is FarPoint.Win.Spread.Model.IGroupSupport && sheet.AllowGroup && sheet.GroupBarVisible)
                {
                    // The strip takes the view's Bounds and keeps their position and width, cut to
                    // GroupBarHeight. For example, Bounds (0,0,800,600) with a bar height of 30
                    // gives (0,0,800,30). A zero or negative height invalidates nothing.
                    Rectangle groupBarBounds = this.Bounds;
                    groupBarBounds.Height = this.GroupBarHeight;
                    if (groupBarBounds.Height > 0)
                    {
                        this.Invalidate(groupBarBounds);
                        return;
                    }
                }
            }
            else
            {
                if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsAdded || e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved || e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ModelUpdated)
                {
                    this.ResetLayout();
                    this.RefreshDrawingContainer();
                }
            }
        }
        /// <summary>
        /// Repaints the filter bar for the changed columns, mapping each column separately under a
        /// custom row order. Style events other than CellsUpdated repaint the whole view.
        /// </summary>
        private void OnFilterBarStyleChanged(object sender, FarPoint.Win.Spread.Model.SheetStyleModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetStyleModelEventType.CellsUpdated)
            {
                if (!sheet.hasCustomRowOrder)
                {
                    this.InvalidateFilterBar(e.Column, e.ColumnCount);
                    return;
                }
                else
                {
                    int viewColumn;
                    for (int modelColumn = e.Column; modelColumn < e.Column + e.ColumnCount; modelColumn++)
                    {
                        viewColumn = sheet.GetViewColumnFromModelColumn(modelColumn);
                        this.InvalidateFilterBar(viewColumn, 1);
                    }
                    return;
                }
            }
            this.Invalidate();
        }
        /// <summary>
        /// Same shape as the filter bar handler, but it repaints column header cells and keeps the
        /// event's row range.
        /// </summary>
        private void OnColumnHeaderStyleChanged(object sender, FarPoint.Win.Spread.Model.SheetStyleModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetStyleModelEventType.CellsUpdated)
            {
                if (!sheet.hasCustomRowOrder)
                {
                    this.InvalidateColumnHeaderCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                    return;
                }
                else
                {
                    int viewColumn;
                    for (int modelColumn = e.Column; modelColumn < e.Column + e.ColumnCount; modelColumn++)
                    {
                        viewColumn = sheet.GetViewColumnFromModelColumn(modelColumn);
                        this.InvalidateColumnHeaderCells(e.Row, viewColumn, e.RowCount, 1);
                    }
                    return;
                }
            }
            this.Invalidate();
        }
        /// <summary>
        /// Same as OnSheetAxisModelChanged except that it does not end an active annotation.
        /// </summary>
        private void OnSimpleAxisChanged(object sender, FarPoint.Win.Spread.Model.SheetAxisModelEventArgs e)
        {
            if (this.activeEditor != null)
            {
                this.StopCellEditing();
            }
            if (this.activeEditor2 != null)
            {
                this.StopFilterBarEditing();
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.AppearanceItemsUpdated || e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.ModelUpdated)
            {
                this.ResetLayout();
                this.RefreshDrawingContainer();
            }
        }
        /// <summary>
        /// Every span event type clears the row bounds cache.
        /// </summary>
        private void OnSpanModelChangedLayout(object sender, FarPoint.Win.Spread.Model.SheetSpanModelEventArgs e)
        {
            if (e.Type == FarPoint.Win.Spread.Model.SheetSpanModelEventType.ModelUpdated)
            {
                this.ClearRowBoundsCache();
                return;
            }
            this.ClearRowBoundsCache();
        }
        /// <summary>
        /// For CellsUpdated without a custom row order, only the starting column is mapped to view
        /// space and the count is kept. With a custom order, each column is mapped and repainted
        /// singly. Structural row events and full updates rebuild the layout.
        /// </summary>
        private void OnColumnFooterDataChanged(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.CellsUpdated)
            {
                int viewColumn;
                if (!sheet.hasCustomRowOrder)
                {
                    viewColumn = sheet.GetViewColumnFromModelColumn(e.Column);
                    this.InvalidateColumnFooterCells(e.Row, viewColumn, e.RowCount, e.ColumnCount);
                }
                else
                {
                    for (int modelColumn = e.Column; modelColumn < e.Column + e.ColumnCount; modelColumn++)
                    {
                        viewColumn = sheet.GetViewColumnFromModelColumn(modelColumn);
                        this.InvalidateColumnFooterCells(e.Row, viewColumn, e.RowCount, 1);
                    }
                }
            }
            else
            {
                if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsAdded || e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved || e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ModelUpdated)
                {
                    this.ResetLayout();
                    this.RefreshDrawingContainer();
                }
            }
        }
        /// <summary>
        /// Footer style counterpart of OnColumnHeaderStyleChanged. In the plain branch, the event's
        /// column passes to the footer invalidation unmapped.
        /// </summary>
        private void OnColumnFooterStyleChanged(object sender, FarPoint.Win.Spread.Model.SheetStyleModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetStyleModelEventType.CellsUpdated)
            {
                if (!sheet.hasCustomRowOrder)
                {
                    this.InvalidateColumnFooterCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                    return;
                }
                else
                {
                    int viewColumn;
                    for (int modelColumn = e.Column; modelColumn < e.Column + e.ColumnCount; modelColumn++)
                    {
                        viewColumn = sheet.GetViewColumnFromModelColumn(modelColumn);
                        this.InvalidateColumnFooterCells(e.Row, viewColumn, e.RowCount, 1);
                    }
                    return;
                }
            }
            this.Invalidate();
        }
        /// <summary>
        /// Ends the cell and filter bar editors, then rebuilds the layout for appearance or
        /// full-model updates only.
        /// </summary>
        private void OnAxisChanged(object sender, FarPoint.Win.Spread.Model.SheetAxisModelEventArgs e)
        {
            if (this.activeEditor != null)
            {
                this.StopCellEditing();
            }
            if (this.activeEditor2 != null)
            {
                this.StopFilterBarEditing();
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.AppearanceItemsUpdated || e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.ModelUpdated)
            {
                this.ResetLayout();
                this.RefreshDrawingContainer();
            }
        }
        /// <summary>
        /// Every span event type clears the pane bounds cache.
        /// </summary>
        private void OnSpanModelChangedRefresh(object sender, FarPoint.Win.Spread.Model.SheetSpanModelEventArgs e)
        {
            if (e.Type == FarPoint.Win.Spread.Model.SheetSpanModelEventType.ModelUpdated)
            {
                this.ClearPaneBoundsCache();
                return;
            }
            this.ClearPaneBoundsCache();
        }
        /// <summary>
        /// Repaints after a shape changes. An event raised by a shapes container is handled only
        /// when the container belongs to the sheet shown here and the event came from a different
        /// control. In that case the shape's area is repainted, or the whole view when no shape is
        /// given. For other senders, an event from this control repaints e.Bounds and one from
        /// elsewhere repaints the whole view.
        /// </summary>
        private void OnDrawingShapeRedraw(object sender, ShapePaintEventArgs e)
        {
            if (sender is SpreadShapesContainer)
            {
                SpreadShapesContainer container = (SpreadShapesContainer)sender;
                if (this.GetSheetView() == container.SheetView && (this.spreadControl != e.Control))
                {
                    if (e.Shape != null)
                    {
                        // Rectangle.Round rounds each float field to the nearest integer. For
                        // example, (10.6, 4.2, 20.7, 8.4) becomes (11, 4, 21, 8).
                        Invalidate(Rectangle.Round(e.Shape.ZoomedRectangle));
                    }
                    else
                    {
                        Invalidate();
                    }
                }
            }
            else if (this.spreadControl == e.Control)
            {
                Invalidate(e.Bounds);
            }
            else
            {
                Invalidate();
            }
        }
        /// <summary>
        /// Reports the cell range a shape covers to the calculation engine. This happens only with
        /// the enhanced shape engine on, while the engine tracks visual changes, and when the
        /// container belongs to the current sheet. A PSShape that has a cell anchor reports the
        /// anchor's range. Any other shape has its pixel bounds converted edge by edge into rows
        /// and columns.
        /// </summary>
        internal void NotifyShapeVisualChange(object shape, SpreadShapesContainer container, Rectangle bounds)
        {
            if (this.spreadControl != null && this.spreadControl.Features.EnhancedShapeEngine)
            {
                if (((WorkbookBase)Owner.Workbook).WorkbookSet.CalculationEngine.IsTrackingVisualChange())
                {
                    SheetView sheet;
                    if (this.GetSheetView() == (sheet = container.SheetView))
                    {
                        int topRow = 0;
                        int bottomRow = 0;
                        int leftColumn = 0;
                        int rightColumn = 0;
                        int offset = 0;
                        PSObject psObject = shape as PSObject;
                        if (psObject != null)
                        {
                            // For a PSObject, the bounds argument is replaced by its rounded
                            // painting rectangle, so the caller's bounds are used only for other
                            // shape types.
                            bounds = Rectangle.Round(psObject.AdjustPaintingRectangle(psObject.ZoomedRectangle));
                            PSShape psShape = psObject as PSShape;
                            if (psShape != null)
                            {
                                CellAnchor anchor = container.GetCellRange(psShape.UniqueIdentifier.ToString());
                                if (anchor != null)
                                {
                                    // Negative pixel positions are clamped to 0 before lookup. The
                                    // start row is the smaller of the anchor's start row and the
                                    // row under the painted top, so a shape drawn above its anchor
                                    // widens the range upward. For example, anchor rows 5..8 with
                                    // the top edge in row 3 reports rows 3..8.
                                    container.GetRowPosition(Math.Max(bounds.Top, 0), ref topRow, ref offset, false);
                                    ((WorkbookBase)Owner.Workbook).WorkbookSet.CalculationEngine.NotifyVisualChanged((IWorksheet)sheet.Worksheet, Math.Min(anchor.StartRow, topRow), anchor.StartColumn, anchor.EndRow, anchor.EndColumn);
                                    return;
                                }
                            }
                        }
                        // The top, bottom, left and right edges map to rows and columns in turn.
                        // The offset variable is shared scratch space and its value is discarded.
                        container.GetRowPosition(Math.Max(bounds.Top, 0), ref topRow, ref offset, false);
                        container.GetRowPosition(Math.Max(bounds.Bottom, 0), ref bottomRow, ref offset, false);
                        container.GetColumnPosition(Math.Max(bounds.Left, 0), ref leftColumn, ref offset, false);
                        container.GetColumnPosition(Math.Max(bounds.Right, 0), ref rightColumn, ref offset, false);
                        ((WorkbookBase)Owner.Workbook).WorkbookSet.CalculationEngine.NotifyVisualChanged((IWorksheet)sheet.Worksheet, topRow, leftColumn, bottomRow, rightColumn);
                    }
                }
            }
        }
        /// <summary>
        /// Re-raises the binding manager's position handling for the row it already sits on; it
        /// does nothing without a binding manager.
        /// </summary>
        internal void RefreshBindingPosition()
        {
            if (this.bindingManager == null)
            {
                return;
            }
            this.suppressPositionSync = true;
            // Position is stepped away and then back so the binding manager raises its position
            // events for the current row, and it ends on the same index it started at. Both flags
            // stay set for the whole step so the round trip is not echoed back into the sheet's
            // active row.
            this.positionSyncing = true;
            // At position 0 the step goes forward first, as a step back would stay at 0.
            if (this.bindingManager.Position > 0)
            {
                // For example, position 4 goes to 3 and back to 4.
                this.bindingManager.Position--;
                this.bindingManager.Position++;
            }
            else
            {
                this.bindingManager.Position++;
                this.bindingManager.Position--;
            }
            this.positionSyncing = false;
            this.suppressPositionSync = false;
        }
        /// <summary>
        /// Moves the binding manager to a row while both sync flags are set. A negative position is
        /// ignored, and the assignment is skipped when the manager is already there.
        /// </summary>
        internal void SetBindingPosition(int position)
        {
            if (this.bindingManager == null || position < 0)
            {
                return;
            }
            this.suppressPositionSync = true;
            this.positionSyncing = true;
            if (this.bindingManager.Position != position)
            {
                this.bindingManager.Position = position;
            }
            this.positionSyncing = false;
            this.suppressPositionSync = false;
        }
        /// <summary>
        /// Reacts to row or column structure changes after they happen. It refreshes the frozen
        /// counts and cached active index, clamps viewports and the active index to the new size,
        /// re-picks the active pane, pushes the viewport to the drawing container and rebuilds the
        /// layout. A full model update only re-picks panes. Nothing runs while layout is suspended,
        /// during disposal or without a sheet. The formula box is synced last.
        /// </summary>
        private void OnSheetDataModelUpdated(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
        {
            SheetView sheet;
            if (this.LayoutSuspended || this.isDisposing || (sheet = GetSheetView()) == null)
            {
                return;
            }
            int rowPane = GetActiveRowPaneIndex();
            int columnPane = GetActiveColumnPaneIndex();
            int rowPaneCount = GetActiveSheetRowPaneCount();
            int columnPaneCount = GetActiveSheetColumnPaneCount();
            if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsAdded || e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved)
            {
                this.frozenRowCount = sheet.FrozenRowCount;
                this.frozenTrailingRowCount = sheet.FrozenTrailingRowCount;
                this.cachedActiveRow = sheet.ActiveRowIndex;
                SpreadView rootView = GetRootWorkbook();
                int rowCount = sheet.RowCount;
                for (int pane = 0; pane < this.GetRowViewportCount(); pane++)
                {
                    int topRow = this.GetViewportTopRow(pane);
                    // A pane whose top row is past the end moves to the last row. For example,
                    // with 10 rows a top row of 12 becomes 9, and with 0 rows Math.Max keeps it at
                    // 0.
                    if (rowCount <= topRow)
                    {
                        this.SetViewportTopRow(pane, Math.Max(0, rowCount - 1), false);
                    }
                }
                if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved)
                {
                    // After a removal, an active row past the end moves to the last row, or to 0
                    // when the sheet is empty.
                    if (sheet.ActiveRowIndex >= rowCount)
                    {
                        sheet.ActiveRowIndex = Math.Max(0, rowCount - 1);
                    }
                    // Removed ranges are recorded while a move is in progress, as flat pairs of
                    // start row and count in a list created on first use. For example, removing 3
                    // rows at row 7 appends 7 and then 3.
                    if (this.isMoveInProgress)
                    {
                        if (this.pendingRangeAdjustments == null)
                        {
                            this.pendingRangeAdjustments = new List<int>();
                        }
                        this.pendingRangeAdjustments.Add(e.Row);
                        this.pendingRangeAdjustments.Add(e.RowCount);
                    }
                }
                // This uses the sheet's live frozen counts and the active row after the clamp
                // above.
                this.AdjustRowScroll(sheet, rowPane, columnPane, rowPaneCount, sheet.FrozenRowCount, sheet.FrozenTrailingRowCount, sheet.ActiveRowIndex);
                SpreadShapesContainer drawingContainer;
                if ((drawingContainer = sheet.DrawingContainer) != null)
                {
                    drawingContainer.HasChanges = true;
                    // HasChanges is flagged first, then the container receives the active pane's
                    // visible rows, columns and offsets as they stand after AdjustRowScroll.
                    drawingContainer.SetViewport(this.GetViewportLeftColumn(columnPane), this.GetViewportTopRow(rowPane), this.GetViewportRightColumn(columnPane), this.GetViewportBottomRow(rowPane), this.GetViewportTopOffset(rowPane), this.GetViewportLeftOffset(columnPane));
                }
                // When a root workbook view exists it gets a full layout reset. Otherwise only the
                // row layout and vertical scroll bars are refreshed.
                if (rootView != null)
                {
                    rootView.ResetLayout();
                }
                else
                {
                    this.InvalidateRowLayout();
                    this.RefreshVerticalScrollBars();
                }
                this.RefreshSelection(false);
            }
            else if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsAdded || e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved)
            {
                this.frozenTrailingColumnCount = sheet.FrozenTrailingColumnCount;
                this.frozenColumnCount = sheet.FrozenColumnCount;
                this.cachedActiveColumn = sheet.ActiveColumnIndex;
                int columnCount = sheet.ColumnCount;
                // Column counterpart of the row clamp above. For example, 5 columns with a left
                // column of 7 becomes 4.
                for (int pane = 0; pane < this.GetColumnViewportCount(); pane++)
                {
                    int leftColumn = this.GetViewportLeftColumn(pane);
                    if (columnCount <= leftColumn)
                    {
                        this.SetViewportLeftColumn(pane, Math.Max(0, columnCount - 1), false);
                    }
                }
                if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved)
                {
                    if (sheet.ActiveColumnIndex >= columnCount)
                    {
                        sheet.ActiveColumnIndex = Math.Max(0, columnCount - 1);
                    }
                }

                this.AdjustColumnScroll(sheet, rowPane, columnPane, columnPaneCount, sheet.FrozenColumnCount, sheet.FrozenTrailingColumnCount, sheet.ActiveColumnIndex);
                SpreadShapesContainer drawingContainer;
                if ((drawingContainer = sheet.DrawingContainer) != null)
                {
                    drawingContainer.HasChanges = true;
                    drawingContainer.SetViewport(this.GetViewportLeftColumn(columnPane), this.GetViewportTopRow(rowPane), this.GetViewportRightColumn(columnPane), this.GetViewportBottomRow(rowPane), this.GetViewportTopOffset(rowPane), this.GetViewportLeftOffset(columnPane));
                }
                // With the AsNeeded horizontal policy a full layout reset runs. Any other policy
                // refreshes only the column layout and horizontal scroll bars.
                if (this.HorizontalScrollBarPolicyInternal == ScrollBarPolicy.AsNeeded)
                {
                    this.ResetLayout();
                }
                else
                {
                    this.InvalidateColumnLayout();
                    this.RefreshHorizontalScrollBars();
                }
            }
            else if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ModelUpdated)
            {
                // A full model update does not clamp anything. It only re-picks the row and column
                // panes from the current frozen counts and active cell.
                int frozenColumns = sheet.FrozenColumnCount;
                int frozenRows = sheet.FrozenRowCount;
                int activeRow = sheet.ActiveRowIndex;
                int activeColumn = sheet.ActiveColumnIndex;
                this.AdjustRowScroll(sheet, rowPane, columnPane, rowPaneCount, frozenRows, sheet.FrozenTrailingRowCount, activeRow);
                this.AdjustColumnScroll(sheet, rowPane, columnPane, columnPaneCount, frozenColumns, sheet.FrozenTrailingColumnCount, activeColumn);
            }
            // The formula box is synced only when it exists and is not holding its text. A cell
            // update at the active cell refreshes it from the model cell, unless drawing objects
            // are selected. Row or column structure changes refresh it when the active sheet has
            // an active cell.
            if (!this.IsFormulaHolding && this.formulaEditor != null)
            {
                FarPoint.Win.Spread.Model.SheetDataModelEventType eventType = e.Type;
                if (eventType == FarPoint.Win.Spread.Model.SheetDataModelEventType.CellsUpdated)
                {
                    // The event's row and column are compared directly with the active indexes,
                    // then converted from view to model coordinates for the sync.
                    if (e.Row == sheet.ActiveRowIndex && e.Column == sheet.ActiveColumnIndex && this.formulaEditor != null && !((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects)
                    {
                        this.SyncFormulaTextBox(sheet.GetModelRowFromViewRow(e.Row), sheet.GetModelColumnFromViewColumn(e.Column), true);
                    }
                }
                else if (eventType == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsAdded || eventType == FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved || eventType == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsAdded || eventType == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved)
                {
                    Cell activeCell = null;
                    // The count check keeps ActiveSheetIndex inside sheetViews before it is
                    // indexed.
                    if (this.sheetViews.Count > this.ActiveSheetIndex)
                    {
                        activeCell = this.sheetViews[this.ActiveSheetIndex].ActiveCell;
                    }
                    if (activeCell != null && this.formulaEditor != null)
                    {
                        this.UpdateFormulaTextBox(false);
                    }
                }
            }
        }
        /// <summary>
        /// Chooses the column pane that should be active for activeColumn, and only for the sheet
        /// currently shown. Pane -1 takes columns before frozenCount and pinned columns,
        /// columnPaneCount takes trailing frozen columns, and 0..columnPaneCount-1 are the
        /// scrolling panes. The rules are tried in order and the first that matches wins. For
        /// example, with 20 columns, 2 frozen, 3 trailing and 1 pane: column 1 goes to -1, column
        /// 18 goes to 1, and column 5 goes to 0 from pane -1 or from pane 1. With an active column
        /// of -1, the first, third and fourth rules cannot match.
        /// </summary>
        private void AdjustColumnScroll(SheetView sheet, int rowPane, int columnPane, int columnPaneCount, int frozenCount, int trailingFrozenCount, int activeColumn)
        {
            if (sheet != GetSheetView())
            {
                return;
            }
            bool isPinned = ContainsPinnedIndex(activeColumn, sheet.GetPinnedIndexesAfterFrozen(false));
            // A frozen or pinned column moves to pane -1 unless it is already there; once there,
            // every later rule also fails, so nothing changes.
            if (activeColumn >= 0 && (activeColumn < frozenCount || isPinned) && columnPane != -1)
            {
                SetActiveViewportInternal(rowPane, -1, true);
                return;
            }
            if (sheet.ColumnCount - trailingFrozenCount <= activeColumn && columnPane != columnPaneCount && !isPinned)
            {
                SetActiveViewportInternal(rowPane, columnPaneCount, true);
                return;
            }
            if (frozenCount <= activeColumn && columnPane == -1 && !isPinned)
            {
                SetActiveViewportInternal(rowPane, 0, true);
                return;
            }
            if (activeColumn >= 0 && activeColumn < sheet.ColumnCount - trailingFrozenCount && columnPane == columnPaneCount && !isPinned)
            {
                SetActiveViewportInternal(rowPane, columnPaneCount - 1, true);
            }
        }
        /// <summary>
        /// Row counterpart of AdjustColumnScroll. Pane -1 takes frozen or pinned rows and
        /// rowPaneCount takes trailing frozen rows. For example, with 50 rows, 1 frozen, 2 trailing
        /// and 2 panes: row 0 goes to -1, row 49 goes to 2, row 10 goes to 0 from pane -1, and row
        /// 10 goes to 1 from pane 2.
        /// </summary>
        private void AdjustRowScroll(SheetView sheet, int rowPane, int columnPane, int rowPaneCount, int frozenCount, int trailingFrozenCount, int activeRow)
        {
            if (sheet != GetSheetView())
            {
                return;
            }
            bool isPinned = ContainsPinnedIndex(activeRow, sheet.GetPinnedIndexesAfterFrozen(true));
            if (activeRow >= 0 && (activeRow < frozenCount || isPinned) && rowPane != -1)
            {
                SetActiveViewportInternal(-1, columnPane, true);
                return;
            }
            if (sheet.RowCount - trailingFrozenCount <= activeRow && rowPane != rowPaneCount && !isPinned)
            {
                SetActiveViewportInternal(rowPaneCount, columnPane, true);
                return;
            }
            if (frozenCount <= activeRow && rowPane == -1 && !isPinned)
            {
                SetActiveViewportInternal(0, columnPane, true);
                return;
            }
            if (activeRow >= 0 && activeRow < sheet.RowCount - trailingFrozenCount && rowPane == rowPaneCount && !isPinned)
            {
                SetActiveViewportInternal(rowPaneCount - 1, columnPane, true);
            }
        }
        /// <summary>
        /// Repaints cells whose style changed and ends editing when the edited cell lies inside the
        /// change. Under a custom row order, both axes are mapped cell by cell, so a 3x4 range
        /// gives 12 single-cell invalidations. A change with row and column both -1 also
        /// invalidates the sheet layout. Style events other than CellsUpdated repaint the whole
        /// view. Nothing runs while layout is suspended or during disposal.
        /// </summary>
        private void OnCellStyleChanged(object sender, FarPoint.Win.Spread.Model.SheetStyleModelEventArgs e)
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetStyleModelEventType.CellsUpdated)
            {
                if (!sheet.hasCustomRowOrder)
                {
                    this.InvalidateCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                }
                else
                {
                    int viewRow, viewColumn;
                    for (int modelRow = e.Row; modelRow < e.Row + e.RowCount; modelRow++)
                    {
                        viewRow = sheet.GetViewRowFromModelRow(modelRow);
                        for (int modelColumn = e.Column; modelColumn < e.Column + e.ColumnCount; modelColumn++)
                        {
                            viewColumn = sheet.GetViewColumnFromModelColumn(modelColumn);
                            this.InvalidateCells(viewRow, viewColumn, 1, 1);
                        }
                    }
                }
                if (e.Row == -1 && e.Column == -1)
                {
                    this.InvalidateSheetLayout();
                }
            }
            else
            {
                this.Invalidate();
            }
            if (this.activeEditor != null)
            {
                // The && binds tighter than ||, so a row of -1 matches any edit row. Otherwise the
                // range is half-open: row 4 with a count of 3 covers edit rows 4..6 but not 7.
                // Columns follow the same rule.
                if (e.Row == -1 || e.Row <= this.editRow && this.editRow < e.Row + e.RowCount)
                {
                    if ((e.Column == -1 || e.Column <= this.editColumn && this.editColumn < e.Column + e.ColumnCount))
                    {
                        this.StopCellEditing();
                    }
                }
            }
        }
        /// <summary>
        /// Appearance changes clear the layout state and repaint the row headers and cells of the
        /// affected rows, mapping each row separately under a custom row order. Other axis events
        /// end cell editing when the active row is still inside the sheet, then rebuild the layout.
        /// In touch mode, plain appearance events (not AxisChangeArgs) also update the left tab
        /// state.
        /// </summary>
        private void OnRowAxisAppearanceChanged(object sender, FarPoint.Win.Spread.Model.SheetAxisModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            if (this.IsTouchStatus && e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.AppearanceItemsUpdated && !(e is AxisChangeArgs))
            {
                UpdateLeftTabState(this.GetSheetView(), -1, this.anchorIndex);
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.AppearanceItemsUpdated)
            {
                this.ClearLayoutState();
                if (!sheet.hasCustomRowOrder)
                {
                    this.InvalidateRowHeaderCells(e.Index, -1, e.Count, -1);
                    this.InvalidateCells(e.Index, -1, e.Count, -1);
                    return;
                }

                int viewRow, modelRow;
                for (modelRow = e.Index; modelRow < e.Index + e.Count; modelRow++)
                {
                    viewRow = sheet.GetViewRowFromModelRow(modelRow);
                    this.InvalidateRowHeaderCells(viewRow, -1, 1, -1);
                    this.InvalidateCells(viewRow, -1, 1, -1);
                }
            }
            else
            {
                if (this.activeEditor != null && sheet.ActiveRowIndex < sheet.RowCount)
                {
                    this.StopCellEditing();
                }
                this.ResetLayout();
            }
        }
        /// <summary>
        /// Column counterpart of OnRowAxisAppearanceChanged. It also repaints the filter bar, ends
        /// filter bar editing on structural events, and resets activeColumn to -1 after the layout
        /// rebuild. In touch mode, plain appearance events clear the selection anchor.
        /// </summary>
        private void OnColumnAxisChanged(object sender, FarPoint.Win.Spread.Model.SheetAxisModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            if (this.IsTouchStatus && e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.AppearanceItemsUpdated && !(e is AxisChangeArgs))
            {
                ClearSelectionAnchor(-1);
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetAxisModelEventType.AppearanceItemsUpdated)
            {
                this.ClearLayoutState();
                if (!sheet.hasCustomRowOrder)
                {
                    this.InvalidateColumnHeaderCells(-1, e.Index, -1, e.Count);
                    this.InvalidateFilterBar(e.Index, e.Count);
                    this.InvalidateCells(-1, e.Index, -1, e.Count);
                    return;
                }

                int viewColumn, modelColumn;
                for (modelColumn = e.Index; modelColumn < e.Index + e.Count; modelColumn++)
                {
                    viewColumn = sheet.GetViewColumnFromModelColumn(modelColumn);
                    this.InvalidateColumnHeaderCells(-1, viewColumn, -1, 1);
                    this.InvalidateFilterBar(viewColumn, 1);
                    this.InvalidateCells(-1, viewColumn, -1, 1);
                }
            }
            else
            {
                if (this.activeEditor != null && sheet.ActiveColumnIndex < sheet.ColumnCount)
                {
                    this.StopCellEditing();
                }
                if (this.activeEditor2 != null && this.FilterBarActiveRow < sheet.ColumnCount)
                {
                    this.StopFilterBarEditing();
                }
                this.ResetLayout();
                this.activeColumn = -1;
            }
        }
        /// <summary>
        /// Reacts to span changes. If the active cell falls in a range returned by Find, the active
        /// cell moves to that range's first row and column. For example, a span starting at (2,3)
        /// with the active cell at (3,4) moves it to (2,3). Layout state is cleared for every event
        /// type. Then, unless layout is suspended or the view is disposing, span ranges are
        /// collected from the event for SpanAdded or rebuilt for anything else, and span cells are
        /// repainted.
        /// </summary>
        private void OnSpanChanged(object sender, FarPoint.Win.Spread.Model.SheetSpanModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            int activeRow = sheet.ActiveRowIndex;
            int activeColumn = sheet.ActiveColumnIndex;
            if (activeRow != -1 && activeColumn != -1)
            {
                FarPoint.Win.Spread.Model.CellRange span = sheet.SpanModel.Find(activeRow, activeColumn);
                if (span != null)
                {
                    sheet.SetActiveCell(span.Row, span.Column);
                }
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetSpanModelEventType.ModelUpdated)
            {
                this.ClearLayoutState();
            }
            else
            {
                this.ClearLayoutState();
            }
            // Layout state is cleared before this check, so it is dropped even when repainting is
            // skipped.
            if (this.LayoutSuspended || this.isDisposing)
            {
                return;
            }
            if (e.Type == FarPoint.Win.Spread.Model.SheetSpanModelEventType.SpanAdded)
            {
                this.CollectSpanRanges(e);
            }
            else
            {
                this.pendingSelections = null;
                this.GetSpanRanges();
            }
            this.InvalidateSpanCells();
        }
        /// <summary>
        /// Applies a selection change to the view. Range-style args are turned into plain args
        /// first, then the active cell is cached, the active viewport is re-applied and the
        /// selection is repainted. After that the status bar is notified when visible, the formula
        /// box refreshes when not in edit mode, and the name box is told for plain events only.
        /// </summary>
        internal void OnSelectionModelChanged(object sender, FarPoint.Win.Spread.Model.SheetSelectionModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            bool hasRangeArgs = false;
            SelectionRangeEventArgs rangeArgs = e as SelectionRangeEventArgs;
            if (rangeArgs != null)
            {
                hasRangeArgs = true;
                FarPoint.Win.Spread.Model.CellRange range = rangeArgs.SelectedRange;
                // A row of -1 forces the row count to -1, and the same holds for columns. For
                // example, a range starting at row -1, column 3 with 2 columns becomes (-1, 3, -1,
                // 2).
                e = new FarPoint.Win.Spread.Model.SheetSelectionModelEventArgs(range.Row, range.Column, range.Row == -1 ? -1 : range.RowCount, range.Column == -1 ? -1 : range.ColumnCount);
            }
            this.cachedActiveRow = sheet.ActiveRowIndex;
            this.cachedActiveColumn = sheet.ActiveColumnIndex;
            this.SetActiveViewportInternal(this.GetActiveRowPaneIndex(), this.GetActiveColumnPaneIndex(), false);
            this.UpdateSelectionInvalidation(sender, e);
            if (this.spreadControl.StatusBar2 != null && this.spreadControl.StatusBar2.Visible)
            {
                this.spreadControl.StatusBar2.OnSheetModified(sheet, EventArgs.Empty);
            }
            if (!this.spreadControl.EditMode)
            {
                this.UpdateFormulaTextBox(false);
            }
            // The flag is used because e was replaced above, so a type test on e could no longer
            // tell the two kinds of event apart.
            if (this.nameBox != null && !hasRangeArgs)
            {
                FarPoint.Win.Spread.Model.CellRange selection = new FarPoint.Win.Spread.Model.CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
                this.nameBox.OnSelectionChanged(this.spreadControl, new SelectionChangedEventArgs(this, selection));
            }
        }
        /// <summary>
        /// Invalidates everything a selection change can affect: corners, headers, footers, the
        /// filter bar, the selected range with its border, table total rows, button areas and span
        /// cells. Then it resets selection state. It returns without any work when the current
        /// sheet equals lastSheetView.
        /// </summary>
        internal void UpdateSelectionInvalidation(object sender, FarPoint.Win.Spread.Model.SheetSelectionModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == this.lastSheetView)
            {
                return;
            }
            // A row of -1 means whole columns, so the column-side areas repaint. A column of -1
            // means whole rows, so the row headers repaint. Both at once also repaint the three
            // corners.
            if (e.Row == -1 && e.Column == -1)
            {
                this.InvalidateCorner();
                this.InvalidateFilterBarHeader();
                this.InvalidateFooterCorner();
            }
            if (e.Row == -1)
            {
                InvalidateColumnFooterCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                this.InvalidateFilterBar(e.Column, e.ColumnCount);
                this.InvalidateColumnHeaderCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
            }
            if (e.Column == -1)
            {
                this.InvalidateRowHeaderCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
            }
            // With touch mode or a painted selection border, the repaint covers the span-aware
            // range with borderSize + 1 as the last two arguments: 17 when touch selection is
            // allowed and 2 otherwise. SelectedRange is preferred when e carries one.
            if (this.IsTouchStatus || this.PaintSelectionBorder)
            {
                int borderSize = this.IsTouchSelectionAllowed() ? 16 : 1;
                FarPoint.Win.Spread.Model.CellRange selection = new FarPoint.Win.Spread.Model.CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
                SelectionRangeEventArgs rangeArgs = e as SelectionRangeEventArgs;
                if (rangeArgs != null && rangeArgs.SelectedRange != null)
                {
                    selection = rangeArgs.SelectedRange;
                }
                FarPoint.Win.Spread.Model.CellRange spanAwareRange = sheet.GetSpanAwareRange(new FarPoint.Win.Spread.Model.CellRange(selection.Row, selection.Column, selection.RowCount, selection.ColumnCount));
                this.InvalidateCellRange(spanAwareRange.Row, spanAwareRange.Column, spanAwareRange.RowCount, spanAwareRange.ColumnCount, true, true, borderSize + 1, borderSize + 1);
            }
            else
            {
                this.InvalidateCellRange(e.Row, e.Column, e.RowCount, e.ColumnCount, true, true);
            }
            TableView table = null;
            // When the active cell sits on its table's total row, that single cell is repainted
            // with 18 as the last two arguments.
            TableView activeTable = sheet.GetTable(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
            table = activeTable;
            if (activeTable != null)
            {
                if (table.TotalRowIndex == sheet.ActiveRowIndex)
                {
                    int totalRowBorderSize = this.IsTouchSelectionAllowed() ? 16 : 1;
                    FarPoint.Win.Spread.Model.CellRange activeRange = new FarPoint.Win.Spread.Model.CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1);
                    this.InvalidateCellRange(activeRange.Row, activeRange.Column, activeRange.RowCount, activeRange.ColumnCount, true, true, 18, 18);
                }
            }
            // Button areas are repainted on the spread control rather than on this view.
            if (!this.ActiveButton.Area2.IsEmpty)
            {
                this.spreadControl.Invalidate(this.ActiveButton.Area2);
            }
            if (!this.HoverButton.Area2.IsEmpty)
            {
                this.spreadControl.Invalidate(this.HoverButton.Area2);
            }
            // An editor overlay with fields is repainted and its cell edit is ended.
            if (this.ActiveEditorOverlay != null && this.ActiveEditorOverlay.HasFields)
            {
                this.Invalidate(this.ActiveEditorOverlay.Bounds2);
                this.EndCellEdit();
            }
            this.InvalidateFocusCellRange(this.spreadControl.FocusCellMode);
            this.RefreshSelection(false);
            // InvalidateSpanCells runs once before pendingSelections is dropped and GetSpanRanges
            // is called, and once after.
            this.InvalidateSpanCells();
            this.pendingSelections = null;
            this.GetSpanRanges();
            this.InvalidateSpanCells();
            this.InvalidateRowHeaderCells(e.Row, -1, e.RowCount, -1);
            if (sheet.ShowRowSelector)
            {
                // With the row selector shown, spanned row headers at the event's row are
                // repainted as well.
                this.InvalidateSpannedRowHeaders(e.Row);
            }
            this.InvalidateColumnHeaderCells(-1, e.Column, -1, e.ColumnCount);
            this.InvalidateFilterBar(e.Column, e.ColumnCount);
            this.InvalidateColumnFooterCells(-1, e.Column, -1, e.ColumnCount);
            this.ResetSelectionState(true);
            // The focus cell range is invalidated a second time after ResetSelectionState, as it
            // was near the start.
            this.InvalidateFocusCellRange(this.spreadControl.FocusCellMode);
        }
    }
}
