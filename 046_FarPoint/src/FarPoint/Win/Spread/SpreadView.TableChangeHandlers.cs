/*
 * Keeps the displayed grid, headers, editor overlay, formula text box and scroll bars in step with
 * change notifications for cells, columns and rows of a sheet. Each change handler ignores events
 * from any sheet other than the one shown, refreshes notes, and returns early while the control's
 * layout is suspended. Otherwise it chooses between clearing the whole layout state, when cell
 * overflow or merging can spread a change, and invalidating only the affected cells. Invalidation
 * rectangles can be gathered in lists by AddInvalidRect and pushed to the control later by
 * FlushPendingInvalidations, which acts only after MarkInvalidated has set the defer flag. Smaller
 * helpers handle title property changes, filter bar height, active-cell locking, frozen-state
 * caching, auto-sort state and ending a cell edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        #region event handler
        /// <summary>
        /// Handles a change to a block of cells. A Row or Column of -1 in the event means the
        /// change spans every row or every column.
        /// </summary>
        private void HandleCellsChanged(object sender, SheetViewEventArgs e)
        {
            SheetView sheet = GetSheetView();
            // Events from sheets other than the one this view shows are ignored.
            if (sheet != sender) return;
            int row = e.Row;
            int column = e.Column;
            int rowCount = e.RowCount;
            int columnCount = e.ColumnCount;
            // Notes are updated before the suspended-layout check, so they are refreshed even when
            // repainting is skipped.
            UpdateNotesInRange(row, column, rowCount, columnCount);
            // if the layout is suspended then return without performing locays
            if (this.spreadControl.IsLayoutSuspended)
                return;

            bool dependsMerging = false;
            // Merges are only checked when overflow is off, because overflow alone already forces
            // the full layout reset below.
            if (!Owner.AllowCellOverflow)
            {
                dependsMerging = sheet.HasMergedCells(new CellRange(row, column, rowCount, columnCount));
            }

            int activeRow = sheet.ActiveRowIndex;
            int activeColumn = sheet.ActiveColumnIndex;
            var table = sheet.GetTable(activeRow, activeColumn);
            // When a non-null header range comes back for the changed cells and the active cell's
            // table, those column header cells are repainted.
            var chaggedFormulaDependsRange = GetHeaderCellRange(table, new CellRange(row, column, rowCount, columnCount), sheet);
            if (chaggedFormulaDependsRange != null)
            {
                InvalidateColumnHeaderCells(chaggedFormulaDependsRange.Row,
                                            chaggedFormulaDependsRange.Column,
                                            chaggedFormulaDependsRange.RowCount,
                                            chaggedFormulaDependsRange.ColumnCount);
            }

            // Overflowing text or merged cells can reach past the changed range, so targeted
            // invalidation is replaced by a full layout reset, and any open editor overlay is
            // closed.
            if (Owner.AllowCellOverflow || dependsMerging)
            {
                ClearLayoutState();
                if (ActiveEditorOverlay != null)
                    EndCellEdit();
            }
            else
            {
                if (sheet.RowFilter != null)
                {
                    // Under a row filter, changes that span all rows or all columns also clear the
                    // cached row or column bounds.
                    if (e.Row == -1)
                        ClearRowBoundsCache();
                    if (e.Column == -1)
                        ClearColumnBoundsCache();
                }
                // A change covering every row of some columns repaints those column headers and
                // their filter bar cells. A change covering every column of some rows repaints
                // those row headers.
                if (e.Row == -1)
                {
                    InvalidateColumnHeaderCells(-1, e.Column, -1, e.ColumnCount);
                    InvalidateFilterBar(e.Column, e.ColumnCount);
                }
                if (e.Column == -1)
                {
                    InvalidateRowHeaderCells(e.Row, -1, e.RowCount, -1);
                }

                // The event range is turned into inclusive bounds. For example, Row 3 with
                // RowCount 2 gives rows 3 to 4, and Row -1 gives 0 to RowCount - 1.
                int startRow;
                int endRow;
                if (e.Row == -1)
                {
                    startRow = 0;
                    endRow = sheet.RowCount - 1;
                }
                else
                {
                    startRow = e.Row;
                    endRow = startRow + e.RowCount - 1;
                }
                int startCol;
                int endCol;
                if (e.Column == -1)
                {
                    startCol = 0;
                    endCol = sheet.ColumnCount - 1;
                }
                else
                {
                    startCol = e.Column;
                    endCol = startCol + e.ColumnCount - 1;
                }

                // The active cell counts as affected when it lies inside those bounds, or inside a
                // bound table that contains it.
                if (activeRow >= startRow && activeRow <= endRow
                    && activeColumn >= startCol && activeColumn <= endCol
                    || table != null && table.BoundTable != null && table.BoundTable.Range.Contains(activeRow, activeColumn))
                {
                    // If the overlay with fields sits on the active cell, the edit is simply
                    // ended. In every other case the edit is ended and the overlay is rebuilt for
                    // the sheet.
                    if (ActiveEditorOverlay != null &&
                        ActiveEditorOverlay.HasFields &&
                        ActiveEditorOverlay.RowIndex == activeRow &&
                        ActiveEditorOverlay.ColumnIndex == activeColumn)
                    {
                        EndCellEdit();
                    }
                    else
                    {
                        EndCellEdit();
                        UpdateEditorOverlay(sheet, true, false);
                    }
                }

                // mark the range dirty
                InvalidateCells(e.Row, e.Column, e.RowCount, e.ColumnCount);

                // Diagonal lines are painted after the first invalidation, and the range is
                // invalidated again so the new lines are drawn.
                if (HasDiagonalLines())
                {
                    PaintDiagonalLines(e.Row, e.Column, e.RowCount, e.ColumnCount);
                    InvalidateCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
                }
            }

            // Only a change to the whole sheet, with both indices -1, triggers the tab strip
            // refresh, and only when the tab strip policy is not Never.
            if (e.Row == -1 && e.Column == -1 && TabStripPolicyInternal != TabStripPolicy.Never)
            {
                InvalidateAndEnsureTabVisible();
            }


            // -1 is mapped to 0 for the start of the active-cell test. For example, Row 5 with
            // RowCount 3 matches active rows 5 to 7.
            int r = e.Row == -1 ? 0 : e.Row;
            int c = e.Column == -1 ? 0 : e.Column;
            if (!IsFormulaHolding)
            {
                if (activeRow >= r && activeRow < r + e.RowCount && activeColumn >= c && activeColumn < c + e.ColumnCount)
                {
                    // The formula text box works with model coordinates, so view indices are
                    // mapped first.
                    int modelRow = sheet.GetModelRowFromViewRow(activeRow);
                    int modelColumn = sheet.GetModelColumnFromViewColumn(activeColumn);

                    // While drawing objects are selected, the formula text box is left as it is.
                    if (!((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects)
                    {
                        SyncFormulaTextBox(modelRow, modelColumn, true);
                        if (formulaEditor != null && (sheet.OperationModeInternal != OperationMode.ReadOnly || EditingSheetViewIndex != -1))
                        {
                            // On a protected sheet, the formula editor is made read-only when the
                            // active cell's style is Locked.
                            if (sheet.Protect)
                            {
                                Cell c1 = sheet.ActiveCell;
                                formulaEditor.ReadOnly = c1 != null && sheet.GetStyleFormat(activeRow, activeColumn, false).Protection.Locked;
                            }
                        }
                    }

                    // The dynamic array range is invalidated only for models without group support
                    // and only for valid model coordinates.
                    if (!(sheet.DataModel is IGroupSupport) && modelRow >= 0 && modelColumn >= 0)
                    {
                        InvalidateDynamicArrayRange(sheet.Worksheet, modelRow, modelColumn);
                    }
                }

                // When column filters or hidden rows exist, the whole control is repainted instead
                // of only the range.
                if ((columnFilterList != null && columnFilterList.Count > 0) || (hiddenRows != null && hiddenRows.Count > 0))
                {
                    this.Invalidate();
                }
            }

            // The cached column lookup is dropped when a change in that column touches or borders
            // its cached row span. For example, with cachedColumn 2, pendingIndex 10 and
            // cachedLastRow 20, a change starting at any row from 9 to 21 clears it.
            if (c == cachedColumn && pendingIndex - 1 <= r && r <= cachedLastRow + 1)
            {
                cachedColumn = -1;
            }

            // Scroll bar ranges are recomputed only when ScrollBarShowMax is off.
            if (!ScrollBarShowMax)
            {
                RefreshHorizontalScrollBars();
                RefreshVerticalScrollBars();
            }
        }

        /// <summary>
        /// Handles changes to column properties. It shares the early-exit and merge-or-overflow
        /// choice with the cell handler, but checks merge policy per column.
        /// </summary>
        private void HandleColumnsChanged(object sender, SheetViewEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet != sender) return;
            // flush the cached virtual offsets so they are not used when the view is updated
            SpreadViewportInfo viewportInfo = GetViewportInfo(sheet);
            // Setting every cached horizontal offset to -1 makes them be recomputed on the next
            // layout.
            for (int i = 0; i < viewportInfo.VirtualX.Length; i++)
                viewportInfo.VirtualX[i] = -1;

            UpdateNotesInRange(e.Row, e.Column, e.RowCount, e.ColumnCount);

            // if the layout is suspended then return without performing locays
            if (this.spreadControl.IsLayoutSuspended)
                return;

            bool dependsMerging = false;
            if (!Owner.AllowCellOverflow)
            {
                int col = e.Column;
                int colCount = e.ColumnCount;
                // A -1 index or count stands for all columns of the sheet.
                if (col == -1 || colCount == -1)
                {
                    col = 0;
                    colCount = sheet.ColumnCount;
                }
                // The scan stops at the first column whose merge policy is not None. For example,
                // col 3 with colCount 2 checks columns 3 and 4.
                if (col >= 0 && col < sheet.ColumnCount)
                {
                    for (int i = 0; i < colCount && !dependsMerging; i++)
                    {
                        dependsMerging = sheet.GetColumnMerge(col + i) != MergePolicy.None;
                    }
                }
            }

            // Passing false makes the read-only check compare the active column with the event's
            // column.
            UpdateEditorReadOnlyState(sheet, e, false);

            // mark the range dirty
            if (Owner.AllowCellOverflow || dependsMerging)
            {
                ClearLayoutState();
            }
            else if (sheet != null && sheet.EnableDiagonalLine && !(sheet.DataModel is IGroupSupport) && !sheet.isUpdatingAxes && diagonalLines != null)
            {
                // The range is invalidated both before and after the diagonal lines are painted.
                InvalidateCells(e.Row, e.Column, e.RowCount, e.ColumnCount);

                PaintDiagonalLines(e.Row, e.Column, e.RowCount, e.ColumnCount);
                InvalidateCells(e.Row, e.Column, e.RowCount, e.ColumnCount);
            }
            UpdateFormulaTextBox(true);
        }

        /// <summary>
        /// Sets the formula editor's read-only state after a row or column change. isRow selects
        /// whether the event's Row or its Column is compared with the active cell.
        /// </summary>
        private void UpdateEditorReadOnlyState(SheetView sheet, SheetViewEventArgs e, bool isRow)
        {
            if (formulaEditor != null)
            {
                // A sheet with no rows or no columns has no editable cell, so the editor is made
                // read-only.
                if (sheet.RowCount == 0 || sheet.ColumnCount == 0)
                    formulaEditor.ReadOnly = true;
                else if (!IsFormulaHolding)
                {
                    if ((isRow && sheet.ActiveRowIndex == e.Row) || (!isRow && sheet.ActiveColumnIndex == e.Column))
                    {
                        // In ReadOnly operation mode the flag is left alone, unless an editing
                        // sheet index is set.
                        if (sheet.OperationModeInternal != OperationMode.ReadOnly || EditingSheetViewIndex != -1)
                            formulaEditor.ReadOnly = IsActiveCellLocked(sheet) || !IsActiveCellEditable(sheet);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the read-only state for the editing sheet without checking which row or
        /// column changed.
        /// </summary>
        internal void RefreshEditorReadOnly()
        {
            if (formulaEditor != null)
            {
                SheetView sheetView = EditingSheetView;
                if (sheetView.RowCount == 0 || sheetView.ColumnCount == 0)
                {
                    formulaEditor.ReadOnly = true;
                }
                else
                {
                    formulaEditor.ReadOnly = IsActiveCellLocked(sheetView) || !IsActiveCellEditable(sheetView);
                }
            }
        }

        /// <summary>
        /// Handles changes to row properties. It mirrors the column handler, using vertical offsets
        /// and row merge policy.
        /// </summary>
        private void HandleRowsChanged(object sender, SheetViewEventArgs e)
        {
            SheetView sheet = GetSheetView();
            // Unlike the other handlers, this one also returns when no sheet is shown.
            if (sheet == null || sheet != sender) return;
            int row = e.Row;
            int rowCount = e.RowCount;

            // flush the cached virtual offsets so they are not used when the view is updated
            SpreadViewportInfo viewportInfo = GetViewportInfo(sheet);
            for (int i = 0; i < viewportInfo.VirtualY.Length; i++)
                viewportInfo.VirtualY[i] = -1;

            // if the layout is suspended then return without performing locays
            UpdateNotesInRange(e.Row, e.Column, rowCount, e.ColumnCount);
            if (this.spreadControl.IsLayoutSuspended)
                return;

            bool dependsMerging = false;
            if (!Owner.AllowCellOverflow)
            {

                // A -1 index or count stands for all rows. row and rowCount stay normalized for
                // the invalidation and formula checks below.
                if (row == -1 || rowCount == -1)
                {
                    row = 0;
                    rowCount = sheet.RowCount;
                }
                if (row >= 0 && row < sheet.RowCount)
                {
                    for (int i = 0; i < rowCount && !dependsMerging; i++)
                    {
                        dependsMerging = sheet.GetRowMerge(row + i) != MergePolicy.None;
                    }
                }
            }

            UpdateEditorReadOnlyState(sheet, e, true);

            // mark the range dirty
            if (Owner.AllowCellOverflow || dependsMerging)
            {
                ClearLayoutState();
            }
            else if (sheet.EnableDiagonalLine && !(sheet.DataModel is IGroupSupport) && !sheet.isUpdatingAxes && diagonalLines != null)
            {
                // Invalidation uses the normalized row range, while PaintDiagonalLines receives
                // the raw event values.
                InvalidateCells(row, e.Column, rowCount, e.ColumnCount);

                PaintDiagonalLines(e.Row, e.Column, e.RowCount, e.ColumnCount);
                InvalidateCells(row, e.Column, rowCount, e.ColumnCount);
            }
            if (formulaEditor != null)
            {
                // The active row is converted to a model index, and the formula box is refreshed
                // only when that index falls in [row, row + rowCount). For example, row 4 with
                // rowCount 2 covers indices 4 and 5.
                int viewRow = sheet.GetModelRowFromViewRow(sheet.ActiveRowIndex);
                if (row <= viewRow && row + rowCount > viewRow)
                    UpdateFormulaTextBox(true);
            }
        }

        private void OnViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ApplyTitlePropertyChange(e.PropertyName);
        }

        /// <summary>
        /// Title properties that change size or content reset the root workbook's layout.
        /// Appearance-only properties just repaint. The return value tells whether the name was a
        /// title property at all.
        /// </summary>
        private bool ApplyTitlePropertyChange(string propertyName)
        {
            bool isTitlePropertyChanged = false;

            if (propertyName.Equals("TitleInfo")
                || propertyName.Equals("TitleVisible")
                || propertyName.Equals("TitleHeight")
                || propertyName.Equals("TitleBorder")
                || propertyName.Equals("TitleInfo")
                || propertyName.Equals("TitleValue")
                || propertyName.Equals("ResetTitle"))
            {
                GetRootWorkbook().ResetLayout();
                isTitlePropertyChanged = true;
            }
            else if (propertyName.Equals("TitleBackColor")
                || propertyName.Equals("TitleFont")
                || propertyName.Equals("TitleForeColor")
                || propertyName.Equals("TitleHorizontalAlign")
                || propertyName.Equals("TitleText")
                || propertyName.Equals("TitleVerticalAlign")
                || propertyName.Equals("TitleCellType"))
            {
                Invalidate();
                isTitlePropertyChanged = true;
            }
            return isTitlePropertyChanged;
        }

        /// <summary>
        /// Only sets the flag. Nothing is pushed to the control until FlushPendingInvalidations
        /// runs.
        /// </summary>
        private void MarkInvalidated()
        {
            deferInvalidate = true;
        }

        /// <summary>
        /// Each deferred list (cells, footer, filter regions) is invalidated on the control,
        /// optionally followed by a synchronous Update, and then set to null. The flag is cleared
        /// even when no control is attached.
        /// </summary>
        private void FlushPendingInvalidations(bool skipUpdate)
        {
            if (!deferInvalidate)
                return;

            if (this.spreadControl != null)
            {
                if (this.deferredRectangles != null)
                {
                    foreach (Rectangle rect in this.deferredRectangles)
                        this.spreadControl.Invalidate(rect);
                    if (!skipUpdate)
                        this.spreadControl.Update();
                    this.deferredRectangles = null;
                }
                if (deferredFooterRectangles != null)
                {
                    foreach (Rectangle rect in deferredFooterRectangles)
                        this.spreadControl.Invalidate(rect);
                    if (!skipUpdate)
                        this.spreadControl.Update();
                    deferredFooterRectangles = null;
                }
                if (invalidFilterRegions != null)
                {
                    foreach (Rectangle rect in invalidFilterRegions)
                        this.spreadControl.Invalidate(rect);
                    if (!skipUpdate)
                        this.spreadControl.Update();
                    invalidFilterRegions = null;
                }
            }
            deferInvalidate = false;
        }

        /// <summary>
        /// The list is created on first use. It is passed by ref, so the caller's field receives
        /// the new list.
        /// </summary>
        private void AddInvalidRect(ref List<Rectangle> rectList, Rectangle rect)
        {
            if (rectList == null)
                rectList = new List<Rectangle>();

            rectList.Add(rect);
        }

        /// <summary>
        /// Reacts only to a Height change of the shown sheet's own filter bar while its auto filter
        /// mode is FilterBar.
        /// </summary>
        private void OnFilterBarHeightChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SheetView sheet = GetSheetView();
            FilterBar filterBar = sender as FilterBar;
            if (sheet.FilterBar == filterBar && sheet.AutoFilterMode == AutoFilterMode.FilterBar && e.PropertyName == "Height")
            {
                // The local layout is reset only when a viewport layout exists. The root
                // workbook's layout is always reset, and then the drawing container is refreshed.
                if (viewportLayout != null)
                    ResetLayout();
                SpreadView rootWorkbook = GetRootWorkbook();
                rootWorkbook.ResetLayout();
                RefreshDrawingContainer();
            }
        }

        /// <summary>
        /// With no active cell, the cell is treated as locked. On an unprotected sheet, nothing is
        /// locked.
        /// </summary>
        private bool IsActiveCellLocked(SheetView sheet)
        {
            if (sheet.ActiveCell != null)
            {
                if (!sheet.Protect)
                    return false;
                StyleInfo style = new StyleInfo();
                // The composite style is built from model coordinates, with the alternating-row
                // index taken from the view row. For example, view row 5 with AltRowCount 2 gives
                // index 1.
                style = sheet.StyleModel.GetCompositeInfo(sheet.GetModelRowFromViewRow(sheet.ActiveCell.Row.Index),
                                                          sheet.GetModelColumnFromViewColumn(sheet.ActiveCell.Column.Index),
                                                          sheet.ActiveCell.Row.Index % sheet.StyleModel.AltRowCount,
                                                          style);
                return style.Locked;
            }
            return true;
        }

        #endregion

        #region internal memer & methods

        /// <summary>
        /// Records the frozen counts and the active cell of the sheet as fields of this view.
        /// </summary>
        internal void CacheFrozenState(SheetView sheet)
        {
            frozenRowCount = sheet.FrozenRowCount;
            frozenColumnCount = sheet.FrozenColumnCount;
            frozenTrailingRowCount = sheet.FrozenTrailingRowCount;
            frozenTrailingColumnCount = sheet.FrozenTrailingColumnCount;
            cachedActiveRow = sheet.ActiveRowIndex;
            cachedActiveColumn = sheet.ActiveColumnIndex;
        }

        /// <summary>
        /// A column's auto-sort entry and its row span entry are removed only in
        /// EnhancedContextMenu mode, and only when the column allows both filtering and auto sort.
        /// </summary>
        internal void RemoveAutoSortState(int column, SheetView sheetView)
        {
            if (sheetView.AutoSortEnhancedContextMenu
                && sheetView.GetColumnAllowFilter(column)
                && sheetView.GetColumnAllowAutoSort(column)
                && sheetView.AutoFilterMode == AutoFilterMode.EnhancedContextMenu)
            {
                autoSortColumns.Remove(column);
                rowSpanTable.Remove(column);
            }
        }

        internal void ClearAutoSortState()
        {
            autoSortColumns.Clear();
            rowSpanTable.Clear();
        }

        /// <summary>
        /// Hides any shown mouse tooltip first. When the overlay has fields, UpdateEditorOverlay is
        /// called with both flags false before the overlay reference is cleared.
        /// </summary>
        internal void EndCellEdit()
        {
            if (this.mouseToolTipShown)
            {
                this.mouseToolTipShown = false;
                this.spreadControl.HideMouseToolTip(null);
            }
            if (this.ActiveEditorOverlay != null)
            {
                if (this.ActiveEditorOverlay.HasFields)
                    UpdateEditorOverlay(GetSheetView(), false, false);
                this.ActiveEditorOverlay = null;
            }
        }
        #endregion
    }
}
