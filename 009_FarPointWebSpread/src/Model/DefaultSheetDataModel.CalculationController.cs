/*
 * Keeps the bookkeeping a spreadsheet model needs for recalculation and for fixing formulas after
 * rows or columns are inserted. Cells, rows and columns are threaded into seven intrusive doubly
 * linked lists (dirty cells, rows and columns; adjust cells, rows and columns; volatile cells)
 * through their own Previous/Next fields, so each object sits at most once in each list.
 * Recalculate turns volatile cells and dirty rows and columns into dirty cells, gathers every
 * dependent, orders the work by counting pending precedents, and iterates over what is left when
 * iteration is on. The AdjustFormulaOnAdd methods rewrite expression trees for an insertion, and
 * AdjustFormulasOnAddRows walks the adjust lists to apply them.
 */
using System;
using System.Collections;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread.Model
{
    public partial class DefaultSheetDataModel
    {
        internal partial class CalculationController
        {
            /// <summary>
            /// The DefaultValue attribute is component metadata only and does not assign the field,
            /// so whatever sets maximumChange elsewhere decides its starting value.
            /// </summary>
            [System.ComponentModel.DefaultValue(0.001)]
            public double MaximumChange
            {
                get { return this.maximumChange; }
                set
                {
                    // Only negative values are rejected; zero is accepted, and then every
                    // iteration pass reports a change of at least zero, so the iterative loop in
                    // Recalculate never stops early and always runs maximumIterations passes.
                    if (value < 0) throw new ArgumentOutOfRangeException();
                    this.maximumChange = value;
                }
            }

            /// <summary>
            /// A cell is in the list when it has a predecessor or is the head; the head's
            /// PreviousDirty is null, so the head check is needed. This works only because removal
            /// clears the links.
            /// </summary>
            internal bool IsDirtyCell(CellCalc cell)
            {
                return cell.PreviousDirty != null || object.ReferenceEquals(cell, this.headDirtyCells);
            }

            internal void AddDirtyCell(CellCalc cell)
            {
                // Null, a cell already in the list, or a cell whose row or column is outside the
                // model's current counts is ignored, so a second add leaves the order unchanged.
                if (cell != null && !this.IsDirtyCell(cell) && cell.Row < cell.DataModel.RowCount && cell.Column < cell.DataModel.ColumnCount)
                {
                    // The cell is appended at the tail. Recalculate depends on this, because cells
                    // added while it walks the list from the head are still reached by the same
                    // walk.
                    if (this.tailDirtyCells != null)
                    {
                        this.tailDirtyCells.NextDirty = cell;
                    }
                    else
                    {
                        this.headDirtyCells = cell;
                    }
                    // The old tail, or null for an empty list, becomes the predecessor. That makes
                    // the first cell's PreviousDirty null, which is why membership also compares
                    // against the head.
                    cell.PreviousDirty = this.tailDirtyCells;
                    cell.NextDirty = null;
                    this.tailDirtyCells = cell;
                }
            }

            /// <summary>
            /// Removing a cell that is not in the list does nothing, so callers can remove without
            /// checking first.
            /// </summary>
            internal void RemoveDirtyCell(CellCalc cell)
            {
                if (this.IsDirtyCell(cell))
                {
                    CellCalc prev = cell.PreviousDirty;
                    CellCalc next = cell.NextDirty;
                    // With no predecessor the cell was the head, so the head moves to the
                    // successor. With no successor, the tail moves back to the predecessor in the
                    // branch below.
                    if (prev != null)
                    {
                        prev.NextDirty = next;
                    }
                    else
                    {
                        this.headDirtyCells = next;
                    }
                    if (next != null)
                    {
                        next.PreviousDirty = prev;
                    }
                    else
                    {
                        this.tailDirtyCells = prev;
                    }
                    // Both links are cleared so that IsDirtyCell returns false again and the cell
                    // can be appended later without carrying stale neighbours.
                    cell.PreviousDirty = null;
                    cell.NextDirty = null;
                }
            }

            /// <summary>
            /// Same membership rule as for cells, using the row's dirty links and headDirtyRows.
            /// </summary>
            internal bool IsDirtyRow(RowCalc row)
            {
                return row.PreviousDirty != null || object.ReferenceEquals(row, this.headDirtyRows);
            }

            internal void AddDirtyRow(RowCalc row)
            {
                // Only the row index is checked against the model, because a dirty row stands for
                // every column of that row.
                if (row != null && !this.IsDirtyRow(row) && row.Row < row.DataModel.RowCount)
                {
                    if (this.tailDirtyRows != null)
                    {
                        this.tailDirtyRows.NextDirty = row;
                    }
                    else
                    {
                        this.headDirtyRows = row;
                    }
                    row.PreviousDirty = this.tailDirtyRows;
                    row.NextDirty = null;
                    this.tailDirtyRows = row;
                }
            }

            /// <summary>
            /// Unlinks the row in the same way as RemoveDirtyCell. Recalculate calls it on the head
            /// after expanding the row into cells.
            /// </summary>
            internal void RemoveDirtyRow(RowCalc row)
            {
                if (this.IsDirtyRow(row))
                {
                    RowCalc prev = row.PreviousDirty;
                    RowCalc next = row.NextDirty;
                    if (prev != null)
                    {
                        prev.NextDirty = next;
                    }
                    else
                    {
                        this.headDirtyRows = next;
                    }
                    if (next != null)
                    {
                        next.PreviousDirty = prev;
                    }
                    else
                    {
                        this.tailDirtyRows = prev;
                    }
                    row.PreviousDirty = null;
                    row.NextDirty = null;
                }
            }

            /// <summary>
            /// A column is a member when it has a dirty predecessor or is headDirtyColumns.
            /// </summary>
            internal bool IsDirtyColumn(ColumnCalc column)
            {
                return column.PreviousDirty != null || object.ReferenceEquals(column, this.headDirtyColumns);
            }

            internal void AddDirtyColumn(ColumnCalc column)
            {
                // Only the column index is bounded. Recalculate later expands a dirty column into
                // one dirty cell for each row.
                if (column != null && !this.IsDirtyColumn(column) && column.Column < column.DataModel.ColumnCount)
                {
                    if (this.tailDirtyColumns != null)
                    {
                        this.tailDirtyColumns.NextDirty = column;
                    }
                    else
                    {
                        this.headDirtyColumns = column;
                    }
                    column.PreviousDirty = this.tailDirtyColumns;
                    column.NextDirty = null;
                    this.tailDirtyColumns = column;
                }
            }

            /// <summary>
            /// Unlinks the column and clears its dirty links, so IsDirtyColumn reports false
            /// afterwards.
            /// </summary>
            internal void RemoveDirtyColumn(ColumnCalc column)
            {
                if (this.IsDirtyColumn(column))
                {
                    ColumnCalc prev = column.PreviousDirty;
                    ColumnCalc next = column.NextDirty;
                    if (prev != null)
                    {
                        prev.NextDirty = next;
                    }
                    else
                    {
                        this.headDirtyColumns = next;
                    }
                    if (next != null)
                    {
                        next.PreviousDirty = prev;
                    }
                    else
                    {
                        this.tailDirtyColumns = prev;
                    }
                    column.PreviousDirty = null;
                    column.NextDirty = null;
                }
            }

            /// <summary>
            /// The adjust list uses its own Previous/NextAdjust fields, so a cell can be in the
            /// dirty, adjust and volatile lists at the same time without conflict.
            /// </summary>
            internal bool IsAdjustCell(CellCalc cell)
            {
                return cell.PreviousAdjust != null || object.ReferenceEquals(cell, this.headAdjustCells);
            }

            internal void AddAdjustCell(CellCalc cell)
            {
                // Appends at the tail only for a non-null cell that is not already listed and lies
                // inside the model. AdjustFormulasOnAddRows drains this list from the head.
                if (cell != null && !this.IsAdjustCell(cell) && cell.Row < cell.DataModel.RowCount && cell.Column < cell.DataModel.ColumnCount)
                {
                    if (this.tailAdjustCells != null)
                    {
                        this.tailAdjustCells.NextAdjust = cell;
                    }
                    else
                    {
                        this.headAdjustCells = cell;
                    }
                    cell.PreviousAdjust = this.tailAdjustCells;
                    cell.NextAdjust = null;
                    this.tailAdjustCells = cell;
                }
            }

            /// <summary>
            /// Unlinks the cell from the adjust list. AdjustFormulasOnAddRows always removes the
            /// head it has just handled, which is what ends its loop.
            /// </summary>
            internal void RemoveAdjustCell(CellCalc cell)
            {
                if (this.IsAdjustCell(cell))
                {
                    CellCalc prev = cell.PreviousAdjust;
                    CellCalc next = cell.NextAdjust;
                    if (prev != null)
                    {
                        prev.NextAdjust = next;
                    }
                    else
                    {
                        this.headAdjustCells = next;
                    }
                    if (next != null)
                    {
                        next.PreviousAdjust = prev;
                    }
                    else
                    {
                        this.tailAdjustCells = prev;
                    }
                    cell.PreviousAdjust = null;
                    cell.NextAdjust = null;
                }
            }

            /// <summary>
            /// A row is in the adjust list when it has an adjust predecessor or is headAdjustRows.
            /// </summary>
            internal bool IsAdjustRow(RowCalc row)
            {
                return row.PreviousAdjust != null || object.ReferenceEquals(row, this.headAdjustRows);
            }

            internal void AddAdjustRow(RowCalc row)
            {
                // Appends rows whose row formula should be rewritten after an insertion; the
                // bounds check uses the model's current RowCount.
                if (row != null && !this.IsAdjustRow(row) && row.Row < row.DataModel.RowCount)
                {
                    if (this.tailAdjustRows != null)
                    {
                        this.tailAdjustRows.NextAdjust = row;
                    }
                    else
                    {
                        this.headAdjustRows = row;
                    }
                    row.PreviousAdjust = this.tailAdjustRows;
                    row.NextAdjust = null;
                    this.tailAdjustRows = row;
                }
            }

            /// <summary>
            /// Unlinks the row from the adjust list and clears both adjust links.
            /// </summary>
            internal void RemoveAdjustRow(RowCalc row)
            {
                if (this.IsAdjustRow(row))
                {
                    RowCalc prev = row.PreviousAdjust;
                    RowCalc next = row.NextAdjust;
                    if (prev != null)
                    {
                        prev.NextAdjust = next;
                    }
                    else
                    {
                        this.headAdjustRows = next;
                    }
                    if (next != null)
                    {
                        next.PreviousAdjust = prev;
                    }
                    else
                    {
                        this.tailAdjustRows = prev;
                    }
                    row.PreviousAdjust = null;
                    row.NextAdjust = null;
                }
            }

            /// <summary>
            /// A column is in the adjust list when it has an adjust predecessor or is
            /// headAdjustColumns.
            /// </summary>
            internal bool IsAdjustColumn(ColumnCalc column)
            {
                return column.PreviousAdjust != null || object.ReferenceEquals(column, this.headAdjustColumns);
            }

            internal void AddAdjustColumn(ColumnCalc column)
            {
                // Appends columns whose column formula needs rewriting; only the column index is
                // checked against the model.
                if (column != null && !this.IsAdjustColumn(column) && column.Column < column.DataModel.ColumnCount)
                {
                    if (this.tailAdjustColumns != null)
                    {
                        this.tailAdjustColumns.NextAdjust = column;
                    }
                    else
                    {
                        this.headAdjustColumns = column;
                    }
                    column.PreviousAdjust = this.tailAdjustColumns;
                    column.NextAdjust = null;
                    this.tailAdjustColumns = column;
                }
            }

            /// <summary>
            /// Unlinks the column and clears its adjust links, so a later AddAdjustColumn can list
            /// it again.
            /// </summary>
            internal void RemoveAdjustColumn(ColumnCalc column)
            {
                if (this.IsAdjustColumn(column))
                {
                    ColumnCalc prev = column.PreviousAdjust;
                    ColumnCalc next = column.NextAdjust;
                    if (prev != null)
                    {
                        prev.NextAdjust = next;
                    }
                    else
                    {
                        this.headAdjustColumns = next;
                    }
                    if (next != null)
                    {
                        next.PreviousAdjust = prev;
                    }
                    else
                    {
                        this.tailAdjustColumns = prev;
                    }
                    column.PreviousAdjust = null;
                    column.NextAdjust = null;
                }
            }

            /// <summary>
            /// The volatile list uses the cell's Previous/NextVolatile fields; Recalculate moves
            /// every entry into the dirty list at its start.
            /// </summary>
            internal bool IsVolatileCell(CellCalc cell)
            {
                return cell.PreviousVolatile != null || object.ReferenceEquals(cell, this.headVolatileCells);
            }

            internal void AddVolatileCell(CellCalc cell)
            {
                // Appends a volatile cell under the same null, duplicate and bounds rules as the
                // other lists.
                if (cell != null && !this.IsVolatileCell(cell) && cell.Row < cell.DataModel.RowCount && cell.Column < cell.DataModel.ColumnCount)
                {
                    if (this.tailVolatileCells != null)
                    {
                        this.tailVolatileCells.NextVolatile = cell;
                    }
                    else
                    {
                        this.headVolatileCells = cell;
                    }
                    cell.PreviousVolatile = this.tailVolatileCells;
                    cell.NextVolatile = null;
                    this.tailVolatileCells = cell;
                }
            }

            /// <summary>
            /// Unlinks the cell from the volatile list; Recalculate calls it on the head until the
            /// list is empty.
            /// </summary>
            internal void RemoveVolatileCell(CellCalc cell)
            {
                if (this.IsVolatileCell(cell))
                {
                    CellCalc prev = cell.PreviousVolatile;
                    CellCalc next = cell.NextVolatile;
                    if (prev != null)
                    {
                        prev.NextVolatile = next;
                    }
                    else
                    {
                        this.headVolatileCells = next;
                    }
                    if (next != null)
                    {
                        next.PreviousVolatile = prev;
                    }
                    else
                    {
                        this.tailVolatileCells = prev;
                    }
                    cell.PreviousVolatile = null;
                    cell.NextVolatile = null;
                }
            }

            /// <summary>
            /// Returns the absolute difference between two cell values as doubles. Only double,
            /// float, int, short, uint and ushort are converted; anything else, including null,
            /// strings, long and decimal, counts as 0. For example, old 2 (int) and new 2.5 give
            /// 0.5, and old "x" with new 0.0004 gives 0.0004.
            /// </summary>
            private static double IterationChange(object oldValue, object newValue)
            {
                double oldV = 0, newV = 0;
                // The type tests run in order and stop at the first match, so a boxed value is
                // unboxed with its exact type; a cast to the wrong boxed type would throw.
                if (oldValue is double)
                {
                    oldV = (double)oldValue;
                }
                else if (oldValue is float)
                {
                    oldV = (float)oldValue;
                }
                else if (oldValue is int)
                {
                    oldV = (int)oldValue;
                }
                else if (oldValue is short)
                {
                    oldV = (short)oldValue;
                }
                else if (oldValue is uint)
                {
                    oldV = (uint)oldValue;
                }
                else if (oldValue is ushort)
                {
                    oldV = (ushort)oldValue;
                }
                if (newValue is double)
                {
                    newV = (double)newValue;
                }
                else if (newValue is float)
                {
                    newV = (float)newValue;
                }
                else if (newValue is int)
                {
                    newV = (int)newValue;
                }
                else if (newValue is short)
                {
                    newV = (short)newValue;
                }
                else if (newValue is uint)
                {
                    newV = (uint)newValue;
                }
                else if (newValue is ushort)
                {
                    newV = (ushort)newValue;
                }
                // The absolute value makes a fall and a rise of the same size count equally
                // against maximumChange.
                return Math.Abs(newV - oldV);
            }

            /// <summary>
            /// Recalculates every dirty cell in dependency order. Dirty cells are first closed over
            /// their dependents, then each cell's Delay is set to the number of dirty cells it
            /// depends on, and cells whose Delay reaches 0 are calculated in repeated passes. Cells
            /// still dirty after that (circular chains and what depends on them) are handled only
            /// by the iteration step at the end.
            /// </summary>
            public void Recalculate()
            {
                CellCalc next;
                bool dirty;

                // Each volatile cell becomes dirty and leaves the volatile list. Removing the head
                // each time is what moves the loop on.
                while (this.headVolatileCells != null)
                {
                    this.AddDirtyCell(this.headVolatileCells);
                    this.RemoveVolatileCell(this.headVolatileCells);
                }
                // A dirty row is expanded into one dirty cell for each column of its model and
                // then removed. AddDirtyCell skips cells that are already listed, so overlaps with
                // a dirty column add nothing twice.
                while (this.headDirtyRows != null)
                {
                    for (int i = 0; i < this.headDirtyRows.DataModel.ColumnCount; i++)
                    {
                        this.AddDirtyCell(this.headDirtyRows.DataModel.GetCellCalc(this.headDirtyRows.Row, i, true));
                    }
                    this.RemoveDirtyRow(this.headDirtyRows);
                }
                while (this.headDirtyColumns != null)
                {
                    for (int i = 0; i < this.headDirtyColumns.DataModel.RowCount; i++)
                    {
                        this.AddDirtyCell(this.headDirtyColumns.DataModel.GetCellCalc(i, this.headDirtyColumns.Column, true));
                    }
                    this.RemoveDirtyColumn(this.headDirtyColumns);
                }
                // Walks the dirty list while it grows. Each visited cell appends its dependents
                // (listeners on the cell, its row, its column and its ranges) at the tail, so the
                // walk ends only when the set is closed under dependency.
                for (CellCalc cell = this.headDirtyCells; cell != null; cell = cell.NextDirty)
                {
                    RowCalc r = cell.DataModel.GetRowCalc(cell.Row, false);
                    ColumnCalc c = cell.DataModel.GetColumnCalc(cell.Column, false);
                    RangesCalc rs = cell.DataModel.GetRangesCalc(false);
                    // Row, column and range listeners are asked as well as the cell's own, so
                    // formulas that depend on a whole row, a whole column or a range containing
                    // this cell also become dirty.
                    cell.AddListenersToDirty();
                    if (r != null)
                    {
                        r.AddListenersToDirty(cell.Column);
                    }
                    if (c != null)
                    {
                        c.AddListenersToDirty(cell.Row);
                    }
                    if (rs != null)
                    {
                        rs.AddListenersToDirty(cell.Row, cell.Column, 1, 1);
                    }
                    // Listeners may have marked whole rows or columns dirty; they are expanded at
                    // once, so their cells join the tail of the list that this walk is still
                    // visiting.
                    while (this.headDirtyRows != null)
                    {
                        for (int i = 0; i < this.headDirtyRows.DataModel.ColumnCount; i++)
                        {
                            this.AddDirtyCell(this.headDirtyRows.DataModel.GetCellCalc(this.headDirtyRows.Row, i, true));
                        }
                        this.RemoveDirtyRow(this.headDirtyRows);
                    }
                    while (this.headDirtyColumns != null)
                    {
                        for (int i = 0; i < this.headDirtyColumns.DataModel.RowCount; i++)
                        {
                            this.AddDirtyCell(this.headDirtyColumns.DataModel.GetCellCalc(i, this.headDirtyColumns.Column, true));
                        }
                        this.RemoveDirtyColumn(this.headDirtyColumns);
                    }
                }
                {
                    // Resets the pending count of each dirty cell before counting. A cell now
                    // outside the model's bounds is dropped from the list, so its next link is
                    // read before it may be unlinked.
                    for (CellCalc cell = this.headDirtyCells; cell != null; cell = next)
                    {
                        next = cell.NextDirty;
                        if (cell.Row < cell.DataModel.RowCount && cell.Column < cell.DataModel.ColumnCount)
                        {
                            cell.Delay = 0;
                        }
                        else
                        {
                            this.RemoveDirtyCell(cell);
                        }
                    }
                }
                // For each dirty cell, the cells that depend on it get their Delay raised by one,
                // so a cell's Delay ends up equal to the number of dirty cells it waits for.
                // Example: if C depends on A and B and all three are dirty, C's Delay becomes 2.
                for (CellCalc cell = this.headDirtyCells; cell != null; cell = cell.NextDirty)
                {
                    RowCalc r = cell.DataModel.GetRowCalc(cell.Row, false);
                    ColumnCalc c = cell.DataModel.GetColumnCalc(cell.Column, false);
                    RangesCalc rs = cell.DataModel.GetRangesCalc(false);
                    cell.IncrementDelayOfListeners();
                    if (r != null)
                    {
                        r.IncrementDelayOfListeners(cell.Column);
                    }
                    if (c != null)
                    {
                        c.IncrementDelayOfListeners(cell.Row);
                    }
                    if (rs != null)
                    {
                        rs.IncrementDelayOfListeners(cell.Row, cell.Column);
                    }
                }
                // Repeats until a whole pass calculates nothing. A cell whose precedents are done
                // has Delay 0 and is calculated, in the way of a topological sort. With A and B
                // calculated, C's Delay falls from 2 to 0 and C is calculated in that pass or the
                // next.
                do
                {
                    dirty = false;

                    for (CellCalc cell = this.headDirtyCells; cell != null; cell = next)
                    {
                        next = cell.NextDirty;
                        // A nonzero Delay means some dirty precedent is still waiting. Cells in a
                        // cycle never reach 0 and stay in the dirty list when this loop ends.
                        if (cell.Delay == 0)
                        {
                            RowCalc r = cell.DataModel.GetRowCalc(cell.Row, false);
                            ColumnCalc c = cell.DataModel.GetColumnCalc(cell.Column, false);
                            RangesCalc rs = cell.DataModel.GetRangesCalc(false);

                            // The cell is removed after it is calculated and before its listeners
                            // are released; next was saved beforehand because removal clears
                            // NextDirty.
                            cell.DataModel.RecalculateCell(cell.Row, cell.Column);
                            this.RemoveDirtyCell(cell);

                            // Lowers the pending counts of the cell's dependents and of those
                            // listening through its row, column and ranges, mirroring the
                            // increments made earlier.
                            cell.DecrementDelayOfListeners();
                            if (r != null)
                            {
                                r.DecrementDelayOfListeners(cell.Column);
                            }
                            if (c != null)
                            {
                                c.DecrementDelayOfListeners(cell.Row);
                            }
                            if (rs != null)
                            {
                                rs.DecrementDelayOfListeners(cell.Row, cell.Column);
                            }

                            // Any progress allows another pass, since a dependent freed later in
                            // the list may already have been visited in this pass or may free
                            // earlier cells.
                            dirty = true;
                        }
                    }
                }
                while (dirty);

                // iterative calculation
                if (this.iteration && headDirtyCells != null)
                {
                    // number of iterations
                    for (int i = 0; i < maximumIterations; i++)
                    {
                        // Marks whether any cell in this pass changed by at least maximumChange.
                        // Passes stop at the first one where none did, or after maximumIterations
                        // passes.
                        bool dirtySelf = false;
                        // cells
                        for (CellCalc cell = this.headDirtyCells; cell != null; cell = cell.NextDirty)
                        {
                            // The value is read before recalculating because IterationChange needs
                            // the old and the new value of the same pass.
                            object oldValue = cell.DataModel.GetValue(cell.Row, cell.Column);
                            object newValue;
                            cell.DataModel.RecalculateCell(cell.Row, cell.Column);
                            newValue = cell.DataModel.GetValue(cell.Row, cell.Column);
                            // With maximumChange 0.001, a cell going from 1.0 to 1.0005 does not
                            // count as a change, but one going to 1.002 keeps the passes running.
                            if (CalculationController.IterationChange(oldValue, newValue) >= this.maximumChange)
                            {
                                dirtySelf = true;
                            }
                        }
                        if (!dirtySelf)
                        {
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Returns oldExpr rewritten for addRowCount rows inserted at addRow in addModel, for a
            /// formula owned by baseRow and baseColumn in baseModel, where baseRow is the owner's
            /// position after the insert. A negative base position means no anchor, so relative
            /// references along that axis are left alone. Unchanged subtrees are returned as the
            /// same instances, and callers compare references to tell whether anything changed.
            /// </summary>
            internal Expression AdjustFormulaOnAddRows(DefaultSheetDataModel baseModel, int baseRow, int baseColumn, Expression oldExpr, DefaultSheetDataModel addModel, int addRow, int addRowCount)
            {
                Expression expr = oldExpr;
                if (oldExpr is ReferenceExpression)
                {
                    ReferenceExpression refExpr = (ReferenceExpression)oldExpr;
                    DefaultSheetDataModel b = baseModel;

                    bool tr = refExpr.RowRelative;
                    // A row-relative reference can be placed only when the owner's row is known;
                    // otherwise the expression is returned as it is.
                    if (baseRow >= 0 || !tr)
                    {
                        // hr is the absolute first row of the reference; for a relative one it is
                        // measured from baseRow, the owner's row after the insert.
                        int hr = refExpr.Row + (tr ? baseRow : 0);
                        int rc = refExpr.RowCount;
                        // If the rows went in wholly above the owner in the same model, the owner
                        // had sat addRowCount rows higher, so the relative reference is rebased to
                        // the row it meant before. Example: owner at 8, offset -3, so row 5; 2
                        // rows inserted at 3 put the owner at 10; 7 - 2 gives 5.
                        if (object.ReferenceEquals(addModel, baseModel) && addRow + addRowCount <= baseRow)
                        {
                            hr -= tr ? addRowCount : 0;
                        }
                        // Only references into the model that received the rows and ending after
                        // addRow are affected. An insert right after the last row (addRow equal to
                        // hr + rc) changes nothing.
                        if (object.ReferenceEquals(addModel, b) && addRow < hr + rc)
                        {
                            // An insert at or above the first row moves the whole reference down.
                            // In the example, row 5 becomes 7, and 7 - 10 gives -3 again, so the
                            // expression is kept as it was.
                            if (addRow <= hr)
                            {
                                hr += addRowCount;
                            }
                            else
                            {
                                // An insert strictly inside the range widens it. Rows 2 to 5 (Row
                                // 2, RowCount 4) with 1 row inserted at 4 become rows 2 to 6.
                                rc += addRowCount;
                            }
                        }
                        // The absolute row is turned back into an offset from the owner's new row,
                        // so it can be compared with the stored Row.
                        hr -= tr ? baseRow : 0;
                        // A new expression of the same kind is built only when the row or count
                        // moved; column data and relativity are carried over unchanged.
                        if (hr != refExpr.Row || rc != refExpr.RowCount)
                        {
                            if (oldExpr is CellExpression)
                            {
                                expr = new CellExpression(hr, refExpr.Column, tr, refExpr.ColumnRelative);
                            }
                            else if (oldExpr is RangeExpression)
                            {
                                expr = new RangeExpression(hr, refExpr.Column, rc, refExpr.ColumnCount, tr, refExpr.ColumnRelative);
                            }
                        }
                    }
                }
                else if (oldExpr is ExternalReferenceExpression)
                {
                    ExternalReferenceExpression refExpr = (ExternalReferenceExpression)oldExpr;
                    // The referenced sheet is looked up from Source. If it cannot be found, the
                    // external reference is returned unchanged.
                    DefaultSheetDataModel b = this.FindExternalDataModel(refExpr.Source);
                    if (b != null)
                    {
                        bool tr = refExpr.RowRelative;
                        if (baseRow >= 0 || !tr)
                        {
                            int hr = refExpr.Row + (tr ? baseRow : 0);
                            int rc = refExpr.RowCount;
                            // The rebasing still tests baseModel, because relative offsets count
                            // from the owner's sheet, while the move test below tests the
                            // referenced sheet b.
                            if (object.ReferenceEquals(addModel, baseModel) && addRow + addRowCount <= baseRow)
                            {
                                hr -= tr ? addRowCount : 0;
                            }
                            if (object.ReferenceEquals(addModel, b) && addRow < hr + rc)
                            {
                                if (addRow <= hr)
                                {
                                    hr += addRowCount;
                                }
                                else
                                {
                                    rc += addRowCount;
                                }
                            }
                            hr -= tr ? baseRow : 0;
                            if (hr != refExpr.Row || rc != refExpr.RowCount)
                            {
                                if (oldExpr is ExternalCellExpression)
                                {
                                    expr = new ExternalCellExpression(refExpr.Source, hr, refExpr.Column, tr, refExpr.ColumnRelative);
                                }
                                else if (oldExpr is ExternalRangeExpression)
                                {
                                    expr = new ExternalRangeExpression(refExpr.Source, hr, refExpr.Column, rc, refExpr.ColumnCount, tr, refExpr.ColumnRelative);
                                }
                            }
                        }
                    }
                }
                else if (oldExpr is MultiRangeExpression)
                {
                    // A range whose corners differ in kind ($A$2:A5) moves or grows as the range it spans.
                    expr = AdjustCorners((MultiRangeExpression)oldExpr, baseRow - (object.ReferenceEquals(addModel, baseModel) && addRow + addRowCount <= baseRow ? addRowCount : 0), baseColumn, baseRow, baseColumn, e => this.AdjustFormulaOnAddRows(baseModel, baseRow, baseColumn, e, addModel, addRow, addRowCount));
                }
                else if (oldExpr is ParenthesesExpression)
                {
                    // Parentheses and operators are rewritten only when a child came back as a
                    // different instance; otherwise the original node is kept.
                    ParenthesesExpression parExpr = (ParenthesesExpression)oldExpr;
                    Expression arg = this.AdjustFormulaOnAddRows(baseModel, baseRow, baseColumn, parExpr.Arg, addModel, addRow, addRowCount);
                    if (!object.ReferenceEquals(arg, parExpr.Arg))
                    {
                        expr = new ParenthesesExpression(arg);
                    }
                }
                else if (oldExpr is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unaryExpr = (UnaryOperatorExpression)oldExpr;
                    Expression arg = this.AdjustFormulaOnAddRows(baseModel, baseRow, baseColumn, unaryExpr.Arg, addModel, addRow, addRowCount);
                    if (!object.ReferenceEquals(arg, unaryExpr.Arg))
                    {
                        expr = new UnaryOperatorExpression(unaryExpr.Operator, arg);
                    }
                }
                else if (oldExpr is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression binaryExpr = (BinaryOperatorExpression)oldExpr;
                    Expression arg0 = this.AdjustFormulaOnAddRows(baseModel, baseRow, baseColumn, binaryExpr.Arg0, addModel, addRow, addRowCount);
                    Expression arg1 = this.AdjustFormulaOnAddRows(baseModel, baseRow, baseColumn, binaryExpr.Arg1, addModel, addRow, addRowCount);
                    // A new node is built if either operand changed, and unchanged operands are
                    // reused as they are.
                    if (!object.ReferenceEquals(arg0, binaryExpr.Arg0) || !object.ReferenceEquals(arg1, binaryExpr.Arg1))
                    {
                        expr = new BinaryOperatorExpression(binaryExpr.Operator, arg0, arg1);
                    }
                }
                else if (oldExpr is FunctionExpression)
                {
                    // The first loop stops at the first argument that changed. Until then no array
                    // is allocated, so a call with no affected references allocates nothing.
                    FunctionExpression funcExpr = (FunctionExpression)oldExpr;
                    Expression[] args = null;
                    for (int i = 0; i < funcExpr.ArgCount; i++)
                    {
                        Expression arg = this.AdjustFormulaOnAddRows(baseModel, baseRow, baseColumn, funcExpr.GetArg(i), addModel, addRow, addRowCount);
                        if (!object.ReferenceEquals(arg, funcExpr.GetArg(i)))
                        {
                            args = new Expression[funcExpr.ArgCount];
                            args[i] = arg;
                            break;
                        }
                    }
                    if (args != null)
                    {
                        // The other slots are filled by adjusting their arguments. Arguments
                        // before the changed one come back as the same instances, and those after
                        // it get their own adjustment.
                        for (int i = 0; i < funcExpr.ArgCount; i++)
                        {
                            if (args[i] == null)
                            {
                                args[i] = this.AdjustFormulaOnAddRows(baseModel, baseRow, baseColumn, funcExpr.GetArg(i), addModel, addRow, addRowCount);
                            }
                        }
                        // A call keeps its resolved Function object when it has one, and is
                        // otherwise rebuilt from its name alone.
                        if (funcExpr.Function == null)
                        {
                            expr = new FunctionExpression(funcExpr.FunctionName, args);
                        }
                        else
                        {
                            expr = new FunctionExpression(funcExpr.Function, args);

                        }
                    }
                }
                // Constants, names and other nodes not matched above are returned as they are.
                return expr;
            }

            /// <summary>
            /// A range whose corners differ in kind ($A$2:A5, Sheet2!$A$2:A5) adjusted as the plain
            /// range its two cells span: the corners are made sheet indexes from the owner where it
            /// stood before the change (row, column), adjust moves, grows or shrinks that range or
            /// makes it #REF!, and each corner is taken back in its own kind from the owner where it
            /// stands now (newRow, newColumn; -1 leaves relative corners as they are). Other ends
            /// (names, functions) are left as they are.
            /// </summary>
            private static Expression AdjustCorners(MultiRangeExpression m, int row, int column, int newRow, int newColumn, Func<Expression, Expression> adjust)
            {
                // An external first corner is copied to a local cell with the same row, column and
                // relativity, so one arithmetic path serves both kinds. Its Source is kept in x
                // for rebuilding.
                ExternalCellExpression x = m.FirstReference as ExternalCellExpression;
                CellExpression a = x != null ? new CellExpression(x.Row, x.Column, x.RowRelative, x.ColumnRelative) : m.FirstReference as CellExpression;
                // The last corner is read only as a local cell; if either corner is not a cell
                // reference, the range is returned unchanged.
                CellExpression b = m.LastReference as CellExpression;
                // A relative corner on an axis whose new owner position is negative cannot be
                // placed, so the range is left as it is.
                if (a == null || b == null || (newRow < 0 && (a.RowRelative || b.RowRelative)) || (newColumn < 0 && (a.ColumnRelative || b.ColumnRelative)))
                    return m;
                // Corners are made absolute from the owner's position before the change; the
                // callers pass a row or column reduced by the insert count when the insert lay
                // before the owner.
                int r1 = a.Row + (a.RowRelative ? row : 0), r2 = b.Row + (b.RowRelative ? row : 0);
                int c1 = a.Column + (a.ColumnRelative ? column : 0), c2 = b.Column + (b.ColumnRelative ? column : 0);
                // The corners may be reversed, so the span is normalised to its top-left cell and
                // its size. Rows 4 and 1 give r = 1 and rc = 4.
                int r = Math.Min(r1, r2), c = Math.Min(c1, c2), rc = Math.Abs(r1 - r2) + 1, cc = Math.Abs(c1 - c2) + 1;
                // The span is an all-absolute range, so the adjust callback only moves or sizes it
                // and applies no rebasing of its own.
                Expression span = adjust(x != null ? (Expression)new ExternalRangeExpression(x.Source, r, c, rc, cc, false, false) : new RangeExpression(r, c, rc, cc, false, false));
                ReferenceExpression s = span as ReferenceExpression;
                ExternalReferenceExpression xs = span as ExternalReferenceExpression;
                // If adjust returns something other than a reference, that result takes the place
                // of the whole range.
                if (s == null && xs == null)
                    return span;
                int nr = s != null ? s.Row : xs.Row, nc = s != null ? s.Column : xs.Column;
                int nrc = s != null ? s.RowCount : xs.RowCount, ncc = s != null ? s.ColumnCount : xs.ColumnCount;
                // Each corner takes the edge of the new span on the side it held before, and
                // relative corners become offsets from the new owner position. Example: a at
                // absolute row 1, b at -5 from an owner at 9; inserting 1 row at 3 moves the owner
                // to 10; rows 1 to 4 become 1 to 5; a stays 1 and b is 5 - 10 = -5.
                int ar = (r1 <= r2 ? nr : nr + nrc - 1) - (a.RowRelative ? newRow : 0), ac = (c1 <= c2 ? nc : nc + ncc - 1) - (a.ColumnRelative ? newColumn : 0);
                int br = (r1 <= r2 ? nr + nrc - 1 : nr) - (b.RowRelative ? newRow : 0), bc = (c1 <= c2 ? nc + ncc - 1 : nc) - (b.ColumnRelative ? newColumn : 0);
                // Returning m when no corner moved keeps the same instance, which the rebuilding
                // checks in the callers rely on.
                if (ar == a.Row && ac == a.Column && br == b.Row && bc == b.Column)
                    return m;
                // The first corner is rebuilt as external when it was external; each corner keeps
                // its own relativity.
                return new MultiRangeExpression(x != null ? (Expression)new ExternalCellExpression(x.Source, ar, ac, a.RowRelative, a.ColumnRelative) : new CellExpression(ar, ac, a.RowRelative, a.ColumnRelative), new CellExpression(br, bc, b.RowRelative, b.ColumnRelative));
            }

            /// <summary>
            /// Applies an insert of addRowCount rows at addRow in addModel to all formulas known to
            /// this controller: custom names first, then the listed cells, rows and columns. Each
            /// adjust list is drained from its head, so it is empty once its loop ends.
            /// </summary>
            internal void AdjustFormulasOnAddRows(DefaultSheetDataModel addModel, int addRow, int addRowCount)
            {
                foreach (DictionaryEntry entry in this.customNames)
                {
                    NameCalc calc = (NameCalc)entry.Value;
                    // Names have no owner, so they are adjusted with a null model and -1
                    // positions. Relative references stay as they are, and local references never
                    // match addModel, so only external references into addModel move or grow.
                    calc.Expression = this.AdjustFormulaOnAddRows(null, -1, -1, calc.Expression, addModel, addRow, addRowCount);
                }
                {
                    // Each listed cell is adjusted against its own model and position, which may
                    // differ from addModel.
                    while (this.headAdjustCells != null)
                    {
                        DefaultSheetDataModel s = this.headAdjustCells.DataModel;
                        int r = this.headAdjustCells.Row;
                        int c = this.headAdjustCells.Column;
                        // The cell's own formula is stored back even when the adjustment returned
                        // the same instance.
                        Expression expr = (Expression)s.cellFormulas[r, c];
                        if (expr != null)
                        {
                            s.SetCellExpression(r, c, this.AdjustFormulaOnAddRows(s, r, c, expr, addModel, addRow, addRowCount));
                        }
                        else if (s.rowFormulas[r] != null || s.columnFormulas[c] != null)
                        {
                            // A cell with no formula of its own but covered by a row or column
                            // formula is not rewritten; it is only marked dirty over a 1 by 1
                            // area.
                            s.AddCellsToDirty(r, c, 1, 1);
                        }
                        // Removing the head each time is what moves the loop on to the next listed
                        // cell.
                        this.RemoveAdjustCell(this.headAdjustCells);
                    }
                    {
                        while (this.headAdjustRows != null)
                        {
                            DefaultSheetDataModel s = this.headAdjustRows.DataModel;
                            int r = this.headAdjustRows.Row;
                            Expression expr = (Expression)s.rowFormulas[r];
                            if (expr != null)
                            {
                                // Row formulas have no column, so -1 is passed as baseColumn; row
                                // adjustment uses baseColumn only in the corner-range case, where
                                // a column-relative corner is then left unchanged.
                                s.SetRowExpression(r, this.AdjustFormulaOnAddRows(s, r, -1, expr, addModel, addRow, addRowCount));
                            }
                            this.RemoveAdjustRow(this.headAdjustRows);
                        }
                        {
                            while (this.headAdjustColumns != null)
                            {
                                DefaultSheetDataModel s = this.headAdjustColumns.DataModel;
                                int c = this.headAdjustColumns.Column;
                                Expression expr = (Expression)s.columnFormulas[c];
                                if (expr != null)
                                {
                                    // Column formulas pass -1 as baseRow, so their row-relative
                                    // references are left as they are and only absolute row
                                    // references shift.
                                    s.SetColumnExpression(c, this.AdjustFormulaOnAddRows(s, -1, c, expr, addModel, addRow, addRowCount));
                                }
                                this.RemoveAdjustColumn(this.headAdjustColumns);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The column counterpart of AdjustFormulaOnAddRows. Here hr holds the first column and
            /// rc the column count of a reference, and baseColumn is the owner's column after the
            /// insert. The same rebasing, move and widen rules apply along the column axis, and
            /// rows and their relativity are copied through unchanged.
            /// </summary>
            internal Expression AdjustFormulaOnAddColumns(DefaultSheetDataModel baseModel, int baseRow, int baseColumn, Expression oldExpr, DefaultSheetDataModel addModel, int addColumn, int addColumnCount)
            {
                Expression expr = oldExpr;
                if (oldExpr is ReferenceExpression)
                {
                    ReferenceExpression refExpr = (ReferenceExpression)oldExpr;
                    DefaultSheetDataModel b = baseModel;

                    bool tr = refExpr.ColumnRelative;
                    // Without a known owner column, column-relative references cannot be placed
                    // and are returned unchanged.
                    if (baseColumn >= 0 || !tr)
                    {
                        int hr = refExpr.Column + (tr ? baseColumn : 0);
                        int rc = refExpr.ColumnCount;
                        // Columns inserted wholly left of the owner in the same model had shifted
                        // the owner right, so a relative reference is rebased to its old target.
                        // Owner at 10 after 2 columns at 1, offset -4: 6 - 2 = 4.
                        if (object.ReferenceEquals(addModel, baseModel) && addColumn + addColumnCount <= baseColumn)
                        {
                            hr -= tr ? addColumnCount : 0;
                        }
                        // An insert at or left of the first column moves the reference right. An
                        // insert inside widens it, so columns 3 to 4 with 1 column inserted at 4
                        // become 3 to 5. An insert right after the last column leaves it
                        // unchanged.
                        if (object.ReferenceEquals(addModel, b) && addColumn < hr + rc)
                        {
                            if (addColumn <= hr)
                            {
                                hr += addColumnCount;
                            }
                            else
                            {
                                rc += addColumnCount;
                            }
                        }
                        // The column is turned back into an offset from the owner's new column
                        // before it is compared with the stored Column.
                        hr -= tr ? baseColumn : 0;
                        if (hr != refExpr.Column || rc != refExpr.ColumnCount)
                        {
                            // Only the column and column count change; the row part is copied from
                            // the old reference.
                            if (oldExpr is CellExpression)
                            {
                                expr = new CellExpression(refExpr.Row, hr, refExpr.RowRelative, tr);
                            }
                            else if (oldExpr is RangeExpression)
                            {
                                expr = new RangeExpression(refExpr.Row, hr, refExpr.RowCount, rc, refExpr.RowRelative, tr);
                            }
                        }
                    }
                }
                else if (oldExpr is ExternalReferenceExpression)
                {
                    ExternalReferenceExpression refExpr = (ExternalReferenceExpression)oldExpr;
                    // External references move only when their source sheet can be found; the
                    // rebasing above still depends on the owner's own model.
                    DefaultSheetDataModel b = this.FindExternalDataModel(refExpr.Source);
                    if (b != null)
                    {
                        bool tr = refExpr.ColumnRelative;
                        if (baseColumn >= 0 || !tr)
                        {
                            int hr = refExpr.Column + (tr ? baseColumn : 0);
                            int rc = refExpr.ColumnCount;
                            if (object.ReferenceEquals(addModel, baseModel) && addColumn + addColumnCount <= baseColumn)
                            {
                                hr -= tr ? addColumnCount : 0;
                            }
                            if (object.ReferenceEquals(addModel, b) && addColumn < hr + rc)
                            {
                                if (addColumn <= hr)
                                {
                                    hr += addColumnCount;
                                }
                                else
                                {
                                    rc += addColumnCount;
                                }
                            }
                            hr -= tr ? baseColumn : 0;
                            if (hr != refExpr.Column || rc != refExpr.ColumnCount)
                            {
                                if (oldExpr is ExternalCellExpression)
                                {
                                    expr = new ExternalCellExpression(refExpr.Source, refExpr.Row, hr, refExpr.RowRelative, tr);
                                }
                                else if (oldExpr is ExternalRangeExpression)
                                {
                                    expr = new ExternalRangeExpression(refExpr.Source, refExpr.Row, hr, refExpr.RowCount, rc, refExpr.RowRelative, tr);
                                }
                            }
                        }
                    }
                }
                else if (oldExpr is MultiRangeExpression)
                {
                    // A range whose corners differ in kind ($A$1:B1) moves or widens as the range it spans.
                    expr = AdjustCorners((MultiRangeExpression)oldExpr, baseRow, baseColumn - (object.ReferenceEquals(addModel, baseModel) && addColumn + addColumnCount <= baseColumn ? addColumnCount : 0), baseRow, baseColumn, e => this.AdjustFormulaOnAddColumns(baseModel, baseRow, baseColumn, e, addModel, addColumn, addColumnCount));
                }
                else if (oldExpr is ParenthesesExpression)
                {
                    // Wrapper nodes are rebuilt only when an inner part came back as a different
                    // instance, so untouched formulas keep their original objects.
                    ParenthesesExpression parExpr = (ParenthesesExpression)oldExpr;
                    Expression arg = this.AdjustFormulaOnAddColumns(baseModel, baseRow, baseColumn, parExpr.Arg, addModel, addColumn, addColumnCount);
                    if (!object.ReferenceEquals(arg, parExpr.Arg))
                    {
                        expr = new ParenthesesExpression(arg);
                    }
                }
                else if (oldExpr is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unaryExpr = (UnaryOperatorExpression)oldExpr;
                    Expression arg = this.AdjustFormulaOnAddColumns(baseModel, baseRow, baseColumn, unaryExpr.Arg, addModel, addColumn, addColumnCount);
                    if (!object.ReferenceEquals(arg, unaryExpr.Arg))
                    {
                        expr = new UnaryOperatorExpression(unaryExpr.Operator, arg);
                    }
                }
                else if (oldExpr is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression binaryExpr = (BinaryOperatorExpression)oldExpr;
                    Expression arg0 = this.AdjustFormulaOnAddColumns(baseModel, baseRow, baseColumn, binaryExpr.Arg0, addModel, addColumn, addColumnCount);
                    Expression arg1 = this.AdjustFormulaOnAddColumns(baseModel, baseRow, baseColumn, binaryExpr.Arg1, addModel, addColumn, addColumnCount);
                    if (!object.ReferenceEquals(arg0, binaryExpr.Arg0) || !object.ReferenceEquals(arg1, binaryExpr.Arg1))
                    {
                        expr = new BinaryOperatorExpression(binaryExpr.Operator, arg0, arg1);
                    }
                }
                else if (oldExpr is FunctionExpression)
                {
                    // As with rows, no argument array is allocated until some argument actually
                    // changes.
                    FunctionExpression funcExpr = (FunctionExpression)oldExpr;
                    Expression[] args = null;
                    for (int i = 0; i < funcExpr.ArgCount; i++)
                    {
                        Expression arg = this.AdjustFormulaOnAddColumns(baseModel, baseRow, baseColumn, funcExpr.GetArg(i), addModel, addColumn, addColumnCount);
                        if (!object.ReferenceEquals(arg, funcExpr.GetArg(i)))
                        {
                            args = new Expression[funcExpr.ArgCount];
                            args[i] = arg;
                            break;
                        }
                    }
                    if (args != null)
                    {
                        for (int i = 0; i < funcExpr.ArgCount; i++)
                        {
                            if (args[i] == null)
                            {
                                args[i] = this.AdjustFormulaOnAddColumns(baseModel, baseRow, baseColumn, funcExpr.GetArg(i), addModel, addColumn, addColumnCount);
                            }
                        }
                        // The function is rebuilt from its resolved object when there is one, and
                        // otherwise from its name.
                        if (funcExpr.Function == null)
                        {
                            expr = new FunctionExpression(funcExpr.FunctionName, args);
                        }
                        else
                        {
                            expr = new FunctionExpression(funcExpr.Function, args);
                        }
                    }
                }
                // Leaves that are not references, and references outside the affected columns,
                // come back as the same instance.
                return expr;
            }
        }
    }
}
