/*
 * Records a move of one or more columns on a sheet and can apply it or reverse it. The
 * constructors snapshot the floating shapes that overlap the source or target columns.
 * PerformUndoAction saves the autofilter, conditional formatting and header/footer spans, moves
 * the columns, then updates the active cell, selection and events. It also rewrites column and
 * movedToColumn to the block's new positions so Undo can move it back. Undo relies on
 * actualMovedColumnCount and the snapshots set by PerformUndoAction, so it only restores a move
 * after PerformUndoAction has run on the same instance.
 */
namespace FarPoint.Win.Spread.UndoRedo
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using FarPoint.Win.Spread.DrawingSpace;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.Spreadsheet.Win.AutoFilter;
    using GrapeCity.Spreadsheet.UI;

    /// <summary>
    /// The class used to undo or redo the column move.
    /// </summary>
    public class ColumnMoveUndoAction : UndoAction
    {
        /// <summary>
        /// The sheet to which this action applies.
        /// </summary>
        protected SheetView sheetView;

        /// <summary>
        /// The index of the moved column.
        /// </summary>
        protected int column;

        /// <summary>
        /// The number of moved columns.
        /// </summary>
        protected int count;

        /// <summary>
        /// The number of columns actually moved.
        /// </summary>
        protected int actualMovedColumnCount;

        /// <summary>
        /// The index the columns are moved to.
        /// </summary>
        protected int movedToColumn;

        /// <summary>
        /// Whether the content is moved with the columns.
        /// </summary>
        protected bool moveContent;

        /// <summary>
        /// Detached copy of the sheet's autofilter taken just before the move. It stays null when
        /// the sheet has no filter or the move failed, and Undo clears it after it is restored
        /// once.
        /// </summary>
        private SpreadAutoFilterBase afa; // to save autofilter around column move.
        /// <summary>
        /// Filled by CaptureConditionalFormatting in PerformUndoAction and handed back to
        /// RestoreConditionalFormatting in Undo.
        /// </summary>
        private ConditionalFormatSnapshot conditionalFormatSnapshot;
        /// <summary>
        /// Header and footer span lists are kept only when a column view index is set, in which
        /// case the live span models are cleared after the move and Undo re-adds these entries.
        /// </summary>
        private ArrayList cellRangeHSpan;
        private ArrayList cellRangeFSpan;
        /// <summary>
        /// Shapes with their pre-move extents, captured by SaveUndoState in the constructor and
        /// reapplied by Undo after the columns are moved back.
        /// </summary>
        private List<DrawingShapeComparer> lstPs = new List<DrawingShapeComparer>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.UndoRedo.ColumnMoveUndoAction" /> class.
        /// </summary>
        /// <param name="sheetView">The SheetView to which this action applies.</param>
        /// <param name="column">Old column location index.</param>
        /// <param name="movedToColumn">New column location index.</param>
        /// <param name="moveContent">if set to <c>true</c> [move content].</param>
        public ColumnMoveUndoAction(SheetView sheetView, int column, int movedToColumn, bool moveContent)
            : base(true)
        {
            this.sheetView = sheetView;
            this.column = column;
            this.movedToColumn = movedToColumn;
            this.moveContent = moveContent;
            // The single-column constructor always records a block of width one.
            this.count = 1;
            // Runs in the constructor, so the shape extents are read before any column has moved.
            SaveUndoState();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.UndoRedo.ColumnMoveUndoAction" /> class.
        /// </summary>
        /// <param name="sheetView">The SheetView to which this action applies.</param>
        /// <param name="column">Old column location index.</param>
        /// <param name="movedToColumn">New column location index.</param>
        /// <param name="movedColumnCount">The new moved column count.</param>
        /// <param name="moveContent">if set to <c>true</c> [move content].</param>
        public ColumnMoveUndoAction(SheetView sheetView, int column, int movedToColumn, int movedColumnCount, bool moveContent)
            : base(true)
        {
            this.sheetView = sheetView;
            this.column = column;
            this.count = movedColumnCount;
            this.movedToColumn = movedToColumn;
            this.moveContent = moveContent;
            SaveUndoState();
        }

        /// <summary>
        /// Collects the dynamically moving shapes whose column extent reaches the source block or
        /// the target column. Because &amp;&amp; binds tighter than ||, a shape touching column
        /// ColumnCount + 1 is also kept regardless of the other tests. Example: column 2, count 1,
        /// target 5 and a shape on columns 4..4 gives 4 &gt;= 2 and 5 &gt;= 4, so it is kept. A
        /// shape on 7..8 fails both start tests, so it is dropped.
        /// </summary>
        private List<DrawingShapeComparer> GetFloatingObjectsAssociateToMovedColumn()
        {
            List<DrawingShapeComparer> rtnlst = new List<DrawingShapeComparer>();
            foreach (PSShape shape in sheetView.DrawingContainer.ContainedObjects)
            {
                if (shape.DynamicMove)
                {
                    CellAnchor ext = sheetView.DrawingContainer.GetCellRange(shape.UniqueIdentifier.ToString());// move to final cell
                    CellAnchor oldext = shape.ShapeLocator;
                    // When the shape has no locator, its range is computed from the drawing
                    // container instead, so oldext always holds a range here.
                    oldext = (oldext == null) ? sheetView.DrawingContainer.GetShapeRange(shape, ext, 0, -1, false) : oldext;
                    if ((oldext.EndColumn >= this.column || oldext.EndColumn >= this.movedToColumn)
                             && (this.column + this.count >= oldext.StartColumn || this.movedToColumn >= oldext.StartColumn) || (oldext.StartColumn == sheetView.ColumnCount + 1 || oldext.EndColumn == sheetView.ColumnCount + 1))
                    {
                        // A clone of the extent is stored so that the saved pair can be matched
                        // and reapplied during Undo.
                        rtnlst.Add(new DrawingShapeComparer(shape, oldext.Clone()));
                    }
                }
            }
            return rtnlst;
        }

        /// <summary>
        /// Saves the state of the undo.
        /// </summary>
        protected override bool SaveUndoState()
        {
            lstPs = GetFloatingObjectsAssociateToMovedColumn();
            return true;
        }

        internal override bool IsApplicableInView(SpreadView spreadView)
        {
            {
                // Refuses the action when the worksheet reports that this block cannot be moved to
                // the target.
                if (!sheetView.Worksheet.CanMoveRowsOrColumns(column, movedToColumn, count, false))
                    return false;
            }
            return base.IsApplicableInView(spreadView);
        }
        /// <summary>
        /// Performs the undo action.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public override bool PerformUndoAction(object sender)
        {
            SpreadView spreadView = sender as SpreadView;
            bool retValue = true;

            if (sheetView != null)
            {
                int cnt = sheetView.ColumnCount;
                // Rejects a target that falls inside the moved block. Example: column 3, count 2,
                // target 4 gives 4 >= 3 and 4 < 5, so nothing moves and false is returned.
                if (movedToColumn < column || movedToColumn >= column + count)
                {
                    if (0 <= column && column < cnt && 0 <= movedToColumn && movedToColumn < cnt)
                    {
                        // Columns that intersect the pinned range cannot be moved while pinning is
                        // available in the view.
                        if ((spreadView != null && spreadView.IsPinnedColumnAvailable()) && (SpreadView.RangeIntersectsPinned(column, column + count - 1, sheetView.GetPinnedIndexesAfterFrozen(false))))
                        {
                            return false;
                        }

                        // Span lists are captured before the move because the move may rearrange
                        // them, and Undo needs the original entries.
                        ArrayList cellRangeH = null;
                        if (sheetView.Models.ColumnHeaderSpan != null)
                        {
                            cellRangeH = new ArrayList();
                            var enumerator = sheetView.Models.ColumnHeaderSpan.GetEnumerator(-1, -1, -1, -1);
                            while (enumerator.MoveNext())
                            {
                                cellRangeH.Add(enumerator.Current);
                            }
                        }
                        ArrayList cellRangeF = null;
                        if (sheetView.Models.ColumnFooterSpan != null)
                        {
                            cellRangeF = new ArrayList();
                            var enumerator = sheetView.Models.ColumnFooterSpan.GetEnumerator(-1, -1, -1, -1);
                            while (enumerator.MoveNext())
                            {
                                cellRangeF.Add(enumerator.Current);
                            }
                        }

                        try
                        {
                            GrapeCity.Spreadsheet.Worksheet worksheet = sheetView.Worksheet;
                            // save autofilter
                            SpreadAutoFilterBase afv = worksheet.AutoFilter as SpreadAutoFilterBase;
                            if (afv != null)
                            {
                                // if there is any autofilter in the sheet
                                if (afv.Range.Row != -1)
                                {
                                    GrapeCity.Spreadsheet.Reference r = afv.Range;
                                    // The copy lives on a separate new worksheet with the same
                                    // range, so the later column move does not change it.
                                    afa = WorksheetFactory.CreateWorksheet(null).CreateAutoFilter(r.Row, r.Column, r.Row2, r.Column2) as SpreadAutoFilterBase;
                                    afv.CopyToInternal(afa);
                                }
                            }
                            // The formattings over every column the move shifts are kept for Undo.
                            SheetView.CaptureConditionalFormatting(sheetView, ref conditionalFormatSnapshot, new List<CellRange> { new CellRange(-1, Math.Min(column, movedToColumn), -1, Math.Max(column + count, movedToColumn + 1) - Math.Min(column, movedToColumn)) });
                            // A true result means the whole block moved. A false result records
                            // zero moved columns and drops the saved autofilter so Undo will not
                            // restore it.
                            if (sheetView.MoveColumnsWithSpans(column, movedToColumn, count, moveContent, true, true, Enabled))
                            {
                                actualMovedColumnCount = count;
                                sheetView.UpdateSpreadViews();
                            }
                            else
                            {
                                this.actualMovedColumnCount = 0;
                                retValue = false;
                                this.afa = null;
                            }
                        }
                        catch (SheetView.MultipleColumnMovingException ece)
                        {
                            // A partial move reports how many columns actually shifted, and Undo
                            // reverses only those.
                            this.actualMovedColumnCount = ece.ActualMovedColumnCount;
                            afa = null;
                            retValue = false;
                        }
                        // Recomputes where the moved block now sits. Moving right, the target is
                        // the block's new last column. Example: column 2, target 7, three moved
                        // gives a first column of 5 and a block of 5..7. Moving left, the block
                        // starts at the target and lastcolumn keeps the original last source
                        // column. Example: column 7, target 2, three moved gives 9.
                        if (actualMovedColumnCount > 0)
                        {
                            // active
                            int movedtoColumn = movedToColumn;
                            int lastcolumn = -1;
                            if (column < movedToColumn)
                                movedtoColumn = Math.Max(0, movedToColumn - actualMovedColumnCount + 1);
                            else
                                lastcolumn = column + actualMovedColumnCount - 1;
                            // The new active cell goes to the first visible row, or row 0 without
                            // a view.
                            int activeRow = (spreadView != null) ? spreadView.FindVisibleRow(0, false) : 0;
                            bool enterCell = false;
                            if (activeRow != sheetView.ActiveRowIndex || movedtoColumn != sheetView.ActiveColumnIndex)
                            {
                                bool blockActive = true;
                                // Raises the leave-cell event, which may adjust the row and column
                                // by ref. A true result keeps the active cell where it is.
                                if (spreadView != null && sheetView.RowCount > 0)
                                    blockActive = spreadView.Owner.RaiseLeaveCell(spreadView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref activeRow, ref movedtoColumn);
                                if (spreadView == null || !blockActive)
                                {
                                    // Without a view the active cell is always set, and the
                                    // enter-cell event is raised only when the leave was not
                                    // blocked.
                                    sheetView.SetActiveCell(activeRow, movedtoColumn);
                                    enterCell = !blockActive;
                                }
                            }
                            sheetView.ClearSelection();
                            if (sheetView.OperationModeInternal == OperationMode.Normal
                              || sheetView.OperationModeInternal == OperationMode.ReadOnly)
                            {
                                // The moved columns are selected only when column selection is
                                // allowed, or when there is no view to ask.
                                if (spreadView == null
                                    || ((spreadView.SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) ==
                                        SelectionBlockOptions.Columns))
                                    sheetView.AddSelection(-1, movedtoColumn,
                                       -1, actualMovedColumnCount);
                            }
                            if (enterCell)
                            {
                                spreadView.Owner.RaiseEnterCell(spreadView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                            }
                            if (spreadView != null)
                            {
                                // Repaints two header cells at the target. When moving left it
                                // starts one column earlier so the old focus edge is cleared.
                                spreadView.InvalidateColumnHeaderCells(-1
                                  , movedToColumn < column ? Math.Max(movedToColumn - 1, 0) : movedToColumn, -1, 2);	// change visual focus
                                spreadView.Owner.RaiseColumnDragMoveCompleted(spreadView, column, actualMovedColumnCount, movedToColumn);
                            }

                            // The rewritten fields describe the reverse move for Undo. The target
                            // becomes the block's current first column, and after a left move the
                            // source becomes the last original column.
                            this.movedToColumn = movedtoColumn;
                            if (lastcolumn > 0) this.column = lastcolumn;
                        }
                        // When a column view index is set, the spans captured before the move are
                        // kept for Undo and the live header and footer span models are emptied.
                        if (sheetView.Models.IsAnyColumnViewIndexSet())
                        {
                            if (cellRangeH != null)
                            {
                                this.cellRangeHSpan = cellRangeH;
                                sheetView.Models.ColumnHeaderSpan.Clear();
                            }
                            if (cellRangeF != null)
                            {
                                this.cellRangeFSpan = cellRangeF;
                                sheetView.Models.ColumnFooterSpan.Clear();
                            }
                        }
                        // The cell state is refreshed through RalraNo only after a successful
                        // move.
                        if (retValue) sheetView.RalraNo?.RefreshState(StateType.Cell);
                        return retValue;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Undoes the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public override bool Undo(object sender)
        {
            SpreadView spreadView = sender as SpreadView;
            if (sheetView != null)
            {
                int cnt = sheetView.ColumnCount;
                // Both stored positions must still lie inside the sheet. Otherwise Undo does
                // nothing and returns false.
                if (0 <= column && column < cnt && 0 <= movedToColumn && movedToColumn < cnt)
                {
                    // Shape moves are suspended during the column move so that the saved shape
                    // bounds can be reapplied afterwards. The previous setting is restored in the
                    // finally block.
                    bool old = sheetView.DrawingContainer.SuspendShapeMove;
                    try
                    {
                        sheetView.DrawingContainer.SuspendShapeMove = true;
                        // After a partial move only the columns that actually shifted are moved
                        // back. Example: column 2, count 3 and two moved gives column 3 and count
                        // 2.
                        if (actualMovedColumnCount < count)
                        {
                            column = column + count - actualMovedColumnCount;
                            count = actualMovedColumnCount;
                        }
                        try
                        {
                            // Moves the block from its current place back to the stored source.
                            // Conditional formatting is restored in the finally block even if the
                            // move throws.
                            sheetView.MoveColumnsInternal(movedToColumn, column, actualMovedColumnCount, moveContent, false, false, Enabled);
                        }
                        finally
                        {
                            SheetView.RestoreConditionalFormatting(conditionalFormatSnapshot);
                        }

                        int activeColumn = column;
                        int lastcolumn = -1;
                        int firstcolumn = -1;
                        // Finds the restored block's first column. Example from a left move:
                        // target 2, column 9, three moved gives max(0, 9 - 3 + 1) = 7. After a
                        // right move, lastcolumn is set so the original target can be written back
                        // for a redo.
                        if (movedToColumn < column)
                        {
                            activeColumn = Math.Max(0, column - actualMovedColumnCount + 1);
                            // save first movedToColumn since SetActiveCell and AddSelection change movedToColumn
                            firstcolumn = activeColumn;
                        }
                        else
                        {
                            lastcolumn = Math.Max(0, movedToColumn + actualMovedColumnCount - 1);
                        }

                        sheetView.SetActiveCell(0, activeColumn);
                        sheetView.ClearSelection();
                        if (sheetView.OperationModeInternal == OperationMode.Normal
                          || sheetView.OperationModeInternal == OperationMode.ReadOnly)
                        {
                            if (spreadView == null
                                || ((spreadView.SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) ==
                                    SelectionBlockOptions.Columns))
                                sheetView.AddSelection(-1, activeColumn,
                                   -1, actualMovedColumnCount);
                        }
                        if (spreadView != null)
                        {
                            // The event reports the reverse direction, from the current position
                            // back to the source.
                            spreadView.Owner.RaiseColumnDragMoveCompleted(spreadView, movedToColumn, actualMovedColumnCount, column);
                        }

                        // recover
                        if (firstcolumn >= 0) column = firstcolumn;
                        if (lastcolumn >= 0) this.movedToColumn = lastcolumn;

                        // for span model at column header or footer while move column was called
                        ISheetSpanModel SHSpan = sheetView.Models.ColumnHeaderSpan;
                        // The span model is replaced with the entries captured before the move,
                        // not merged with them.
                        if (this.cellRangeHSpan != null && SHSpan!=null)
                        {                            
                            SHSpan.Clear(); // remove column header span
                            foreach (CellRange span in this.cellRangeHSpan)
                            {
                                SHSpan.Add(span.Row, span.Column, span.RowCount, span.ColumnCount);
                            }
                        }
                        ISheetSpanModel SFSpan = sheetView.Models.ColumnFooterSpan;
                        if (this.cellRangeFSpan != null && SFSpan!=null)
                        {                            
                            SFSpan.Clear(); // remove column footer span
                            foreach (CellRange span in this.cellRangeFSpan)
                            {
                                SFSpan.Add(span.Row, span.Column, span.RowCount, span.ColumnCount);
                            }
                        }

                    }
                    finally
                    {
                        sheetView.DrawingContainer.SuspendShapeMove = old;
                    }
                    // Reapplies the extents captured in the constructor once shape moves are
                    // allowed again.
                    if (this.lstPs.Count != 0)
                        sheetView.DrawingContainer.ReapplyShapeBounds(this.lstPs, false);
                    // restore autofilter
                    if (this.afa != null)
                    {
                        GrapeCity.Spreadsheet.Worksheet worksheet = sheetView.Worksheet;
                        // Any current filter is removed first, then a filter is created on the
                        // saved range and given the saved settings.
                        if (worksheet.AutoFilter != null) worksheet.AutoFilter.Delete();
                        GrapeCity.Spreadsheet.Reference r = afa.Range;
                        worksheet.Cells[r.Row, r.Column, r.Row2, r.Column2].AutoFilter(false, true);
                        afa.CopyToInternal(worksheet.AutoFilter);
                        // Rows in the filter range are marked dirty and their visibility is
                        // renotified so that filtered rows are laid out again.
                        sheetView.Worksheet.Layout.MarkRowRangeDirty(r.Row, r.Row2);
                        sheetView.Worksheet.Layout.NotifyRowVisibilityChangedInternal(r.Row, r.Row2, true);
                        afa = null;
                        sheetView.RefreshSpreadViews();
                    }

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // A fixed description of the action.
            return "Column Move";
        }
    }
}
