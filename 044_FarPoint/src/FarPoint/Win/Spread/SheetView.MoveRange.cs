/*
 * Moves a block of cells, whole rows or whole columns within the sheet while keeping related
 * per-sheet state in step. MoveRange snapshots the auto-filter sort range, lets
 * NotifyDrawingOnMove prepare shapes, marks the sheet busy while MoveCells runs, then tells the
 * drawing container about the move and may clear EnhancedSortInfo. The busy flag and
 * cachedImageIndex are restored in a finally block, so an exception leaves them as they were.
 * IsInvalidMove checks the bounds, where -1 stands for whole rows or whole columns, and
 * ToggleGroupExpansion and ResetSpanStores carry per-index state across a move.
 */
using System;
namespace FarPoint.Win.Spread
{
    public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, System.ComponentModel.ICustomTypeDescriptor
    {
        private void ToggleGroupExpansion(int fromIndex, int toIndex, int count, bool isRow)
        {
            for (int i = 0; i < count; i++)
            {
                // When moving toward higher indices the loop walks backward, so an overlapping
                // destination is written only after its source was read; from 2 to 3 with count 3
                // copies 4 to 5, then 3 to 4, then 2 to 3.
                int j = toIndex > fromIndex ? count - 1 - i : i;
                // The expanded state written to the destination is the inverse of the source's
                // collapsed state.
                bool expand = !RangeGroupModel.IsCollapsed(fromIndex + j, isRow);
                RangeGroupModel.Expands(toIndex + j, isRow, expand);
            }
        }

        private void ResetSpanStores(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // Only a move with fromRow -1, which is a whole-column move, touches the per-column
            // stores allowAutoSort and columnIndexBackup.
            if (fromRow == -1)
            {
                if (fromColumn == -1)
                {
                    // A fromColumn of -1 means all columns, so the span becomes the full width
                    // starting at 0.
                    fromColumn = 0;
                    columnCount = ColumnCount;
                }
                if (toColumn == -1)
                    toColumn = 0;
                SparseArray2.CutRange(allowAutoSort, fromColumn, allowAutoSort, toColumn, columnCount);
                SparseArray2.CutRange(columnIndexBackup, fromColumn, columnIndexBackup, toColumn, columnCount);
            }
        }

        public void MoveRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly)
        {
            var moveSrcRange = new Model.CellRange(fromRow, fromColumn, rowCount, columnCount);
            var moveDstRange = new Model.CellRange(toRow, toColumn, rowCount, columnCount);
            Model.CellRange autofilterRangeBeforeMove = null;
            bool containsEnhancedSort = HasAutoFilterSort();
            if (containsEnhancedSort)
            {
                autofilterRangeBeforeMove = new Model.CellRange(((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter.Sort.Range);
            }
            // The prior busy value is saved so the finally block restores it rather than forcing
            // false.
            bool orgLoading = isBusy;
            // This is null when the data model supports grouping, and also when
            // conditionalFormatting is not an IRangeSupport.
            Model.IRangeSupport rangeEventSupportSheet = dataModel is Model.IGroupSupport ? null : conditionalFormatting as Model.IRangeSupport;
            try
            {
                // The increment is matched by the decrement in the finally block under the same
                // condition.
                if (!dataOnly && rangeEventSupportSheet != null)
                    cachedImageIndex++;
                NotifyDrawingOnMove(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, dataOnly);
                isBusy = true;
                MoveCells(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, dataOnly, true);
                // Uses the same bounds as NotifyDrawingOnMove, where -1 marks whole rows or whole
                // columns.
                if (!dataOnly && -1 <= fromRow && fromRow < dataModel.RowCount
                        && -1 <= fromColumn && fromColumn < dataModel.ColumnCount
                        && -1 <= toRow && toRow < dataModel.RowCount
                        && -1 <= toColumn && toColumn < dataModel.ColumnCount)
                {
                    DrawingContainer.OnCellRangeMoved(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                }
                // On a column move, the sort info is dropped when the sort range captured before
                // the move lies outside the source but inside the destination.
                if (!dataOnly && fromRow == -1 && containsEnhancedSort && !moveSrcRange.Contains(autofilterRangeBeforeMove) && moveDstRange.Contains(autofilterRangeBeforeMove))
                {
                    EnhancedSortInfo = null;
                }
            }
            finally
            {
                if (!dataOnly && rangeEventSupportSheet != null)
                    cachedImageIndex--;
                isBusy = orgLoading;
            }
            if (AutoUpdateNotes)
            {
                // Rows are clipped to RowCount; with toRow 8, rowCount 5 and RowCount 10, only
                // rows 8 and 9 are updated.
                for (int row = toRow, rendRow = Math.Min(RowCount, toRow + rowCount); row < rendRow; row++)
                    for (int col = toColumn, rendCol = toColumn + columnCount; col < rendCol; col++)
                        UpdateNotes(row, col, false);
            }
        }

        internal void NotifyDrawingOnMove(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly)
        {
            // Nothing is done for data-only moves or when any index falls outside -1 to count
            // minus 1.
            if (dataOnly || fromRow < -1 || fromRow >= dataModel.RowCount || fromColumn < -1 || fromColumn >= dataModel.ColumnCount
                || toRow < -1 || toRow >= dataModel.RowCount || toColumn < -1 || toColumn >= dataModel.ColumnCount)
                return;
            if (fromColumn == -1)
            {
                // A whole-row move refreshes shape bounds from the lower of the two rows; from 7
                // to 3 starts at 3.
                DrawingContainer.EnsureShapeBoundsAt(Math.Min(fromRow, toRow), true);
                return;
            }
            if (fromRow == -1)
            {
                DrawingContainer.EnsureShapeBoundsAt(Math.Min(fromColumn, toColumn), false);
                return;
            }
            DrawingContainer.CacheShapesInRange(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
        }

        internal bool IsInvalidMove(int row, int column, int otherRow, int otherCol, int rowCount, int columnCount, bool shouldThrow)
        {
            // Row checks are skipped only when both rows are -1; otherwise both spans must fit, so
            // row 5 with rowCount 6 and RowCount 10 fails because 11 exceeds 10.
            if ((row != -1 || otherRow != -1) && (0 > row || row + rowCount > RowCount || 0 > otherRow || otherRow + rowCount > RowCount || 0 > rowCount))
            {
                if (shouldThrow)
                    throw new ArgumentException();
                else
                    return true;
            }
            if ((column != -1 || otherCol != -1)
                    && (0 > column || column + columnCount > ColumnCount || 0 > otherCol || otherCol + columnCount > ColumnCount || 0 > columnCount))
            {
                if (shouldThrow)
                    throw new ArgumentException();
                else
                    return true;
            }
            // An empty count on a real index is reported invalid without throwing.
            if ((0 <= row && rowCount < 1) || (0 <= column && columnCount < 1))
                return true;
            // Moving a range onto itself changes nothing and is reported as invalid.
            if (row == otherRow && column == otherCol)
                return true;
            return false;
        }
    }
}
