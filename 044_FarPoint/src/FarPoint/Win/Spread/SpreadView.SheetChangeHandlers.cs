/*
 * Turns change notifications from the sheet into repaint, layout and formula-bar updates for this
 * view. The cell, column and row handlers each return unless the sender is the sheet from
 * GetSheetView. They then refresh notes in the changed range and stop early while the control's
 * layout is suspended. A row or column index of -1 in the event args means the whole axis changed.
 * When cell overflow is on or merged cells are involved, the span cache is reset instead of
 * repainting only the changed region. The remaining helpers keep the formula text box's read-only
 * state current, batch dirty rectangles for repaint, track per-column sort and filter state, and
 * clear the active edit state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a workbook's view
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        private void OnSheetCellsChanged(object sender, SheetViewEventArgs e)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView != sender)
                return;
            // Notes are refreshed even while layout is suspended; all work after the suspended
            // check is skipped in that state.
            RefreshNotesInRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
            if (spreadControl.IsLayoutSuspended)
                return;
            bool isMerge = false;
            // Merges are only looked up when overflow is off, because with overflow on the span
            // cache is reset regardless.
            if (!Owner.AllowCellOverflow)
            {
                isMerge = sheetView.HasMergedCells(new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount));
            }

            int activeRowIndex = sheetView.ActiveRowIndex;
            int activeColumnIndex = sheetView.ActiveColumnIndex;
            TableView table = sheetView.GetTable(activeRowIndex, activeColumnIndex);
            // GetHeaderRowRange works from the table that holds the active cell; when it returns a
            // range, those column header cells are repainted.
            CellRange range = this.GetHeaderRowRange(table, new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount), sheetView);
            if (range != null)
            {
                InvalidateColumnHeaderCells(range.Row, range.Column, range.RowCount, range.ColumnCount);
            }

            // Overflow or merges can change how cells span, so cached spans are dropped and any
            // edit state is cleared. This branch does no targeted cell invalidation.
            if (Owner.AllowCellOverflow || isMerge)
            {
                ResetSpanCache();
                if (ActiveEditStateValue != null)
                {
                    ClearActiveEditState();
                }
            }
            else
            {
                // With a row filter active, a change to a whole axis discards the cached scroll
                // offsets for that axis.
                if (sheetView.RowFilter != null)
                {
                    if (e.Row == -1)
                    {
                        ClearVerticalOffsets();
                    }
                    if (e.Column == -1)
                    {
                        ClearHorizontalOffsets();
                    }
                }

                // A row of -1 means entire columns changed, so their column headers and filter bar
                // cells repaint. A column of -1 likewise repaints row headers.
                if (e.Row == -1)
                {
                    InvalidateColumnHeaderCells(-1, e.Column, -1, e.ColumnCount);
                    InvalidateFilterBar(e.Column, e.ColumnCount);
                }
                if (e.Column == -1)
                {
                    this.InvalidateRowHeaderCells(e.Row, -1, e.RowCount, -1);
                }

                // Check to see if the active cell is in this range.
                // If so the type may have changed, the border changed, or the protect
                // state changed, so we should do a refresh of the type and edit control.
                int column1;
                int row12, column12, row13;

                // Builds inclusive bounds for the active-cell test. For example, Row 3 with
                // RowCount 2 gives rows 3..4. A -1 row expands to 0..RowCount-1, and columns are
                // handled the same way.
                if (e.Row == -1)
                {
                    row12 = 0;
                    row13 = sheetView.RowCount - 1;
                }
                else
                {
                    row12 = e.Row;
                    row13 = row12 + e.RowCount - 1;
                }

                if (e.Column == -1)
                {
                    column1 = 0;
                    column12 = sheetView.ColumnCount - 1;
                }
                else
                {
                    column1 = e.Column;
                    column12 = column1 + e.ColumnCount - 1;
                }

                // The && tests bind tighter than ||. The edit state is refreshed when the active
                // cell lies in the changed block, or in the bound range of its table even if
                // outside the block.
                if (activeRowIndex >= row12 && activeRowIndex <= row13 && activeColumnIndex >= column1 && activeColumnIndex <= column12 || table != null && table.BoundTable != null && table.BoundTable.Range.Contains(activeRowIndex, activeColumnIndex))
                {
                    // Both branches clear the edit state. ClearActiveEditState already refreshes
                    // the preview when fields exist, so only the other case refreshes it again
                    // here, with the first flag true.
                    if (this.ActiveEditStateValue != null && this.ActiveEditStateValue.HasFields && this.ActiveEditStateValue.rowIndex == activeRowIndex && this.ActiveEditStateValue.columnIndex == activeColumnIndex)
                    {
                        ClearActiveEditState();
                    }
                    else
                    {
                        ClearActiveEditState();
                        RefreshSelectionPreview(sheetView, true, false);
                    }
                }

                InvalidateCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                // When diagonal lines exist, the region is repainted again after the lines are
                // redrawn.
                if (HasDiagonalLines())
                {
                    this.PaintDiagonalLines(e.Row, e.Column, e.RowCount, e.ColumnCount);
                    InvalidateCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                }
            }
            // A whole-sheet change (both -1) also refreshes the tab strip unless its policy is
            // Never.
            if (e.Row == -1 && e.Column == -1 && this.TabStripVisibility3 != TabStripPolicy.Never)
            {
                RefreshTabStrip();
            }

            // Clamps -1 starts to 0 for a half-open test. With Row 5 and RowCount 3, active rows
            // 5, 6 and 7 match.
            int num8 = (e.Row == -1) ? 0 : e.Row;
            int model2 = (e.Column == -1) ? 0 : e.Column;
            // While a formula is being held, the formula editor and deferred repaints are left
            // untouched.
            if (!this.IsFormulaHolding)
            {
                if (activeRowIndex >= num8 && num8 + e.RowCount > activeRowIndex && activeColumnIndex >= model2 && model2 + e.ColumnCount > activeColumnIndex)
                {
                    // The formula editor and dynamic arrays work in model coordinates, so view
                    // indices are mapped first.
                    int modelRowFromViewRow = sheetView.GetModelRowFromViewRow(activeRowIndex);
                    int modelColumnFromViewColumn = sheetView.GetModelColumnFromViewColumn(activeColumnIndex);
                    // The formula editor is not updated while drawing objects are selected.
                    if (!sheetView.Worksheet.Drawing.ContainsSelectedDrawingObjects)
                    {
                        this.UpdateFormulaEditor(modelRowFromViewRow, modelColumnFromViewColumn, true);
                        if (formulaTextBox != null)
                        {
                            if (sheetView.EffectiveOperationMode != OperationMode.ReadOnly || this.EditingSheetViewIndex != -1)
                            {
                                if (sheetView.Protect)
                                {
                                    Cell activeCell = sheetView.ActiveCell;
                                    // On a protected sheet, the formula box's read-only state
                                    // follows the active cell's Locked style. With no active cell
                                    // it becomes editable.
                                    formulaTextBox.ReadOnly = (activeCell != null) ? sheetView.GetCellStyleFormat(activeRowIndex, activeColumnIndex, false).Protection.Locked : false;
                                }
                            }
                        }
                    }
                    // Dynamic arrays are only invalidated for non-grouping models and non-negative
                    // model indices.
                    if (!(sheetView.DataModel is IGroupSupport) && modelRowFromViewRow >= 0 && modelColumnFromViewColumn >= 0)
                    {
                        this.InvalidateDynamicArray(sheetView.Worksheet, modelRowFromViewRow, modelColumnFromViewColumn);
                    }
                }

                // Any deferred refresh items or invalidations trigger a full invalidate so they
                // get painted.
                if ((DeferredRefreshItems != null && DeferredRefreshItems.Count > 0) || (DeferredInvalidations != null && DeferredInvalidations.Count > 0))
                {
                    Invalidate();
                }
            }
            // The pending filter column is cancelled when the change starts at that column and its
            // start row lies within one row of the filter range.
            if (model2 == PendingFilterColumn && FilterRangeStart - 1 <= num8 && num8 <= FilterRangeEnd + 1)
            {
                PendingFilterColumn = -1;
            }

            // When ScrollBarShowMax is off, the scrollbars depend on content size, so both are
            // recalculated.
            if (!ScrollBarShowMax)
            {
                ResetHorizontalScrollBars();
                ResetVerticalScrollBars();
            }
        }

        /// <summary>
        /// Handles column changes. Every VirtualX entry is reset to -1 before the layout-suspended
        /// check, so cached horizontal positions are discarded even while painting is deferred.
        /// </summary>
        private void OnSheetColumnsChanged(object sender, SheetViewEventArgs e)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView != sender)
            {
                return;
            }

            SpreadViewportInfo viewportInfo = GetViewportInfo(sheetView);
            for (int i = 0; i < viewportInfo.VirtualX.Length; i++)
            {
                viewportInfo.VirtualX[i] = -1;
            }
            RefreshNotesInRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
            if (spreadControl.IsLayoutSuspended)
            {
                return;
            }

            bool flag = false;
            if (!Owner.AllowCellOverflow)
            {
                int num = e.Column;
                int num2 = e.ColumnCount;
                // A -1 start or count means all columns. The scan stops at the first merged column
                // found.
                if (num == -1 || num2 == -1)
                {
                    num = 0;
                    num2 = sheetView.ColumnCount;
                }
                if (num >= 0 && num < sheetView.ColumnCount)
                {
                    for (int j = 0; !flag && j < num2; j++)
                    {
                        flag = sheetView.GetColumnMerge(num + j) != 0;
                    }
                }
            }
            // false marks this as a column change, so the check compares the active column with
            // e.Column.
            UpdateFormulaReadOnly(sheetView, e, false);
            if (Owner.AllowCellOverflow || flag)
            {
                ResetSpanCache();
            }
            else if (sheetView != null && sheetView.EnableDiagonalLine && !(sheetView.DataModel is IGroupSupport) && !sheetView.isAddingTable && DiagonalLines != null)
            {
                // Diagonal lines are redrawn only when enabled, for non-grouping models, outside
                // table creation, and when a DiagonalLines collection exists. The region is
                // invalidated before and after the redraw.
                InvalidateCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                this.PaintDiagonalLines(e.Row, e.Column, e.RowCount, e.ColumnCount);
                InvalidateCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
            }

            // Runs for every column change that gets past the layout-suspended check.
            RefreshFormulaTextBox(true);
        }

        /// <summary>
        /// Sets the formula box's read-only state after a row or column change. An empty sheet
        /// always makes it read-only. Otherwise it is updated only when the active row (isRow) or
        /// active column equals the event's start index, and only outside read-only mode unless a
        /// sheet is being edited.
        /// </summary>
        private void UpdateFormulaReadOnly(SheetView sheetView, SheetViewEventArgs e, bool isRow)
        {
            if (formulaTextBox != null)
            {
                if (sheetView.RowCount == 0 || sheetView.ColumnCount == 0)
                {
                    formulaTextBox.ReadOnly = true;
                    return;
                }
                if (!IsFormulaHolding)
                {
                    if ((isRow && sheetView.ActiveRowIndex == e.Row) || (!isRow && sheetView.ActiveColumnIndex == e.Column))
                    {
                        if (sheetView.EffectiveOperationMode != OperationMode.ReadOnly || EditingSheetViewIndex != -1)
                        {
                            formulaTextBox.ReadOnly = IsActiveCellLocked(sheetView) || !IsActiveCellEditable(sheetView);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unconditional form for the active sheet. It skips the formula-holding, event-range and
        /// operation-mode checks that UpdateFormulaReadOnly applies.
        /// </summary>
        internal void RefreshFormulaReadOnly()
        {
            if (formulaTextBox != null)
            {
                SheetView sheetView = this.ActiveSheetView;
                if (sheetView.RowCount == 0 || sheetView.ColumnCount == 0)
                {
                    formulaTextBox.ReadOnly = true;
                }
                else
                {
                    formulaTextBox.ReadOnly = IsActiveCellLocked(sheetView) || !IsActiveCellEditable(sheetView);
                }
            }
        }

        /// <summary>
        /// Handles row changes the same way the column handler does. It resets VirtualY and checks
        /// row merges, and it also returns when GetSheetView is null.
        /// </summary>
        private void OnSheetRowsChanged(object sender, SheetViewEventArgs e)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null || sheetView != sender)
            {
                return;
            }

            int rowStart = e.Row;
            int rowCount = e.RowCount;
            SpreadViewportInfo viewportInfo = GetViewportInfo(sheetView);
            for (int i = 0; i < viewportInfo.VirtualY.Length; i++)
            {
                viewportInfo.VirtualY[i] = -1;
            }
            RefreshNotesInRange(rowStart, e.Column, rowCount, e.ColumnCount);
            if (spreadControl.IsLayoutSuspended)
            {
                return;
            }

            bool flag = false;
            if (!Owner.AllowCellOverflow)
            {
                if (rowStart == -1 || rowCount == -1)
                {
                    rowStart = 0;
                    rowCount = sheetView.RowCount;
                }
                if (rowStart >= 0 && rowStart < sheetView.RowCount)
                {
                    for (int j = 0; !flag && j < rowCount; j++)
                    {
                        flag = sheetView.GetRowMerge(rowStart + j) != 0;
                    }
                }
            }
            UpdateFormulaReadOnly(sheetView, e, true);
            if (Owner.AllowCellOverflow || flag)
            {
                ResetSpanCache();
            }
            else if (sheetView.EnableDiagonalLine && !(sheetView.DataModel is IGroupSupport) && !sheetView.isAddingTable && DiagonalLines != null)
            {
                InvalidateCells(rowStart, e.Column, rowCount, e.ColumnCount);
                // PaintDiagonalLines gets the event's original values, while the surrounding
                // invalidations use rowStart and rowCount.
                this.PaintDiagonalLines(e.Row, e.Column, e.RowCount, e.ColumnCount);
                InvalidateCells(rowStart, e.Column, rowCount, e.ColumnCount);
            }
            if (formulaTextBox != null)
            {
                int modelRowFromViewRow = sheetView.GetModelRowFromViewRow(sheetView.ActiveRowIndex);
                // rowStart and rowCount were normalized from -1 only when overflow is off. The
                // formula box refreshes only when the active cell's model row falls in [rowStart,
                // rowStart + rowCount).
                if (rowStart <= modelRowFromViewRow && rowStart + rowCount > modelRowFromViewRow)
                {
                    RefreshFormulaTextBox(true);
                }
            }
        }

        private void OnSheetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HandleTitleProperty(e.PropertyName);
        }

        /// <summary>
        /// Returns whether the name is a title property. Names that affect size or content reset
        /// the root workbook's layout, while appearance-only names just repaint. Comparison is
        /// exact and case-sensitive.
        /// </summary>
        private bool HandleTitleProperty(string propertyName)
        {
            bool result = false;
            if (propertyName.Equals("TitleInfo") || propertyName.Equals("TitleVisible") || propertyName.Equals("TitleHeight") || propertyName.Equals("TitleBorder") || propertyName.Equals("TitleInfo") || propertyName.Equals("TitleValue") || propertyName.Equals("ResetTitle"))
            {
                this.GetRootWorkbook().ResetLayout();
                result = true;
            }
            else if (propertyName.Equals("TitleBackColor") || propertyName.Equals("TitleFont") || propertyName.Equals("TitleForeColor") || propertyName.Equals("TitleHorizontalAlign") || propertyName.Equals("TitleText") || propertyName.Equals("TitleVerticalAlign") || propertyName.Equals("TitleCellType"))
            {
                Invalidate();
                result = true;
            }
            return result;
        }

        #region Undocumented API

        /// <summary>
        /// Starts collecting dirty rectangles. AddDirtyRect fills the pending lists and
        /// FlushPendingRepaint paints them.
        /// </summary>
        private void MarkPendingRepaint()
        {
            this.collectDirtyRects = true;
        }

        /// <summary>
        /// Invalidates header, body and footer rectangles in that order. Unless skipUpdate is set,
        /// it forces a synchronous Update after each group. Lists are cleared once flushed. The
        /// flag is reset even when spreadControl is null, in which case the lists are kept.
        /// </summary>
        private void FlushPendingRepaint(bool skipUpdate)
        {
            if (!this.collectDirtyRects)
            {
                return;
            }
            if (this.spreadControl != null)
            {
                if (PendingHeaderRects != null)
                {
                    foreach (Rectangle rect in PendingHeaderRects)
                    {
                        this.spreadControl.Invalidate(rect);
                    }
                    if (!skipUpdate)
                    {
                        this.spreadControl.Update();
                    }
                    PendingHeaderRects = null;
                }
                if (PendingBodyRects != null)
                {
                    foreach (Rectangle rect2 in PendingBodyRects)
                    {
                        this.spreadControl.Invalidate(rect2);
                    }
                    if (!skipUpdate)
                    {
                        this.spreadControl.Update();
                    }
                    PendingBodyRects = null;
                }
                if (PendingFooterRects != null)
                {
                    foreach (Rectangle rect3 in PendingFooterRects)
                    {
                        this.spreadControl.Invalidate(rect3);
                    }
                    if (!skipUpdate)
                    {
                        this.spreadControl.Update();
                    }
                    PendingFooterRects = null;
                }
            }
            this.collectDirtyRects = false;
        }

        /// <summary>
        /// rects is passed by ref so a list created here is stored back into the caller's field.
        /// </summary>
        private void AddDirtyRect(ref List<Rectangle> rects, Rectangle rect)
        {
            if (rects == null)
            {
                rects = new List<Rectangle>();
            }
            rects.Add(rect);
        }

        /// <summary>
        /// Reacts only to a Height change on this sheet's own filter bar while AutoFilterMode is
        /// FilterBar. It resets its own layout when it has a root container, then the root
        /// workbook's layout, then the drawing container.
        /// </summary>
        private void OnFilterBarPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SheetView sheetView = GetSheetView();
            FilterBar filterBar = sender as FilterBar;
            if (sheetView.FilterBar == filterBar && sheetView.AutoFilterMode == AutoFilterMode.FilterBar && e.PropertyName == "Height")
            {
                if (this.RootContainer != null)
                {
                    this.ResetLayout();
                }

                SpreadView rootWorkbook = this.GetRootWorkbook();
                rootWorkbook.ResetLayout();
                this.RefreshDrawingContainer();
            }
        }

        /// <summary>
        /// With no active cell the result is locked (true). An unprotected sheet is never locked.
        /// Otherwise the composite style decides, using the row index modulo AltRowCount as the
        /// alternating-row slot; for example, row 7 with AltRowCount 2 uses slot 1.
        /// </summary>
        private bool IsActiveCellLocked(SheetView sheetView)
        {
            if (sheetView.ActiveCell != null)
            {
                if (!sheetView.Protect)
                {
                    return false;
                }
                StyleInfo cachedCellStyleInfo = new StyleInfo();
                cachedCellStyleInfo = sheetView.StyleModel.GetCompositeInfo(sheetView.GetModelRowFromViewRow(sheetView.ActiveCell.Row.Index), sheetView.GetModelColumnFromViewColumn(sheetView.ActiveCell.Column.Index), sheetView.ActiveCell.Row.Index % sheetView.StyleModel.AltRowCount, cachedCellStyleInfo);
                return cachedCellStyleInfo.Locked;
            }
            return true;
        }

        /// <summary>
        /// Records frozen counts and the active cell position as they are now, for later
        /// comparison.
        /// </summary>
        internal void CacheFrozenState(SheetView sheetView)
        {
            this.frozenRowCount = sheetView.FrozenRowCount;
            this.frozenColumnCount = sheetView.FrozenColumnCount;
            this.frozenTrailingRowCount = sheetView.FrozenTrailingRowCount;
            this.frozenTrailingColumnCount = sheetView.FrozenTrailingColumnCount;
            cachedActiveRow = sheetView.ActiveRowIndex;
            cachedActiveColumn = sheetView.ActiveColumnIndex;
        }

        internal void RemoveColumnFilterState(int columnIndex, SheetView sheetView)
        {
            // Per-column state is removed only when the enhanced context menu is in use and the
            // column allows both filtering and auto-sort.
            bool flag = sheetView.AutoSortEnhancedContextMenu && sheetView.GetColumnAllowFilter(columnIndex) && sheetView.GetColumnAllowAutoSort(columnIndex) && sheetView.AutoFilterMode == AutoFilterMode.EnhancedContextMenu;
            if (flag)
            {
                this.ColumnSortStates.Remove(columnIndex);
                this.ColumnFilterStates.Remove(columnIndex);
            }
        }

        internal void ClearColumnFilterStates()
        {
            this.ColumnSortStates.Clear();
            this.ColumnFilterStates.Clear();
        }

        /// <summary>
        /// Hides a visible mouse tooltip. If the edit state holds fields, the selection preview is
        /// refreshed with both flags false before the state is dropped.
        /// </summary>
        internal void ClearActiveEditState()
        {
            if (this.MouseToolTipVisible)
            {
                this.MouseToolTipVisible = false;
                this.spreadControl.HideMouseToolTip(null);
            }
            if (this.ActiveEditStateValue != null)
            {
                if (this.ActiveEditStateValue.HasFields)
                {
                    this.RefreshSelectionPreview(GetSheetView(), false, false);
                }
                this.ActiveEditStateValue = null;
            }
        }
        #endregion
    }
}
