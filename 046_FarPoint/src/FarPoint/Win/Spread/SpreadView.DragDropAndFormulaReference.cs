/*
 * Lets a user drag a selected cell block to move or copy it, reorder rows or columns inside a
 * table during that drag, and start formula references by picking cells while a formula editor is
 * open. StartDragDropping takes the newest selection range, grows it to cover any merged spans,
 * and stores the block in view fields. ContinueDragDropping and StopDragDropping then read those
 * fields, so StartDragDropping must run first. ContinueDragDropping follows the pointer and
 * redraws the outline and cursor. StopDragDropping checks restrictions and protection, raises the
 * drag events, copies, moves or reorders (through undo actions when undo is on), restores the
 * selection and zeroes the fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.UndoRedo;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
namespace FarPoint.Win.Spread
{
    public partial class SpreadView : IPageLayoutMetrics, ISerializable, IDisposable
    {
        /// <summary>
        /// Returns the result of deselecting the newest selection range when the anchor of that
        /// range falls inside an earlier range, moving the active cell to that anchor first.
        /// Returns false when there are fewer than two ranges or no earlier range holds the anchor.
        /// </summary>
        Boolean ClearAnchorSelection(SheetView sheetView, Int32 rowPos, Int32 columnPos)
        {
            DefaultSheetSelectionModel sm = (DefaultSheetSelectionModel)sheetView.SelectionModel;
            Int32 i, count = sm.Count;
            if (count > 1)
            {
                Int32 vm;
                Int32 vn;
                // The newest range is always the last one, at index count - 1.
                CellRange range = sm[count - 1];
                vm = sm.AnchorRow;
                vn = sm.AnchorColumn;
                // A Row of -1 marks a range that spans every row, so the anchor row is compared as
                // -1 and matches only earlier ranges in the same all-rows form.
                if (range.Row == -1)
                    vm = -1;
                if (range.Column == -1)
                    vn = -1;
                for (i = 0; i < count - 1; i++)
                {
                    CellRange sRange = sm[i].Clone2();
                    // Earlier ranges whose row or column count equals the sheet's count are
                    // rewritten to the -1 form, so a range that happens to cover the whole sheet
                    // compares like a header selection.
                    if (sRange.RowCount == sheetView.RowCount)
                    {
                        sRange.Row = -1;
                        sRange.RowCount = -1;
                    }
                    if (sRange.ColumnCount == sheetView.ColumnCount)
                    {
                        sRange.Column = -1;
                        sRange.ColumnCount = -1;
                    }
                    if (sRange.Contains(vm, vn))
                    {
                        // The anchor counts as inside only when it names a real row or the earlier
                        // range spans all rows, and likewise for columns.
                        if (vm != -1 || sRange.Row == -1 || vn == -1 || sRange.Column == -1)
                        {
                            Int32 row = sheetView.ActiveRowIndex;
                            Int32 column = sheetView.ActiveColumnIndex;
                            // A -1 anchor coordinate becomes 0, so an all-columns anchor at (-1,
                            // 4) activates cell (0, 4).
                            sheetView.SetActiveCell(vm == -1 ? 0 : vm, vn == -1 ? 0 : vn, false);
                            // If SetActiveCell left the active cell where it was, the focus
                            // rectangle is invalidated here so it still repaints.
                            if (row == sheetView.ActiveRowIndex && column == sheetView.ActiveColumnIndex)
                                InvalidateFocusCellRange(spreadControl.FocusCellMode);
                            return sm.DeselectRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Deselects every range from index cachedHeight - 1 onward when the start cell of any of
        /// them lies inside one of the ranges before that index. For example, with cachedHeight 3
        /// and five ranges, ranges 2, 3 and 4 are collected and tested against ranges 0 and 1.
        /// </summary>
        void RefreshSelectedRanges(SheetView sheetView)
        {
            DefaultSheetSelectionModel sm = (DefaultSheetSelectionModel)sheetView.SelectionModel;
            Int32 i, count = sm.Count;
            if (count > 1)
            {
                Boolean inclusive = false;
                List<CellRange> newRanges = new List<CellRange>();
                // Every range in the tail is added to newRanges even after a match is found,
                // because all of them are deselected together.
                for (i = cachedHeight - 1; i < count; i++)
                {
                    CellRange range = sm[i];
                    Int32 row = range.Row;
                    Int32 column = range.Column;
                    newRanges.Add(range);
                    // Once one match is known, the inner search is skipped for the remaining
                    // ranges.
                    if (!inclusive)
                    {
                        Int32 j;
                        for (j = 0; j < cachedHeight - 1; j++)
                        {
                            CellRange sRange = sm[j];
                            // Same containment rule as ClearAnchorSelection: a -1 start row or
                            // column counts only against an earlier range that also uses -1 on
                            // that axis.
                            if (sRange.Contains(range.Row, range.Column) && (row != -1 || sRange.Row == -1 || column == -1 || sRange.Column == -1))
                            {
                                inclusive = true;
                                break;
                            }
                        }
                    }
                }
                if (inclusive)
                {
                    InvalidateFocusCellRange(spreadControl.FocusCellMode);
                    foreach (CellRange range in newRanges)
                        sm.DeselectRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
                }
            }
        }

        /// <summary>
        /// Repaints the outline of a block by invalidating its cells, padded by the arrow size of
        /// the skin's focus indicator. The same call is used both to erase an old outline and to
        /// draw a new one, which is why callers invoke it in pairs.
        /// </summary>
        void DrawDragFeedback(Int32 rowPane, Int32 columnPane, Int32 cRow, Int32 cCol, Int32 cRowSpan, Int32 cColSpan)
        {
            // Nothing is invalidated while layout is suspended or the view is being disposed.
            if (LayoutSuspended || isDisposing)
                return;
            // When the skin's renderer is not an EdgeFocusIndicatorRenderer, the padding stays at
            // zero width and height.
            Size handleSize = new Size();
            EdgeFocusIndicatorRenderer ske = spreadControl.ActiveSkin.FocusIndicatorRenderer as EdgeFocusIndicatorRenderer;
            if (ske != null)
            {
                EdgeFocusIndicatorRenderer.FocusStyle state = EdgeFocusIndicatorRenderer.FocusStyle.Box;
                // A table row move uses the horizontal arrow, a table column move the vertical
                // one, and any other drag the box.
                if (isMovingTableRows)
                    state = EdgeFocusIndicatorRenderer.FocusStyle.Horizontal;
                else if (isColumnSelectionActive)
                    state = EdgeFocusIndicatorRenderer.FocusStyle.Vertical;
                handleSize = ske.GetArrowSize(state);
            }
            InvalidateCellRange(cRow, cCol, cRowSpan, cColSpan, DefaultEnabled, AllowCopyDragDefault, handleSize.Width, handleSize.Height);
        }

        public CustomFillSeriesList CustomFillSeriesList => customFillSeries;

        /// <summary>
        /// Invalidates the block like DrawDragFeedback but always uses the box arrow size and
        /// passes AutoScrollDragDefault as the first flag.
        /// </summary>
        void DrawCopyDragFeedback(Int32 rowPane, Int32 columnPane, Int32 cRow, Int32 cCol, Int32 cRowSpan, Int32 cColSpan)
        {
            if (LayoutSuspended || isDisposing)
                return;
            Size handleSize = new Size();
            EdgeFocusIndicatorRenderer ske = spreadControl.ActiveSkin.FocusIndicatorRenderer as EdgeFocusIndicatorRenderer;
            if (ske != null)
                handleSize = ske.GetArrowSize(EdgeFocusIndicatorRenderer.FocusStyle.Box);
            InvalidateCellRange(cRow, cCol, cRowSpan, cColSpan, AutoScrollDragDefault, AllowCopyDragDefault, handleSize.Width, handleSize.Height);
        }

        /// <summary>
        /// Same box-sized invalidation as DrawCopyDragFeedback, with the same flags.
        /// </summary>
        void DrawDefaultDragFeedback(Int32 rowPane, Int32 columnPane, Int32 cRow, Int32 cCol, Int32 cRowSpan, Int32 cColSpan)
        {
            if (LayoutSuspended || isDisposing)
                return;
            Size handleSize = new Size();
            EdgeFocusIndicatorRenderer ske = spreadControl.ActiveSkin.FocusIndicatorRenderer as EdgeFocusIndicatorRenderer;
            if (ske != null)
                handleSize = ske.GetArrowSize(EdgeFocusIndicatorRenderer.FocusStyle.Box);
            InvalidateCellRange(cRow, cCol, cRowSpan, cColSpan, AutoScrollDragDefault, AllowCopyDragDefault, handleSize.Width, handleSize.Height);
        }

        /// <summary>
        /// Begins a block drag from the cell (row, column) under the pointer. It fixes the source
        /// block, its span-expanded size and the grab offset in fields that ContinueDragDropping
        /// and StopDragDropping read.
        /// </summary>
        protected void StartDragDropping(Int32 rowPane, Int32 columnPane, Int32 row, Int32 column)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
                return;
            CellRange range;
            ISheetSelectionModel sm = sheetView.SelectionModel;
            // The newest selection range is the block dragged; with no selection, a one-cell block
            // at the anchor is used.
            if (sm.Count > 0)
                range = sm[sm.Count - 1];
            else
                range = new CellRange(sm.AnchorRow, sm.AnchorColumn, 1, 1);
            // When any row or column view index is set, a single selected cell is not promoted to
            // its merged span.
            Boolean _sortableTable = sheetView.Models.IsAnyRowViewIndexSet() || sheetView.Models.IsAnyColumnViewIndexSet();
            if (range.RowCount == 1 && range.ColumnCount == 1)
            {
                // A single selected cell that lies inside a span is replaced by the whole span, so
                // dragging one merged cell drags all of it.
                CellRange c = sheetView.SpanModel.Find(range.Row, range.Column);
                if (!_sortableTable && c != null && c.Contains(range))
                    range = c;
            }
            Int32 rowA = range.Row;
            Int32 colA = range.Column;
            Int32 rowC = range.RowCount;
            Int32 colC = range.ColumnCount;
            Int32 minRow, rowCnt, minCol, colCnt;
            // A row of -1 means whole columns are selected, so the span scan covers every row from
            // 0; columns work the same way.
            if (rowA == -1)
            {
                minRow = 0;
                rowCnt = sheetView.RowCount;
            }
            else
            {
                minRow = rowA;
                rowCnt = rowC;
            }
            if (colA == -1)
            {
                minCol = 0;
                colCnt = sheetView.ColumnCount;
            }
            else
            {
                minCol = colA;
                colCnt = colC;
            }
            // Grows the block until no span that starts inside it reaches past its edge. Example:
            // a block at row 5 with 2 rows holding a span that starts at row 6 with 3 rows gives
            // maxRowExpansion (6 - 5) + 3 = 4, and the scan restarts over 4 rows.
            Int32 maxRowExpansion = rowC;
            Int32 maxColumnExpansion = colC;
            Boolean expanded;
            do
            {
                expanded = false;
                rowCnt = Math.Max(rowCnt, maxRowExpansion);
                colCnt = Math.Max(colCnt, maxColumnExpansion);
                for (int i = minRow; i < (minRow + rowCnt); i++)
                {
                    for (int j = minCol; j < (minCol + colCnt); j++)
                    {
                        range = sheetView.SpanModel.Find(i, j);
                        if (range != null)
                        {
                            // Only a span's top-left cell is considered, so each span is measured
                            // once, from its own origin.
                            if (range.Row == i && range.Column == j)
                            {
                                if (maxRowExpansion < ((i - minRow) + range.RowCount))
                                {
                                    maxRowExpansion = (i - minRow) + range.RowCount;
                                    expanded = true;
                                }
                                if (maxColumnExpansion < ((j - minCol) + range.ColumnCount))
                                {
                                    maxColumnExpansion = (j - minCol) + range.ColumnCount;
                                    expanded = true;
                                }
                                // After any growth the scan breaks out and restarts, since rowCnt
                                // and colCnt must be recomputed from the new maxima.
                                if (expanded)
                                    break;
                            }
                        }
                    }
                    if (expanded)
                        break;
                }
            } while (expanded);
            // An open cell or filter bar editor must commit first; if it refuses, no drag starts.
            if (EditMode && !StopCellEditing())
                return;
            if (FilterBarEditMode && !StopFilterBarEditing())
                return;
            // A block that would cross the pinned boundary is never dragged.
            if (CrossesPinnedBoundary(rowA, colA, rowA + rowC - 1, colA + colC - 1))
                return;
            isDragDropActive = true;
            dragRowPane = rowPane;
            dragColumnPane = columnPane;
            // Source and end start equal; dragLimitRow and activeFocusIndex hold the selected row
            // and column counts, while dragOffsetRow and columnScale below hold the span-expanded
            // counts.
            dragSourceRow = rowA;
            dragSourceColumn = colA;
            dragEndRow = rowA;
            dragEndColumn = colA;
            dragLimitRow = rowC;
            activeFocusIndex = colC;
            // The grab offset keeps the block in the same position relative to the pointer while
            // it moves.
            dragRowOffset = row - rowA;
            dragColumnOffset = column - colA;
            // Holding Control when the drag starts marks it as a copy.
            isCopyDrag = (Control.ModifierKeys & Keys.Control) == Keys.Control;
            dragOffsetRow = maxRowExpansion;
            columnScale = maxColumnExpansion;
            TableView table = sheetView.GetTable(dragSourceRow, dragSourceColumn);
            // Inside a table, a block that is not the whole data range becomes a column move when
            // it covers all data rows, or a row move when it covers all data columns;
            // lastFocusIndex2 then holds the insertion index, starting at the source.
            if (table != null && !table.DataRange.Equals(new CellRange(dragSourceRow, dragSourceColumn, dragLimitRow, activeFocusIndex)))
            {
                if (dragSourceRow == table.DataRange.Row && dragLimitRow == table.DataRange.RowCount)
                {
                    lastFocusIndex2 = dragSourceColumn;
                    isColumnSelectionActive = true;
                }
                else if (dragSourceColumn == table.DataRange.Column && activeFocusIndex == table.DataRange.ColumnCount)
                {
                    lastFocusIndex2 = dragSourceRow;
                    isMovingTableRows = true;
                }
            }
            // The first outline is drawn at the source with the original counts.
            DrawDragFeedback(dragRowPane, dragColumnPane, dragEndRow, dragEndColumn, dragLimitRow, activeFocusIndex);
        }

        /// <summary>
        /// Tracks the pointer during a block drag: updates the table reorder indicator, moves the
        /// outline when the target cell changes, and sets the cursor to show whether a drop there
        /// is allowed.
        /// </summary>
        protected void ContinueDragDropping(Int32 x, Int32 y)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
                return;
            // Shift state is stored each move; StopDragDropping skips table reordering while Shift
            // is held.
            isCopyKeyDown = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            BandRange info = GetRowHitPane(dragRowPane, y, true);
            ColumnSegment columnInfo = GetColumnHitPane(dragColumnPane, x, true);
            GetSpanRange(dragRowPane, dragColumnPane, x, y);
            Int32 rowCount = sheetView.RowCount;
            Int32 columnCount = sheetView.ColumnCount;
            if (info != null && columnInfo != null)
            {
                Int32 row = info.Origin;
                Int32 column = columnInfo.Index;
                // The target is the hovered cell minus the grab offset, clamped so the expanded
                // block stays on the sheet. Example: 100 rows, expanded height 4, hovered row 99,
                // offset 1 gives Min(98, 96) = 96. A -1 source stays -1.
                Int32 targetRowPos = dragSourceRow >= 0 ? Math.Max(0, Math.Min(row - dragRowOffset, rowCount - dragOffsetRow)) : -1;
                Int32 targetColumnPos = dragSourceColumn >= 0 ? Math.Max(0, Math.Min(column - dragColumnOffset, columnCount - columnScale)) : -1;
                TableView table = null;
                Boolean reordering = false;
                // Reordering is considered only while the pointer stays on the source column for a
                // row move, or on the source row for a column move.
                if ((isMovingTableRows && dragSourceColumn == targetColumnPos) ||
                    (isColumnSelectionActive && dragSourceRow == targetRowPos))
                {
                    table = sheetView.GetTable(dragSourceRow, dragSourceColumn);
                    if (table != null && table.DataRange.Contains(row, column, 1, 1))
                    {
                        reordering = true;
                        if (isMovingTableRows)
                        {
                            Int32 sourceRowPosNew = row;
                            // The insertion row depends on which half of the hovered row the
                            // pointer is in. Example: moving down over a row starting at y 200
                            // with height 20, y 215 gives 15 > 10, so the insertion is at that
                            // row; y 205 gives the row above.
                            if (row > dragSourceRow)
                                sourceRowPosNew = (y - info.Start) > (info.Count / 2) ? row : row - 1;
                            else if (row < dragSourceRow)
                                sourceRowPosNew = (y - info.Start) < (info.Count / 2) ? row : row + 1;
                            // The old indicator is erased before the new one is drawn; an
                            // insertion point inside the source block snaps back to the source
                            // row, meaning no move.
                            if (sourceRowPosNew != lastFocusIndex2)
                            {
                                DrawDragFeedback(dragRowPane, dragColumnPane,
                                    lastFocusIndex2, dragEndColumn, dragOffsetRow, columnScale);
                                if (sourceRowPosNew >= dragSourceRow && sourceRowPosNew < (dragSourceRow + dragLimitRow))
                                    lastFocusIndex2 = dragSourceRow;
                                else
                                    lastFocusIndex2 = sourceRowPosNew;
                                DrawDragFeedback(dragRowPane, dragColumnPane,
                                    lastFocusIndex2, dragSourceColumn, dragOffsetRow, columnScale);
                            }
                        }
                        else if (isColumnSelectionActive)
                        {
                            // Same half-cell rule for columns, with the sides swapped when the
                            // layout is right-to-left.
                            Int32 sourceColumnPosNew = column;
                            if (column > dragSourceColumn)
                            {
                                if ((x - columnInfo.Start) > (columnInfo.Width / 2))
                                    sourceColumnPosNew = IsRightToLeftLayout() ? column - 1 : column;
                                else
                                    sourceColumnPosNew = IsRightToLeftLayout() ? column : column - 1;
                            }
                            else if (column < dragSourceColumn)
                            {
                                if ((x - columnInfo.Start) < (columnInfo.Width / 2))
                                    sourceColumnPosNew = IsRightToLeftLayout() ? column + 1 : column;
                                else
                                    sourceColumnPosNew = IsRightToLeftLayout() ? column : column + 1;
                            }
                            if (sourceColumnPosNew != lastFocusIndex2)
                            {
                                DrawDragFeedback(dragRowPane, dragColumnPane,
                                    dragEndRow, lastFocusIndex2, dragOffsetRow, columnScale);
                                if (sourceColumnPosNew >= dragSourceColumn && sourceColumnPosNew < (dragSourceColumn + activeFocusIndex))
                                    lastFocusIndex2 = dragSourceColumn;
                                else
                                    lastFocusIndex2 = sourceColumnPosNew;
                                DrawDragFeedback(dragRowPane, dragColumnPane,
                                    dragSourceRow, lastFocusIndex2, dragOffsetRow, columnScale);
                            }
                        }
                    }
                }
                // When the pointer leaves the reorder zone, the indicator is erased and
                // lastFocusIndex2 is set to -1, so the drop falls through to a normal move or
                // copy.
                if (!reordering && lastFocusIndex2 != -1)
                {
                    if (isMovingTableRows)
                        DrawDragFeedback(dragRowPane, dragColumnPane,
                            lastFocusIndex2, dragEndColumn, dragOffsetRow, columnScale);
                    else if (isColumnSelectionActive)
                        DrawDragFeedback(dragRowPane, dragColumnPane,
                            dragEndRow, lastFocusIndex2, dragOffsetRow, columnScale);
                    lastFocusIndex2 = -1;
                }
                row = targetRowPos;
                column = targetColumnPos;
                isCopyDrag = (Control.ModifierKeys & Keys.Control) == Keys.Control;
                // The outline is redrawn only when the clamped target cell changed: erase at the
                // old end, then draw at the new end.
                if (dragEndRow != row || dragEndColumn != column)
                {
                    // A target that would cross the pinned boundary is ignored, and the outline
                    // stays at its previous position.
                    if (CrossesPinnedBoundary(row, column, row + dragOffsetRow - 1, column + columnScale - 1))
                        return;
                    DrawDragFeedback(dragRowPane, dragColumnPane,
                        dragEndRow, dragEndColumn, dragOffsetRow, columnScale);
                    dragEndRow = row;
                    dragEndColumn = column;
                    DrawDragFeedback(dragRowPane, dragColumnPane,
                        dragEndRow, dragEndColumn, dragOffsetRow, columnScale);
                    // Dropping past the non-empty count of a restricted sheet, or onto a span
                    // conflict, shows the No cursor; otherwise the override cursor is used when
                    // set, or the provider's cursor.
                    if ((sheetView.RestrictColumnsInternal && dragEndColumn > sheetView.NonEmptyColumnCount) ||
                        (sheetView.RestrictRowsInternal && dragEndRow > sheetView.NonEmptyRowCount) ||
                        sheetView.HasMoveSpanConflict(dragSourceRow, dragSourceColumn, dragEndRow,
                        dragEndColumn, dragLimitRow, activeFocusIndex, (Control.ModifierKeys & Keys.Control) == Keys.Control))
                        spreadControl.Cursor = Cursors.No;
                    else
                        spreadControl.Cursor = dragOverrideCursor != null ? dragOverrideCursor : dragCursorProvider.Cursor;
                }
            }
        }

        /// <summary>
        /// Finishes the drag: applies row and column restrictions, performs a table reorder or a
        /// cell move or copy, restores the selection, applies queued row adjustments, erases the
        /// outline and zeroes the drag fields.
        /// </summary>
        protected void StopDragDropping()
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
                return;
            isCopyKeyDown = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            var isPopulated = false;
            var dataOnly = false;
            CellRange range;
            isCopyDrag = (Control.ModifierKeys & Keys.Control) == Keys.Control;
            // dndFlags is 1 for copy and 0 for move; the DragDropBlock handler receives it by
            // reference and may switch between them.
            int dndFlags = isCopyDrag ? 1 : 0;
            // These describe the area at the drop position; a -1 end means whole rows or columns,
            // so the scan spans the full sheet from 0.
            Int32 sourcePosRow = dragEndRow == -1 ? 0 : dragEndRow;
            Int32 offsetRowCount = dragEndRow == -1 ? sheetView.RowCount : dragLimitRow;
            Int32 sourcePosColumn = dragEndColumn == -1 ? 0 : dragEndColumn;
            Int32 offsetColumnCount = dragEndColumn == -1 ? sheetView.ColumnCount : activeFocusIndex;
            String columnsCopyNonEmptyToNotAllowedText = global::SpreadResources.ResourceStrings2.GetString("Exception.MoveColumns.ColumnsRestricted.CantMoveEmptyBeforeData");
            String columnsCopyEmptyToNotAllowedText = global::SpreadResources.ResourceStrings2.GetString("Exception.MoveColumns.ColumnsRestricted.CantMoveDataAfterEmpty");
            String rowsRowsCopyNonEmptyToNotAllowedText = global::SpreadResources.ResourceStrings2.GetString("Exception.MoveRows.RowsRestricted.CantMoveEmptyBeforeData");
            String rowsRowsCopyEmptyToNotAllowedText = global::SpreadResources.ResourceStrings2.GetString("Exception.MoveRows.RowsRestricted.CantMoveDataAfterEmpty");
            Boolean restricted = false;
            // For a whole-column move on a sheet with restricted columns, an empty column may not
            // go in front of the last data column, and a data column may not go into the empty
            // area. Example with NonEmptyColumnCount 5: 7 to 2 is refused (7 >= 5, 2 < 4), and 2
            // to 6 is refused.
            if (!isCopyDrag && sheetView.RestrictColumnsInternal && dragSourceRow == -1)
            {
                Int32 nonEmptyColumnCount = sheetView.NonEmptyColumnCount;
                if (dragSourceColumn >= nonEmptyColumnCount && dragEndColumn < (nonEmptyColumnCount - 1))
                {
                    isDragDropActive = false;
                    restricted = true;
                    InvalidOperationException exp = new InvalidOperationException(columnsCopyNonEmptyToNotAllowedText);
                    // The error goes to the error event first; a message box is shown only when
                    // RaiseErrorWithDefaults returns false.
                    if (!spreadControl.RaiseErrorWithDefaults(this, DefaultEnabled, EditError.ColumnRestricted, -1, dragSourceColumn, columnsCopyNonEmptyToNotAllowedText, exp, false))
                        MessageBox.Show(columnsCopyNonEmptyToNotAllowedText, global::SpreadResources.ResourceStrings2.GetString("RalraNo.DragDropError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (dragSourceColumn < nonEmptyColumnCount && dragEndColumn >= nonEmptyColumnCount)
                {
                    isDragDropActive = false;
                    restricted = true;
                    InvalidOperationException exp = new InvalidOperationException(columnsCopyEmptyToNotAllowedText);
                    if (!spreadControl.RaiseErrorWithDefaults(this, DefaultEnabled, EditError.ColumnRestricted, -1, dragSourceColumn, columnsCopyEmptyToNotAllowedText, exp, false))
                        MessageBox.Show(columnsCopyEmptyToNotAllowedText, global::SpreadResources.ResourceStrings2.GetString("RalraNo.DragDropError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // The same rule for whole-row moves, checked only when the column rule did not already
            // refuse the drop.
            if (!restricted && !isCopyDrag && sheetView.RestrictRowsInternal && dragSourceColumn == -1)
            {
                Int32 nonEmptyRowCount = sheetView.NonEmptyRowCount;
                if (dragSourceRow >= nonEmptyRowCount && dragEndRow < (nonEmptyRowCount - 1))
                {
                    isDragDropActive = false;
                    restricted = true;
                    InvalidOperationException exp = new InvalidOperationException(rowsRowsCopyNonEmptyToNotAllowedText);
                    if (!spreadControl.RaiseErrorWithDefaults(this, DefaultEnabled, EditError.RowRestricted, dragSourceRow, -1, rowsRowsCopyNonEmptyToNotAllowedText, exp, false))
                        MessageBox.Show(rowsRowsCopyNonEmptyToNotAllowedText, global::SpreadResources.ResourceStrings2.GetString("RalraNo.DragDropError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (dragSourceRow < nonEmptyRowCount && dragEndRow >= nonEmptyRowCount)
                {
                    isDragDropActive = false;
                    restricted = true;
                    InvalidOperationException exp = new InvalidOperationException(rowsRowsCopyEmptyToNotAllowedText);
                    if (!spreadControl.RaiseErrorWithDefaults(this, DefaultEnabled, EditError.RowRestricted, dragSourceRow, -1, rowsRowsCopyEmptyToNotAllowedText, exp, false))
                        MessageBox.Show(rowsRowsCopyEmptyToNotAllowedText, global::SpreadResources.ResourceStrings2.GetString("RalraNo.DragDropError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            if (!restricted)
            {
                ISheetDataModel data = sheetView.DataModel;
                // isPopulated becomes true at the first non-null value in the drop area and is
                // reported to the drag events.
                for (Int32 i = sourcePosRow; i < sourcePosRow + offsetRowCount && !isPopulated; i++)
                {
                    for (Int32 j = sourcePosColumn; j < sourcePosColumn + offsetColumnCount; j++)
                    {
                        if (data.GetValue(i, j) != null)
                        {
                            isPopulated = true;
                            break;
                        }
                    }
                }
                isDragDropActive = false;
                // isMoveInProgress stays true until the queued range adjustments below have been
                // applied.
                isMoveInProgress = true;
                // A table reorder runs only when Shift is up and the pointer ended in the reorder
                // zone; otherwise the cell move or copy branches run.
                if (!isCopyKeyDown && lastFocusIndex2 != -1)
                {
                    TableView table = sheetView.GetTable(dragSourceRow, dragSourceColumn);
                    try
                    {
                        // The reorder is applied when the legacy Protect behavior is set or the
                        // sheet is unprotected; otherwise only the indicator is erased.
                        Boolean allowed = (spreadControl.LegacyBehaviors & LegacyBehaviors.Protect) != LegacyBehaviors.None || !sheetView.Protect;
                        if (isMovingTableRows)
                        {
                            if (allowed)
                            {
                                // Positions are passed relative to the table's data range.
                                // Example: data range starting at row 10, source 12 and insertion
                                // 15 move from 2 to 5 with dragLimitRow rows.
                                if (AllowUndoInternal)
                                    UndoManager.PerformUndoAction(new TableMoveUndoAction(
                                        sheetView, table, dragSourceRow - table.DataRange.Row, lastFocusIndex2 - table.DataRange.Row, dragLimitRow, true));
                                else
                                    table.MoveTableRows(
                                    dragSourceRow - table.DataRange.Row, lastFocusIndex2 - table.DataRange.Row, dragLimitRow);
                            }
                            DrawDragFeedback(dragRowPane, dragColumnPane,
                                lastFocusIndex2, dragEndColumn, dragOffsetRow, columnScale);
                        }
                        else if (isColumnSelectionActive)
                        {
                            if (allowed)
                            {
                                if (AllowUndoInternal)
                                    UndoManager.PerformUndoAction(new TableMoveUndoAction(
                                        sheetView, table, dragSourceColumn - table.DataRange.Column, lastFocusIndex2 - table.DataRange.Column, activeFocusIndex, false));
                                else
                                    table.MoveTableColumns(
                                    dragSourceColumn - table.DataRange.Column, lastFocusIndex2 - table.DataRange.Column, activeFocusIndex);
                            }
                            DrawDragFeedback(dragRowPane, dragColumnPane,
                                dragEndRow, lastFocusIndex2, dragOffsetRow, columnScale);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure during the reorder is reported through the error event, or
                        // in a message box when the event does not handle it.
                        InvalidOperationException exp = new InvalidOperationException(ex.Message);
                        if (!spreadControl.RaiseErrorWithDefaults(this, DefaultEnabled, EditError.ColumnRestricted, -1, dragSourceColumn, columnsCopyNonEmptyToNotAllowedText, exp, false))
                            MessageBox.Show(ex.Message, global::SpreadResources.ResourceStrings2.GetString("RalraNo.DragDropError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else if (AllowUndoInternal)
                    UndoManager.PerformUndoAction(new CellDragDropUndoAction(
                        sheetView, dragSourceRow, dragSourceColumn,
                        dragLimitRow == 1 ? dragOffsetRow : dragLimitRow,
                        activeFocusIndex == 1 ? columnScale : activeFocusIndex,
                        dragEndRow, dragEndColumn, isCopyDrag, true));
                else if ((!sheetView.RestrictColumnsInternal || dragEndColumn <= sheetView.NonEmptyColumnCount) &&
                    (!sheetView.RestrictRowsInternal || dragEndRow <= sheetView.NonEmptyRowCount) &&
                    !sheetView.HasMoveSpanConflict(dragSourceRow, dragSourceColumn, dragEndRow,
                    dragEndColumn, dragLimitRow, activeFocusIndex, isCopyDrag))
                {
                    // Dropping on the source cell changes no data, but the selection below is
                    // still rebuilt.
                    if (dragSourceRow != dragEndRow
                        || dragSourceColumn != dragEndColumn)
                    {
                        // Destination rows are dragEndRow through dragEndRow + dragLimitRow - 1;
                        // for example, end 3 with 2 rows covers rows 3 and 4.
                        range = new CellRange(dragEndRow, dragEndColumn, dragLimitRow, activeFocusIndex);
                        // Locked destination cells cancel the drop only on a protected sheet;
                        // locked header or footer cells also cancel whole-column targets, and
                        // locked row header cells cancel whole-row targets.
                        Boolean cancel = sheetView.IsBoundsLocked(dragEndRow == -1 ? 0 : dragEndRow, dragEndColumn == -1 ? 0 : dragEndColumn,
                            dragLimitRow == -1 ? sheetView.RowCount : dragEndRow + dragLimitRow - 1,
                            activeFocusIndex == -1 ? sheetView.ColumnCount : dragEndColumn + activeFocusIndex - 1) && sheetView.Protect;
                        if (dragEndRow == -1 && !cancel)
                            cancel = sheetView.IsHeaderRangeLocked(range) || sheetView.IsFooterRangeLocked(range);
                        if (dragEndColumn == -1 && !cancel)
                            cancel = sheetView.IsRowHeaderRangeLocked(range);
                        // For a move, locked source cells cancel as well; a copy leaves the source
                        // untouched, so its locks are not checked.
                        if (!cancel && !isCopyDrag)
                            cancel = sheetView.IsBoundsLocked(dragSourceRow == -1 ? 0 : dragSourceRow,
                                    dragSourceColumn == -1 ? 0 : dragSourceColumn,
                                    dragLimitRow == -1 ? sheetView.RowCount : dragSourceRow + dragLimitRow - 1,
                                    activeFocusIndex == -1 ? sheetView.ColumnCount :
                                    dragSourceColumn + activeFocusIndex - 1) && sheetView.Protect;
                        // The handler may cancel, set dataOnly, or change dndFlags between copy
                        // and move.
                        spreadControl.RaiseDragDropBlock(this, dragSourceRow, dragSourceColumn,
                            dragLimitRow == -1 ? -1 : dragSourceRow + dragLimitRow - 1,
                            activeFocusIndex == -1 ? -1 : dragSourceColumn + activeFocusIndex - 1,
                            dragEndRow, dragEndColumn,
                            dragLimitRow == -1 ? -1 : dragEndRow + dragLimitRow - 1,
                            activeFocusIndex == -1 ? -1 : dragEndColumn + activeFocusIndex - 1,
                            isPopulated, ref dndFlags, ref dataOnly, ref cancel);
                        if (!cancel)
                        {
                            // Open editors are committed before the data changes.
                            if (editorControl != null)
                                StopCellEditing();
                            if (activeEditorControl != null)
                                StopFilterBarEditing();
                            if (dndFlags == 1)
                                sheetView.CopyRange(dragSourceRow, dragSourceColumn, dragEndRow, dragEndColumn, dragLimitRow, activeFocusIndex, dataOnly);
                            else
                                sheetView.MoveRange(dragSourceRow, dragSourceColumn, dragEndRow, dragEndColumn, dragLimitRow, activeFocusIndex, dataOnly);
                            spreadControl.RaiseDragDropBlockCompleted(this, dragSourceRow, dragSourceColumn,
                                dragLimitRow == -1 ? -1 : dragSourceRow + dragLimitRow - 1,
                                activeFocusIndex == -1 ? -1 : dragSourceColumn + activeFocusIndex - 1,
                                dragEndRow, dragEndColumn,
                                dragLimitRow == -1 ? -1 : dragEndRow + dragLimitRow - 1,
                                activeFocusIndex == -1 ? -1 : dragEndColumn + activeFocusIndex - 1,
                                isPopulated, dndFlags, dataOnly);
                        }
                    }
                    // The new selection uses the size of the first existing selection range, or
                    // the dragged block when there is none; in SingleSelect and MultiSelect one
                    // whole row is selected, in ExtendedSelect dragLimitRow whole rows, and in
                    // RowMode only the anchor moves.
                    range = sheetView.GetSelection(0);
                    sheetView.SetActiveCell(dragEndRow, dragEndColumn);
                    if (sheetView.OperationModeInternal == OperationMode.Normal)
                    {
                        if (range != null)
                            sheetView.SelectionModel.AddSelection(dragEndRow, dragEndColumn, range.RowCount, range.ColumnCount);
                        else
                            sheetView.SelectionModel.AddSelection(
                                dragEndRow, dragEndColumn, dragLimitRow, activeFocusIndex);
                    }
                    else if (sheetView.OperationModeInternal == OperationMode.SingleSelect || sheetView.OperationModeInternal == OperationMode.MultiSelect)
                        sheetView.SelectionModel.AddSelection(dragEndRow, -1, 1, -1);
                    else if (sheetView.OperationModeInternal == OperationMode.ExtendedSelect)
                        sheetView.SelectionModel.AddSelection(dragEndRow, -1, dragLimitRow, -1);
                    else if (sheetView.OperationModeInternal == OperationMode.RowMode)
                        sheetView.SelectionModel.SetAnchor(dragEndRow, dragEndColumn);
                }
                isMovingTableRows = false;
                isColumnSelectionActive = false;
                // Local copies of the row count are adjusted, so dragLimitRow itself is left
                // unchanged.
                Int32 fillRow = dragLimitRow;
                Int32 targetFillRow = dragLimitRow;
                if (pendingRangeAdjustments != null)
                {
                    Int32 i, count;
                    // pendingRangeAdjustments holds (index, count) pairs; each pair shifts the
                    // stored source and end rows through AdjustRangeForInsertion.
                    for (i = 0, count = pendingRangeAdjustments.Count; i < count; i += 2)
                    {
                        AdjustRangeForInsertion(ref this.dragSourceRow, ref fillRow, pendingRangeAdjustments[i], pendingRangeAdjustments[i + 1]);
                        AdjustRangeForInsertion(ref this.dragEndRow, ref targetFillRow, pendingRangeAdjustments[i], pendingRangeAdjustments[i + 1]);
                    }
                    pendingRangeAdjustments = null;
                }
                isMoveInProgress = false;
            }
            // Erases the final outline using the end position and expanded size.
            DrawDragFeedback(dragRowPane, dragColumnPane,
                        dragEndRow, dragEndColumn, dragOffsetRow, columnScale);
            // Every drag position field is zeroed, so a later drag must start with
            // StartDragDropping.
            dragRowPane = 0;
            dragColumnPane = 0;
            dragSourceRow = 0;
            dragSourceColumn = 0;
            dragEndRow = 0;
            dragEndColumn = 0;
            dragLimitRow = 0;
            activeFocusIndex = 0;
            dragRowOffset = 0;
            dragColumnOffset = 0;
            // In permanent edit mode, editing restarts on the new active cell.
            if (EditModePermanentInternal)
                StartCellEditing(null, CanEditFormulaAtActiveCell());
            // Volatile cells are refreshed after the drop because the moved or copied data can
            // change their inputs.
            Owner.RefreshVolatileCells();
        }

        /// <summary>
        /// Adjusts the span that starts at index with length count after the block from
        /// removedIndex to removedIndex + removedCount. A span entirely after the block shifts
        /// back: index 10, count 3 with block 4..6 gives index 7. A span that ends inside the block
        /// is cut at removedIndex: index 2, count 5 with block 4..8 gives count 2. A span running
        /// past the block gets index removedEnd and count end - removedEnd. A span that ends before
        /// removedIndex is unchanged.
        /// </summary>
        void AdjustRangeForInsertion(ref int index, ref int count, int removedIndex, int removedCount)
        {
            Int32 removedEnd = removedIndex + removedCount;
            Int32 end = index + count;
            if (index >= removedEnd)
            {
                index -= removedCount;
                return;
            }
            if (removedIndex < end)
            {
                if (end <= removedEnd)
                {
                    Int32 newEnd = Math.Max(removedIndex, index);
                    count = newEnd - index;
                    return;
                }
                count = end - removedEnd;
                index = removedEnd;
            }
        }

        /// <summary>
        /// Internal aliases that read and write IsAwaitingRichValue and IsFormulaInputActive.
        /// </summary>
        internal Boolean FormulaCellChoosed { get => IsAwaitingRichValue; set => IsAwaitingRichValue = value; }
        internal Boolean FormulaCellChoosing { get => IsFormulaInputActive; set => IsFormulaInputActive = value; }

        /// <summary>
        /// True while the active workbook is choosing a formula reference cell or has chosen one.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Boolean IsFormulaChanging
        {
            get
            {
                if (GetActiveWorkbook().FormulaCellChoosing)
                    return true;
                if (GetActiveWorkbook().FormulaCellChoosed)
                    return true;
                return false;
            }
        }

        internal SheetView CurrentWorkingSheetView => cachedSheetView;
        /// <summary>
        /// Falls back to GetSheetView when no editing sheet index has been set.
        /// </summary>
        internal SheetView EditingSheetView => cachedSheetView ?? GetSheetView();

        /// <summary>
        /// The cached sheet is reloaded only when the index changes; a negative index clears it.
        /// </summary>
        internal Int32 EditingSheetViewIndex
        {
            get => editingSheetIndex;
            set
            {
                if (editingSheetIndex != value)
                {
                    editingSheetIndex = value;
                    if (value >= 0)
                        cachedSheetView = Sheets[value];
                    else
                        cachedSheetView = null;
                }
            }
        }

        /// <summary>
        /// Hides the editor by moving it off-screen instead of changing its visibility. Example:
        /// bounds (10, 20, 100, 30) become (-110, -50); the same formula moves it back, because
        /// -(-110 + 100) = 10 and -(-50 + 30) = 20.
        /// </summary>
        internal void SetEditorVisible(Boolean visible)
        {
            if (editorControl != null)
            {
                Rectangle controlRectangle = editorControl.Bounds;
                // The move runs only when the editor is not already on the requested side, so
                // repeated calls do not toggle it.
                if (visible ? controlRectangle.Right < 0 : controlRectangle.Right >= 0)
                {
                    Int32 negativeX = -(controlRectangle.X + controlRectangle.Width);
                    Int32 negativeY = -(controlRectangle.Y + controlRectangle.Height);
                    editorControl.SetBounds(negativeX, negativeY, controlRectangle.Width, controlRectangle.Height);
                }
                if (editorOverlay != null)
                    editorOverlay.Visible = visible;
            }
        }

        /// <summary>
        /// Starts a formula reference for the cell at reference when the formula editor is enabled,
        /// the sheet has no custom row order and its data model supports expressions. It records
        /// the anchor and start position, then adds the reference.
        /// </summary>
        void BeginFormulaReference(Int32 startRow, Int32 startColumn, GrapeCity.CalcEngine.RangeReference reference, Boolean? directionLock)
        {
            IFormulaEditor2 editor = FormulaEditor;
            if (editor == null || !((Control)editor).Enabled)
                return;
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
                return;
            if (sheetView.hasCustomRowOrder)
                return;
            if (!(sheetView.DataModel is IExpressionSupport))
                return;
            if (AllowInputingFormulas)
            {
                Int32 column = reference.Column;
                Int32 row = reference.Row;
                // The direction lock is applied only in Normal and ReadOnly operation modes.
                if (this.OperationMode == OperationMode.Normal || this.OperationMode == OperationMode.ReadOnly)
                    DirectionLock = directionLock;
                if (!editor.ContainsFocus)
                    editor.Undo();
                // With Control held, the existing references are kept; without Control, and when
                // the editor reports CanCopy, they are invalidated and cleared.
                IsReplaceCommit = (Control.ModifierKeys & Keys.Control) == Keys.Control;
                if (editor.CanCopy && !IsReplaceCommit)
                {
                    InvalidateRanges(editor.References);
                    editor.References = null;
                }
                // AnchorCell stores the column in X and the row in Y.
                AnchorCell.X = column;
                AnchorCell.Y = row;
                IsFormulaInputActive = true;
                IsLastReferenceReplaced = false;
                MoveStartRow = startRow;
                MoveStartColumn = startColumn;
                InvalidateRanges(editor.References);
                editor.Redo();
                AddFormulaReference(reference, sheetView);
            }
        }

        /// <summary>
        /// Starts a formula selection with no column, row or span hit information.
        /// </summary>
        internal void StartFormulaSelection(Int32 startRow, Int32 startColumn, Int32 row, Int32 column)
        {
            StartFormulaMouseSelection(startRow, startColumn, row, column, null, null, null);
        }

        /// <summary>
        /// Like BeginFormulaReference, but with no direction lock and with editor.SheetView
        /// cleared. It builds the first reference from the current pointer position and captures
        /// the mouse, so the selection keeps tracking the pointer when it leaves the control.
        /// </summary>
        internal void StartFormulaMouseSelection(Int32 startRow, Int32 startColumn, Int32 row, Int32 column, ColumnSegment columnSegment, BandRange rowBand, CellSpanInfo spanInfo)
        {
            if (!CanEditFormula())
                return;
            DirectionLock = null;
            if (AllowInputingFormulas)
            {
                IFormulaEditor2 editor = FormulaEditor;
                if (!editor.ContainsFocus)
                    editor.Undo();
                IsReplaceCommit = (Control.ModifierKeys & Keys.Control) == Keys.Control;
                if (editor.CanCopy && !IsReplaceCommit)
                {
                    InvalidateRanges(editor.References);
                    editor.References = null;
                }
                AnchorCell.X = column;
                AnchorCell.Y = row;
                IsFormulaInputActive = true;
                IsLastReferenceReplaced = false;
                MoveStartRow = startRow;
                MoveStartColumn = startColumn;
                InvalidateRanges(editor.References);
                editor.SheetView = null;
                editor.Redo();
                Point mousePoint = spreadControl.PointToClient(Control.MousePosition);
                UpdateFormulaSelection(mousePoint.X, mousePoint.Y, columnSegment, rowBand, spanInfo);
                spreadControl.Capture = true;
            }
        }

        /// <summary>
        /// Builds a structured table reference through the formula editor when there is one,
        /// otherwise through the table's own CreateFormula.
        /// </summary>
        string BuildStructuredFormula(GrapeCity.Spreadsheet.Worksheet worksheet, GrapeCity.Spreadsheet.Win.SpreadTable table, Int32 row, Int32 column, GrapeCity.CalcEngine.StructuredItemSpecifiers specifiers, Int32 firstIndex, Int32 lastIndex, Boolean useAbsolute)
        {
            IFormulaEditor2 editor = FormulaEditor;
            if (editor != null)
                return editor.ResolveStructuredReference(worksheet, table, row, column, specifiers, firstIndex, lastIndex, useAbsolute);
            return ((GrapeCity.Spreadsheet.Table)table).CreateFormula(worksheet, row, column, specifiers, firstIndex, lastIndex, useAbsolute);
        }
    }
}
