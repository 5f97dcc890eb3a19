/*
 * Propagates changes over a rectangle of a sheet to its calculation state, resolves names to
 * references and forwards formula setting. Range walks use the sparse stores cellBounds,
 * CellExpressions, dirtyRows, columnBounds, rowFormulas2 and columnFormulas2, so only populated
 * positions are visited. The Collect methods pass true to the state getters and so create cell,
 * row or column state before handing it to CalcSettingsStore for dirty marking. Every other walk
 * passes false and touches only state that already exists. Range changes end by notifying
 * PendingChanges when it is set. The formula setters form a chain of overloads that fills in
 * defaults and ends in MarkExpressionDependents.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// This class maintains data for a model.
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IChangeRangeInfo
    {
        /// <summary>
        /// Registers and/or invalidates dependents of existing cell, row and column calc state
        /// inside a rectangle, then reports the rectangle to PendingChanges. A row or column of -1
        /// selects whole columns or whole rows, which gives four branches. Any other negative value
        /// matches no branch, so nothing happens. When both flags are false nothing happens either.
        /// </summary>
        private void ApplyRangeChange(int row, int column, int rows, int columns, bool registerDependents, bool invalidate)
        {
            if ((registerDependents || invalidate))
            {
                // Bounded case. For example, row 2, column 3, rows 2, columns 1 covers cells (2,3)
                // and (3,3).
                if ((0 <= row) && (0 <= column))
                {
                    // Visits only the populated cells of cellBounds row by row. GetCellState is
                    // called with false, so a position without state is skipped and no state is
                    // created.
                    int key = cellBounds.GetNextRowFrom(row);
                    while ((key != -1) && (key < row + rows))
                    {
                        int key2 = cellBounds.GetNextColumn(key, column);
                        // The column cursor stops at the first populated column at or beyond
                        // column + columns. The row cursor stops the same way at row + rows.
                        while ((key2 != -1) && (key2 < column + columns))
                        {
                            CellCalc entry = GetCellState(key, key2, false);
                            if (entry != null)
                            {
                                // Both flags may be set, in which case the same entry gets
                                // RegisterDependents before InvalidateDependents.
                                if (registerDependents)
                                {
                                    entry.RegisterDependents();
                                }
                                if (invalidate)
                                {
                                    entry.InvalidateDependents();
                                }
                            }
                            key2 = cellBounds.GetNextColumnAtOrAfter(key, key2);
                        }
                        key = cellBounds.GetNextRow(key);
                    }
                    // Row state is found through the sparse dirtyRows index. Each column of the
                    // range is passed one at a time, so column 3 with columns 2 calls the row
                    // entry for columns 3 and 4.
                    int num3 = this.dirtyRows.NextIndexInclusive(row);
                    while ((num3 != -1) && (num3 < row + rows))
                    {
                        RowCalc entry2 = GetRowState(num3, false);
                        if (entry2 != null)
                        {
                            for (int num4 = column; num4 < column + columns; num4++)
                            {
                                if (registerDependents)
                                {
                                    entry2.MarkAllDirty(num4);
                                }
                                if (invalidate)
                                {
                                    entry2.Invalidate(num4);
                                }
                            }
                        }
                        num3 = this.dirtyRows.NextNonNullIndexOf(num3);
                    }
                    // Column state is passed each row of the range, so row 5 with rows 2 calls
                    // each column entry for rows 5 and 6.
                    int num5 = this.columnBounds.NextIndexInclusive(column);
                    while ((num5 != -1) && (num5 < column + columns))
                    {
                        ColumnCalc entry3 = GetColumnState(num5, false);
                        if (entry3 != null)
                        {
                            for (int num6 = row; num6 < row + rows; num6++)
                            {
                                if (registerDependents)
                                {
                                    entry3.RegisterDependents(num6);
                                }
                                if (invalidate)
                                {
                                    entry3.NotifyColumnShift(num6);
                                }
                            }
                        }
                        num5 = this.columnBounds.NextNonNullIndexOf(num5);
                    }
                    // PendingChanges is optional. When both flags are set, DetachRange runs before
                    // NotifyRangeChanged.
                    if ((this.PendingChanges != null))
                    {
                        if (registerDependents)
                        {
                            this.PendingChanges.DetachRange(row, column, rows, columns);
                        }
                        if (invalidate)
                        {
                            this.PendingChanges.NotifyRangeChanged(row, column, rows, columns);
                            return;
                        }
                    }
                }
                else if ((0 <= row) && (column == -1))
                {
                    // Whole-row case, where column is -1. Cells are scanned from column 0 up to,
                    // but not including, columnCount2.
                    int num7 = cellBounds.GetNextRowFrom(row);
                    while ((num7 != -1) && (num7 < row + rows))
                    {
                        int key = cellBounds.GetNextColumn(num7, 0);
                        while ((key != -1) && (key < this.columnCount2))
                        {
                            CellCalc entry = GetCellState(num7, key, false);
                            if ((entry != null))
                            {
                                if (registerDependents)
                                {
                                    entry.RegisterDependents();
                                }
                                if (invalidate)
                                {
                                    entry.InvalidateDependents();
                                }
                            }
                            key = cellBounds.GetNextColumnAtOrAfter(num7, key);
                        }
                        num7 = cellBounds.GetNextRow(num7);
                    }
                    // Row entries receive -1 in place of a column index, so a single call covers
                    // every column of the row.
                    int num9 = this.dirtyRows.NextIndexInclusive(row);
                    while ((num9 != -1) && (num9 < row + rows))
                    {
                        RowCalc entry2 = this.GetRowState(num9, false);
                        if (entry2 != null)
                        {
                            if (registerDependents)
                            {
                                entry2.MarkAllDirty(-1);
                            }
                            if (invalidate)
                            {
                                entry2.Invalidate(-1);
                            }
                        }
                        num9 = this.dirtyRows.NextNonNullIndexOf(num9);
                    }
                    // Every existing column state from 0 up to columnCount2 is visited, because
                    // whole rows cross every column. Registration here goes through
                    // NotifyColumnShiftAll(-1, true) rather than RegisterDependents.
                    int num10 = this.columnBounds.NextIndexInclusive(0);
                    while ((num10 != -1) && (num10 < this.columnCount2))
                    {
                        ColumnCalc entry3 = this.GetColumnState(num10, false);
                        if ((entry3 != null))
                        {
                            if (registerDependents)
                            {
                                entry3.NotifyColumnShiftAll(-1, true);
                            }
                            if (invalidate)
                            {
                                entry3.NotifyColumnShift(-1);
                            }
                        }
                        num10 = this.columnBounds.NextNonNullIndexOf(num10);
                    }
                    if ((this.PendingChanges != null))
                    {
                        if (registerDependents)
                        {
                            // The arguments are forwarded unchanged, so PendingChanges receives
                            // column -1 together with the columns value as passed.
                            this.PendingChanges.DetachRange(row, column, rows, columns);
                        }
                        if (invalidate)
                        {
                            this.PendingChanges.NotifyRangeChanged(row, column, rows, columns);
                            return;
                        }
                    }
                }
                else if ((row == -1) && (0 <= column))
                {
                    // Whole-column case, where row is -1. Every populated row from 0 up to
                    // rowCount2 is scanned, limited to the selected columns.
                    int num11 = cellBounds.GetNextRowFrom(0);
                    while ((num11 != -1) && (num11 < this.rowCount2))
                    {
                        int key = cellBounds.GetNextColumn(num11, column);
                        while ((key != -1) && (key < column + columns))
                        {
                            CellCalc entry = GetCellState(num11, key, false);
                            if ((entry != null))
                            {
                                if (registerDependents)
                                {
                                    entry.RegisterDependents();
                                }
                                if (invalidate)
                                {
                                    entry.InvalidateDependents();
                                }
                            }
                            key = cellBounds.GetNextColumnAtOrAfter(num11, key);
                        }
                        num11 = cellBounds.GetNextRow(num11);
                    }
                    // In this branch column state is handled before row state, and each column
                    // entry receives -1 in place of a row.
                    int num14 = this.columnBounds.NextIndexInclusive(column);
                    while ((num14 != -1) && (num14 < column + columns))
                    {
                        ColumnCalc entry3 = this.GetColumnState(num14, false);
                        if ((entry3 != null))
                        {
                            if (registerDependents)
                            {
                                entry3.RegisterDependents(-1);
                            }
                            if (invalidate)
                            {
                                entry3.NotifyColumnShift(-1);
                            }
                        }
                        num14 = this.columnBounds.NextNonNullIndexOf(num14);
                    }
                    // In this case registering dependents updates row state through InvalidateRows;
                    // the invalidate flag invalidates row state for each column of the range.
                    int num12 = this.dirtyRows.NextIndexInclusive(0);
                    while ((num12 != -1) && (num12 < this.rowCount2))
                    {
                        RowCalc entry2 = this.GetRowState(num12, false);
                        if ((entry2 != null))
                        {
                            if (registerDependents)
                            {
                                entry2.InvalidateRows(-1, true);
                            }
                            if (invalidate)
                            {
                                for (int num13 = column; num13 < column + columns; num13++)
                                {
                                    entry2.Invalidate(num13);
                                }
                            }
                        }
                        num12 = this.dirtyRows.NextNonNullIndexOf(num12);
                    }
                    if ((this.PendingChanges != null))
                    {
                        if (registerDependents)
                        {
                            this.PendingChanges.DetachRange(row, column, rows, columns);
                        }
                        if (invalidate)
                        {
                            this.PendingChanges.NotifyRangeChanged(row, column, rows, columns);
                            return;
                        }
                    }
                }
                else if ((row == -1) && (column == -1))
                {
                    // Whole-sheet case. Cell, row and column walks are bounded only by rowCount2
                    // and columnCount2, and every row and column entry receives -1.
                    int num10 = cellBounds.GetNextRowFrom(0);
                    while ((num10 != -1) && (num10 < this.rowCount2))
                    {
                        int key = cellBounds.GetNextColumn(num10, 0);
                        while ((key != -1) && (key < this.columnCount2))
                        {
                            CellCalc entry = GetCellState(num10, key, false);
                            if ((entry != null))
                            {
                                if (registerDependents)
                                {
                                    entry.RegisterDependents();
                                }
                                if (invalidate)
                                {
                                    entry.InvalidateDependents();
                                }
                            }
                            key = cellBounds.GetNextColumnAtOrAfter(num10, key);
                        }
                        num10 = cellBounds.GetNextRow(num10);
                    }
                    // Row entries get -1 for all columns, as in the whole-row branch.
                    int num11 = this.dirtyRows.NextIndexInclusive(0);
                    while ((num11 != -1) && (num11 < this.rowCount2))
                    {
                        RowCalc entry2 = this.GetRowState(num11, false);
                        if (entry2 != null)
                        {
                            if (registerDependents)
                            {
                                entry2.MarkAllDirty(-1);
                            }
                            if (invalidate)
                            {
                                entry2.Invalidate(-1);
                            }
                        }
                        num11 = this.dirtyRows.NextNonNullIndexOf(num11);
                    }
                    // Column entries get -1 for all rows, as in the whole-column branch.
                    int num12 = this.columnBounds.NextIndexInclusive(0);
                    while ((num12 != -1) && (num12 < this.columnCount2))
                    {
                        ColumnCalc entry3 = this.GetColumnState(num12, false);
                        if ((entry3 != null))
                        {
                            if (registerDependents)
                            {
                                entry3.RegisterDependents(-1);
                            }
                            if (invalidate)
                            {
                                entry3.NotifyColumnShift(-1);
                            }
                        }
                        num12 = this.columnBounds.NextNonNullIndexOf(num12);
                    }
                    if ((this.PendingChanges != null))
                    {
                        if (registerDependents)
                        {
                            this.PendingChanges.DetachRange(row, column, rows, columns);
                        }
                        if (invalidate)
                        {
                            this.PendingChanges.NotifyRangeChanged(row, column, rows, columns);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gathers every cell in the rectangle whose value comes from a formula and queues it in
        /// CalcSettingsStore as dirty. Sources are cell expressions, row formulas and column
        /// formulas, checked in that order. There is no -1 expansion here, so the bounds are used
        /// as given.
        /// </summary>
        internal void CollectRangeCells(int row, int column, int rows, int columns)
        {
            int key = CellExpressions.GetNextRowFrom(row);
            while ((key != -1) && (key < row + rows))
            {
                int key2 = CellExpressions.GetNextColumn(key, column);
                while ((key2 != -1) && (key2 < column + columns))
                {
                    // Only positions holding a cell expression are queued.
                    if (CellExpressions[key, key2] != null)
                    {
                        // Passing true creates the cell state when it is missing, so MarkDirtyCell
                        // always receives an entry.
                        CellCalc entry = GetCellState(key, key2, true);
                        this.CalcSettingsStore.MarkDirtyCell(entry);
                    }
                    key2 = CellExpressions.GetNextColumnAtOrAfter(key, key2);
                }
                key = CellExpressions.GetNextRow(key);
            }
            // A row formula applies to every column of the range. For example, a row formula on
            // row 5 with column 1 and columns 2 queues cells (5,1) and (5,2), even where those
            // cells have no expression of their own.
            int index = this.rowFormulas2.NextIndexInclusive(row);
            while ((index != -1) && (index < row + rows))
            {
                if (this.rowFormulas2[index] != null)
                {
                    for (int i = column; i < column + columns; i++)
                    {
                        CellCalc entry = GetCellState(index, i, true);
                        this.CalcSettingsStore.MarkDirtyCell(entry);
                    }
                }
                index = this.rowFormulas2.NextNonNullIndexOf(index);
            }
            // Column formulas cover every row of the range. A cell reached through more than one
            // source is passed to MarkDirtyCell once per source.
            int num4 = this.columnFormulas2.NextIndexInclusive(column);
            while ((num4 != -1) && (num4 < (column + columns)))
            {
                if (this.columnFormulas2[num4] != null)
                {
                    for (int j = row; j < (row + rows); j++)
                    {
                        CellCalc entry = GetCellState(j, num4, true);
                        this.CalcSettingsStore.MarkDirtyCell(entry);
                    }
                }
                num4 = this.columnFormulas2.NextNonNullIndexOf(num4);
            }
        }

        /// <summary>
        /// Queues the row state of each row in the span that has a row formula, creating that state
        /// when missing.
        /// </summary>
        internal void CollectRows(int row, int rows)
        {
            int index = this.rowFormulas2.NextIndexInclusive(row);
            while ((index != -1) && (index < (row + rows)))
            {
                if (this.rowFormulas2[index] != null)
                {
                    RowCalc entry = GetRowState(index, true);
                    this.CalcSettingsStore.MarkDirtyRow(entry);
                }
                index = this.rowFormulas2.NextNonNullIndexOf(index);
            }
        }

        /// <summary>
        /// Queues the column state of each column in the span that has a column formula, creating
        /// that state when missing.
        /// </summary>
        internal void CollectColumns(int column, int columns)
        {
            int index = this.columnFormulas2.NextIndexInclusive(column);
            while ((index != -1) && (index < (column + columns)))
            {
                if (this.columnFormulas2[index] != null)
                {
                    ColumnCalc entry = GetColumnState(index, true);
                    this.CalcSettingsStore.MarkDirtyColumn(entry);
                }
                index = this.columnFormulas2.NextNonNullIndexOf(index);
            }
        }

        /// <summary>
        /// Invalidation-only counterpart of the bounded branch of ApplyRangeChange. It visits
        /// column state first, then row state, then cell state, and ends with the PendingChanges
        /// notice. It has no -1 handling, so the bounds are used as given.
        /// </summary>
        private void ResetRange(int row, int column, int rows, int columns)
        {
            int index = this.columnBounds.NextIndexInclusive(column);
            while ((index != -1) && (index < (column + columns)))
            {
                ColumnCalc entry = this.GetColumnState(index, false);
                if (entry != null)
                {
                    for (int j = row; j < (row + rows); j++)
                    {
                        // Each row of the range is passed to the column entry, so row 5 with rows
                        // 2 notifies for rows 5 and 6.
                        entry.NotifyColumnShift(j);
                    }
                }
                index = this.columnBounds.NextNonNullIndexOf(index);
            }
            index = this.dirtyRows.NextIndexInclusive(row);
            while ((index != -1) && (index < (row + rows)))
            {
                RowCalc entry = GetRowState(index, false);
                if (entry != null)
                {
                    for (int i = column; i < (column + columns); i++)
                    {
                        entry.Invalidate(i);
                    }
                }
                index = this.dirtyRows.NextNonNullIndexOf(index);
            }
            int key = cellBounds.GetNextRowFrom(row);
            while ((key != -1) && (key < row + rows))
            {
                int key2 = cellBounds.GetNextColumn(key, column);
                while ((key2 != -1) && (key2 < column + columns))
                {
                    CellCalc entry = GetCellState(key, key2, false);
                    if (entry != null)
                    {
                        // Existing cells in the range invalidate their dependents. No state is
                        // created here.
                        entry.InvalidateDependents();
                    }
                    key2 = cellBounds.GetNextColumnAtOrAfter(key, key2);
                }
                key = cellBounds.GetNextRow(key);
            }
            if ((this.PendingChanges != null))
            {
                this.PendingChanges.NotifyRangeChanged(row, column, rows, columns);
            }
        }

        /// <summary>
        /// Iteration covers the span only. For row 5 and rows 2 this covers rows 5 and 6.
        /// </summary>
        private void ResetRows(int row, int rows)
        {
            // Loops over every index rather than a sparse index, so the cost grows with rows even
            // where no row state exists. Invalidate(-1) covers all columns of the row.
            for (int i = row; i < (row + rows); i++)
            {
                RowCalc entry = GetRowState(i, false);
                if (entry != null)
                {
                    (entry).Invalidate(-1);
                }
            }
        }

        /// <summary>
        /// As in ResetRows, every column from column up to column + columns is notified.
        /// </summary>
        private void ResetColumns(int column, int columns)
        {
            // Dense loop as in ResetRows. NotifyColumnShift(-1) covers all rows of the column.
            for (int i = column; i < (column + columns); i++)
            {
                ColumnCalc entry = this.GetColumnState(i, false);
                if (entry != null)
                {
                    (entry).NotifyColumnShift(-1);
                }
            }
        }

        /// <summary>
        /// Locks the calc state of every existing cell in a rectangle. A row or column of -1
        /// expands to the whole sheet dimension.
        /// </summary>
        internal void LockRange(int row, int column, int rows, int columns)
        {
            // The expansion uses RowCount and ColumnCount, while ApplyRangeChange bounds its
            // whole-row and whole-column scans by rowCount2 and columnCount2.
            if ((row == -1))
            {
                row = 0;
                rows = this.RowCount;
            }
            if ((column == -1))
            {
                column = 0;
                columns = this.ColumnCount;
            }
            // Iteration is dense over rows × columns. For example, column 2 with columns 1 and row
            // -1 on a 1000-row sheet performs 1000 lookups.
            for (int i = row; i < (row + rows); i++)
            {
                for (int j = column; j < (column + columns); j++)
                {
                    // Passing false means cells without state are skipped rather than created.
                    CellCalc entry2 = GetCellState(i, j, false);
                    if (entry2 != null)
                    {
                        entry2.Lock();
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of LockRange that unlocks the same cells. It uses the same -1 expansion so
        /// that the calls pair up over the same area.
        /// </summary>
        internal void UnlockRange(int row, int column, int rows, int columns)
        {
            if ((row == -1))
            {
                row = 0;
                rows = this.RowCount;
            }
            if ((column == -1))
            {
                column = 0;
                columns = this.ColumnCount;
            }
            // Dense iteration over the expanded rectangle. Only existing cell states are unlocked,
            // and none are created.
            for (int i = row; i < (row + rows); i++)
            {
                for (int j = column; j < (column + columns); j++)
                {
                    CellCalc entry2 = GetCellState(i, j, false);
                    if (entry2 != null)
                    {
                        entry2.Unlock();
                    }
                }
            }
        }

        /// <summary>
        /// Classifies a range as large when it spans more than 127 cells, or more than 127 columns
        /// or rows in the whole-row and whole-column cases.
        /// </summary>
        private bool IsLargeRange(int row, int column, int rows, int columns)
        {
            // The row check comes first. When both row and column are -1, the result depends only
            // on columns.
            if (row == -1)
            {
                return (columns > 127);
            }
            if (column == -1)
            {
                return (rows > 127);
            }
            // For example, 10 × 13 = 130 is large, 8 × 16 = 128 is large, and a 127-cell range is
            // not.
            return ((rows * columns) > 127);
        }

        /// <summary>
        /// Follows name expressions until they reach a cell or range reference and returns that
        /// reference. It returns null when a name is undefined, when the chain revisits a name
        /// already being resolved, or when the chain ends in some other kind of expression.
        /// bindingQueue holds the names currently being resolved on the recursion path.
        /// </summary>
        private Expression ResolveExpression(Expression expression)
        {
            // Plain and external cell or range references end the recursion and are returned
            // unchanged.
            if (((expression is CellExpression) || (expression is ExternalCellExpression) || (expression is RangeExpression)) ||
                (expression is ExternalRangeExpression))
            {
                return expression;
            }
            else if (expression is ExternalNameExpression)
            {
                ExternalNameExpression name = (ExternalNameExpression)expression;
                NameEntry entry = new NameEntry(name.Name, name.Source);

                // Cycle guard. A name entry already on the path yields null, and that null
                // propagates up the chain. Matching relies on how NameEntry compares its name and
                // source.
                if (bindingQueue.Contains(entry))
                    return null;
                bindingQueue.Add(entry);
                // When the source does not map to a sheet model, the entry is removed and the
                // result is null.
                DefaultSheetDataModel model = CalcSettingsStore.AsSheetModel(name.Source);
                if (model != null)
                {
                    // The name is looked up first in the scope of the source model, then in this
                    // model's custom names.
                    Expression target = model.GetModelScopeCustomName(name.Name);
                    if (target == null)
                        target = this.GetCustomName(name.Name);

                    if (target == null)
                    {
                        bindingQueue.Remove(entry);
                        return null;
                    }
                    else
                    {
                        // The entry is removed only after the nested resolution returns. It
                        // therefore blocks cycles during the recursion but does not block later,
                        // separate lookups of the same name.
                        Expression result = ResolveExpression(target);
                        bindingQueue.Remove(entry);
                        return result;
                    }
                }
                bindingQueue.Remove(entry);
                return null;
            }
            else if (expression is NameExpression)
            {
                NameExpression name = (NameExpression)expression;
                NameEntry s;

                Expression value = null;
                // Only the outermost call, with an empty queue, consults this model's own scope
                // first. Its entry is keyed with this model when the name is found there and with
                // a null source otherwise. Nested calls always use a null source and go straight
                // to GetCustomName.
                if (bindingQueue.Count == 0)
                {
                    value = this.GetModelScopeCustomName(name.Name);
                    if (value == null)
                        s = new NameEntry(name.Name, null);
                    else
                        s = new NameEntry(name.Name, this);
                }
                else
                    s = new NameEntry(name.Name, null);

                // For example, if name A is defined as B and B as A, resolving A adds A and then
                // resolves B. B adds B and resolves A, whose entry is already present, so null is
                // returned all the way up.
                if (bindingQueue.Contains(s))
                    return null;
                bindingQueue.Add(s);
                if (value == null)
                    value = this.GetCustomName(name.Name);

                if (value == null)
                {
                    bindingQueue.Remove(s);
                    return null;
                }
                else
                {
                    Expression rs = ResolveExpression(value);
                    bindingQueue.Remove(s);
                    return rs;
                }
            }
            // Any other expression type, such as a constant or function call, resolves to null.
            return null;
        }

        /// <summary>
        /// Entry point of the overload chain. Each step adds defaults: no link, no referring-cell
        /// or external-reference lists, and no user value.
        /// </summary>
        internal void SetFormulaExpression(int row, int column, Expression expression, bool parse)
        {
            SetFormulaExpression(row, column, null, expression, parse, null, null);
        }

        internal void SetFormulaExpression(int row, int column, CalcLink link, Expression expression, bool parse, List<CellRange> lstReferringCells, List<ExternalReferenceExpression> lstExternalReferences)
        {
            this.SetFormulaWithTag(row, column, link, expression, parse, lstReferringCells, lstExternalReferences, null);
        }

        internal void SetFormulaWithTag(int row, int column, CalcLink link, Expression expression, bool parse, List<CellRange> lstReferringCells, List<ExternalReferenceExpression> lstExternalReferences, object userValue)
        {
            // Passes -2 for newRow and newCol to the next overload.
            this.SetFormulaWithOptions(row, column, link, expression, parse, lstReferringCells, lstExternalReferences, userValue, -2, -2);
        }

        internal void SetFormulaWithOptions(int row, int column, CalcLink link, Expression expression, bool parse, List<CellRange> lstReferringCells, List<ExternalReferenceExpression> lstExternalReferences, object userValue, int newRow, int newCol)
        {
            this.SetFormulaFull(row, column, link, expression, parse, lstReferringCells, lstExternalReferences, userValue, newRow, newCol, false);
        }

        internal void SetFormulaFull(int row, int column, CalcLink link, Expression expression, bool parse, List<CellRange> lstReferringCells, List<ExternalReferenceExpression> lstExternalReferences, object userValue, int newRow, int newCol, bool hasOwnExpression)
        {
            // Every call through this chain reaches MarkExpressionDependents, with the two
            // trailing flags always false.
            this.MarkExpressionDependents(row, column, link, expression, parse, lstReferringCells, lstExternalReferences, userValue, newRow, newCol, hasOwnExpression, false, false);
        }
    }
}
