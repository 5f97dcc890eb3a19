using System;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>
        /// Copies each line's collapsed state from the source to the target position. A forward
        /// copy walks from the last line back, so overlapping lines are read before they are written.
        /// </summary>
        private void CopyGroupCollapseState(int sourceStart, int destStart, int count, bool isRow) {
            for (int i = 0; i < count; i++) {
                int j = destStart > sourceStart ? count - 1 - i : i;
                bool expanded = !RangeGroupModel.IsCollapsed(sourceStart + j, isRow);
                RangeGroupModel.Expands(destStart + j, isRow, expanded);
            }
        }

        /// <summary>
        /// Applies only to whole-column moves (fromRow -1). A column index of -1 means all columns
        /// starting at 0.
        /// </summary>
        private void ShiftLineBuffers(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, int bufferCount = -1) {
            if (fromRow == -1) {
                if (fromColumn == -1) {
                    fromColumn = 0;
                    columnCount = ColumnCount;
                }
                if (toColumn == -1) {
                    toColumn = 0;
                }
                // With no buffer count, the ranges are moved directly. Otherwise the source is
                // copied to a temporary buffer and the source span is cleared before writing, so
                // overlapping spans do not corrupt each other.
                if (bufferCount == -1) {
                    SparseArray2.MoveRange(AllowAutoSort2, fromColumn, AllowAutoSort2, toColumn, columnCount);
                    SparseArray2.MoveRange(ShowIndicator2, fromColumn, ShowIndicator2, toColumn, columnCount);
                } else {
                    SparseArray2 buffer = new SparseArray2(bufferCount);
                    SparseArray2.CopyElements(AllowAutoSort2, fromColumn, buffer, 0, bufferCount, false);
                    AllowAutoSort2.ClearRange(fromColumn, columnCount);
                    SparseArray2.CopyElements(buffer, 0, AllowAutoSort2, toColumn, bufferCount, false);

                    buffer = new SparseArray2(bufferCount);
                    SparseArray2.CopyElements(ShowIndicator2, fromColumn, buffer, 0, bufferCount, false);
                    ShowIndicator2.ClearRange(fromColumn, columnCount);
                    SparseArray2.CopyElements(buffer, 0, ShowIndicator2, toColumn, bufferCount, false);
                }
            }
        }

        #region MoveRange

        /// <summary>
        /// Move a range to new given row and column with row count and column count
        /// </summary>
        /// <param name="fromRow">Specifies the index of the row of the cell range to move.</param>
        /// <param name="fromColumn">Specifies the index of the column of the cell range to move.</param>
        /// <param name="toRow">Specifies the index of the row of the cell range that is the target of the move.
        /// </param>
        /// <param name="toColumn">Specifies the index of the column of the cell range that is the target of the
        /// move.</param>
        /// <param name="rowCount">Specifies the number of rows in the cell ranges to move and to replace.</param>
        /// <param name="columnCount">Specifies the number of columns in the cell ranges to move and to replace.</param>
        /// <param name="dataOnly">If false, the state of the cells in the cell range is moved, not just the
        /// data (if any). If true, only the data (if any) in the cells within the range is moved.</param>
        public void MoveRange(
            int fromRow, int fromColumn, int toRow, int toColumn,
            int rowCount, int columnCount, bool dataOnly
            )
        {
            CellRange fromRange = new CellRange(fromRow, fromColumn, rowCount, columnCount);
            CellRange toRange = new CellRange(toRow, toColumn, rowCount, columnCount);

            CellRange sortRange = null;
            bool hasSort = HasAutoFilterSort();
            if (hasSort)
                sortRange = new CellRange(worksheet.AutoFilter.Sort.Range);

            // Saved so that a nested move restores the outer flag instead of clearing it.
            bool oldUpdatingCell = isMovingRange;
            // Move tracking is counted only when the data model lacks IGroupSupport and the
            // conditional formatting model supports ranges. The same test in the finally block
            // keeps the counter balanced.
            FarPoint.Win.Spread.Model.IRangeSupport rangeSupport = this.dataModel as IGroupSupport == null ? conditionalFormattingModel as FarPoint.Win.Spread.Model.IRangeSupport : null;
            try
            {
                if (!dataOnly && rangeSupport != null)
                    activeMoveCount++;

                // Drawings are updated before the cell block moves, while the source cells still
                // hold their original state.
                UpdateDrawingForMove(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, dataOnly);

                isMovingRange = true;
                MoveCellBlock(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, dataOnly, true);

                // These bounds mirror UpdateDrawingForMove, so drawing moves run only when both
                // source and target are within the model or are -1.
                if (!dataOnly && -1 <= fromRow && fromRow < dataModel.RowCount &&
                    -1 <= fromColumn && fromColumn < dataModel.ColumnCount &&
                    -1 <= toRow && toRow < dataModel.RowCount &&
                    -1 <= toColumn && toColumn < dataModel.ColumnCount)
                    DrawingContainer.MoveShapes(
                        fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);

                // When whole columns move and the sort range lies wholly in the target but not in
                // the source, the saved sort information no longer matches the columns, so it is
                // dropped.
                if (!dataOnly && fromRow == -1 && hasSort && !fromRange.Contains(sortRange) && toRange.Contains(sortRange))
                    EnhancedSortInfo = null;
            }
            finally
            {
                if (!dataOnly && rangeSupport != null)
                    activeMoveCount--;
                isMovingRange = oldUpdatingCell;
            }
            // Notes are refreshed after the finally block, once the moving flag has been restored.
            // Rows are capped at RowCount, but columns are not capped.
            if (AutoUpdateNotes)
            {
                for (int i = toRow, ro = Math.Min(RowCount, toRow + rowCount); i < ro; i++)
                {
                    for (int j = toColumn, co = toColumn + columnCount; j < co; j++)
                    {
                        UpdateNotes(i, j, false);
                    }
                }
            }
        }

        internal void UpdateDrawingForMove(
            int fromRow, int fromColumn, int toRow, int toColumn,
            int rowCount, int columnCount, bool dataOnly
            )
        {
            if (!dataOnly)
            {
                if (-1 <= fromRow && fromRow < dataModel.RowCount
                    && -1 <= fromColumn && fromColumn < dataModel.ColumnCount
                    && -1 <= toRow && toRow < dataModel.RowCount
                    && -1 <= toColumn && toColumn < dataModel.ColumnCount)
                {
                    // For whole-row or whole-column moves, drawings are updated from the lower of
                    // the two indices. For example, moving rows 5 to 2 updates from row 2.
                    if (fromColumn == -1)
                        DrawingContainer.EnsureShapeAnchors(Math.Min(fromRow, toRow), true);
                    else if (fromRow == -1)
                        DrawingContainer.EnsureShapeAnchors(Math.Min(fromColumn, toColumn), false);
                    else
                        DrawingContainer.MoveShapes(fromRow, fromColumn,
                            toRow, toColumn, rowCount, columnCount);
                }
            }
        }

        /// <summary>
        /// Returns true when the move should be skipped, false when it may proceed. An index of -1
        /// means whole columns (row -1) or whole rows (column -1), so bounds are checked only on
        /// the axis that is set. Example: RowCount 10, fromRow 8, rowCount 3 fails because 8 + 3
        /// &gt; 10.
        /// </summary>
        internal bool ValidateMoveRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool throwException)
        {
            if (fromRow != -1 || toRow != -1)
            {
                if (fromRow < 0 || fromRow + rowCount > RowCount ||
                    toRow < 0 || toRow + rowCount > RowCount ||
                    rowCount < 0)
                {
                    if (throwException) throw new ArgumentException();
                    return true;
                }
            }
            if (fromColumn != -1 || toColumn != -1)
            {
                if (fromColumn < 0 || fromColumn + columnCount > ColumnCount ||
                    toColumn < 0 || toColumn + columnCount > ColumnCount ||
                    columnCount < 0)
                {
                    if (throwException) throw new ArgumentException();
                    return true;
                }
            }

            // A zero-length block on a set axis, or a source equal to its target, leaves nothing
            // to move, so it is skipped without an exception.
            if (fromRow >= 0 && rowCount < 1 || fromColumn >= 0 && columnCount < 1)
                return true;
            if (fromRow == toRow && fromColumn == toColumn)
                return true;
            return false;
        }

        #endregion // MoveRange
    }
}
