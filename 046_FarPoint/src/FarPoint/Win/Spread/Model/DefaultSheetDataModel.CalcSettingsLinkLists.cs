/*
 * Keeps the calculation bookkeeping shared by a set of attached sheet models: intrusive doubly
 * linked lists of dirty and pending cells, rows, columns and calc links, built from link fields on
 * the nodes themselves, plus the settings that steer recalculation. Mark and Add methods append at
 * a list's tail, and Unmark and Remove methods splice a node out. A node can sit on several lists
 * at once because each list uses its own pair of fields. Recalculate2 drains the span,
 * pending-range, row and column lists into the dirty cell list, evaluates cells in sweeps keyed on
 * LockCount, can iterate over what is left, then recalculates clean calc links. AdjustExpression
 * and ShiftFormulas rewrite row positions in names, cell, row and column formulas for a change of
 * count rows at index on one sheet.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    public partial class DefaultSheetDataModel :
        BaseSheetDataModel,
        IArraySupport,
        IChildModelSupport,
        IRangeSupport,
        IExpressionSupport,
        IExpressionSupport2,
        ICalculationSupport,
        IIterationSupport,
        ICustomFunctionSupport,
        ICustomFunctionSupport2,
        ICustomNameSupport3,
        ICustomNameSupport,
        ICustomNameSupport2,
        ISerializable,
        ICanSerializeXml,
        ISerializeSupport,
        ISerializeData,
        IUnboundRowSupport,
        ISuspendFormulaParsing,
        IEditableObjectSupport,
        IDataSourceSupport,
        INameSupport,
        INameSupport2,
        IItemTypeSupport,
        IOptimizedEnumerationSupport3,
        IOptimizedEnumerationSupport2,
        IOptimizedEnumerationSupport,
        IUnboundRowAddNewRowSupport,
        IClearDataSupport,
        IClearFormulasSupport,
        IImportState,
        IOptimizedEnumerationSupport5,
        IEnhancedCustomNameSupport2,
        IEnhancedCustomNameSupport,
        IOptimizedEnumerationSupport6,
        IOptimizedEnumerationSupport7,
        IErrorTextSupport,
        IObjectExpressionSupport,
        ICellValueQuery,
        ITableModelSupport,
        ISupportFindFormulaDependent,
        IFormulaParser,
        IDataSourceSupport1,
        IReceiveRowsVisibleStateChangedNotificationSupport,
        IChangeRangeInfo
    {
        internal partial class CalcSettings
        {
            /// <summary>
            /// Adds the model only once; a model already in sheets is skipped entirely, so its
            /// table names are not registered a second time. Each table's Name goes into ownNames
            /// with the table itself as the value.
            /// </summary>
            public void AttachModel(DefaultSheetDataModel model)
            {
                if (!this.sheets.Contains(model))
                {
                    this.sheets.Add(model);
                    // The cast cannot fail because the class implements ITableModelSupport. A null
                    // TableRangeManager means there are no tables to register.
                    var itable = (ITableModelSupport)model;
                    if (itable.TableRangeManager != null)
                    {
                        var hasTable = itable.TableRangeManager.GetTables();
                        if (hasTable != null && hasTable.Count > 0)
                        {
                            foreach (ITableRange table in itable.TableRangeManager.GetTables().Values)
                            {
                                ownNames.Add(table.Name, table);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Undoes AttachModel in three steps: it drops the model's table names from ownNames,
            /// unlinks each dirty cell, row and column belonging to the model, and only then
            /// removes the model from sheets. It does not check that the model was attached. The
            /// pending, span and ref lists are not scanned here, so any entries the model has on
            /// them stay.
            /// </summary>
            public void DetachModel(DefaultSheetDataModel model)
            {
                ITableModelSupport itable = model;
                if (itable.TableRangeManager != null)
                {
                    var hasTable = itable.TableRangeManager.GetTables();
                    if (hasTable != null && hasTable.Count > 0)
                    {
                        foreach (string name in hasTable.Keys)
                        {
                            ownNames.Remove(name);
                        }
                    }
                }

                // The next cell is saved in null_ before UnmarkDirtyCell runs, because unmarking
                // clears LeftCell and the walk would otherwise stop at the first removed cell.
                CellCalc null_ = null;
                for (CellCalc it = dirtyCellHead; it != null; it = null_)
                {
                    null_ = it.LeftCell;
                    if (it.SheetModel == model)
                    {
                        UnmarkDirtyCell(it);
                    }
                }
                // Same save-then-unlink walk over the dirty rows, which are chained forward
                // through Successor.
                RowCalc null1_ = null;
                for (RowCalc one = dirtyRowHead; one != null; one = null1_)
                {
                    null1_ = one.Successor;
                    if (one.Sheet == model)
                    {
                        UnmarkDirtyRow(one);
                    }
                }
                // Same walk over the dirty columns, which are chained forward through FirstColumn.
                ColumnCalc null2_ = null;
                for (ColumnCalc two = dirtyColHead; two != null; two = null2_)
                {
                    null2_ = two.FirstColumn;
                    if (two.SheetModel == model)
                    {
                        UnmarkDirtyColumn(two);
                    }
                }
                this.sheets.Remove(model);
            }

            /// <summary>
            /// Returns null for anything that is not a DefaultSheetDataModel, and AdjustExpression
            /// uses that null to leave such external references alone.
            /// </summary>
            public DefaultSheetDataModel AsSheetModel(object source)
            {
                return source as DefaultSheetDataModel;
            }

            /// <summary>
            /// Setting the style refreshes every DependentFormulaSet of every attached sheet,
            /// unless suspendDepth is above zero. In that case the new value is only stored.
            /// </summary>
            [System.ComponentModel.DefaultValue(ReferenceStyle.A1)]
            public ReferenceStyle ReferenceNotation
            {
                get
                {
                    return notationStyle;
                }
                set
                {
                    notationStyle = value;
                    if (suspendDepth == 0)
                    {
                        DefaultSheetDataModel model;
                        foreach (DefaultSheetDataModel item in sheets)
                        {
                            model = item;
                            foreach (DependentFormulaSet name in model.expressionConsumers.Values)
                            {
                                name.Refresh();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Only a real change does anything. Switching from false to true runs Recalculate2 at
            /// once, so the queued dirty lists are processed. Switching to false only stores the
            /// flag.
            /// </summary>
            [System.ComponentModel.DefaultValue(true)]
            public bool AutoCalculate
            {
                get
                {
                    return autoCalculate;
                }
                set
                {
                    if (autoCalculate != value)
                    {
                        autoCalculate = value;
                        if (autoCalculate) Recalculate2();
                    }
                }
            }

            /// <summary>
            /// Reads and writes iterationEnabled, which turns on the iterative pass at the end of
            /// Recalculate2 for cells still left on the dirty list.
            /// </summary>
            [System.ComponentModel.DefaultValue(false)]
            public bool IsBatchUpdate
            {
                get
                {
                    return iterationEnabled;
                }
                set
                {
                    iterationEnabled = value;
                }
            }

            /// <summary>
            /// The accepted range is 1 through 32767 inclusive. For example, 0 or 32768 throws
            /// ArgumentOutOfRangeException and the old value is kept.
            /// </summary>
            [System.ComponentModel.DefaultValue(1)]
            public int MaxIterations
            {
                get
                {
                    return maxIterations;
                }
                set
                {
                    if (value < 1 || 32767 < value) throw new ArgumentOutOfRangeException();
                    maxIterations = value;
                }
            }

            /// <summary>
            /// Any non-negative value is accepted. With 0, every change counts as reaching the
            /// threshold, so the iterative pass in Recalculate2 always runs all MaxIterations
            /// passes.
            /// </summary>
            [System.ComponentModel.DefaultValue(0.001)]
            public double IterationThreshold
            {
                get
                {
                    return iterationThreshold;
                }
                set
                {
                    if (value < 0) throw new ArgumentOutOfRangeException();
                    iterationThreshold = value;
                }
            }

            #region Managing dirty cell list

            /// <summary>
            /// The dirty cell list runs from dirtyCellHead to dirtyCellTail, forward through
            /// LeftCell, with RightCell pointing back toward the head. A cell is listed if it has a
            /// RightCell or is the head. This test relies on unlinked cells having both fields
            /// null, which UnmarkDirtyCell restores.
            /// </summary>
            internal bool IsDirtyCell(CellCalc cell)
            {
                return cell.RightCell != null || cell == dirtyCellHead;
            }

            /// <summary>
            /// Appends at the tail, so cells are visited in the order they were marked. Null cells,
            /// cells already listed and cells at or past their sheet's RowCount or ColumnCount are
            /// ignored; for example, row 10 on a 10-row sheet is not added.
            /// </summary>
            internal void MarkDirtyCell(CellCalc cell)
            {
                if (cell != null && !IsDirtyCell(cell) && cell.Row < cell.SheetModel.RowCount && cell.Column < cell.SheetModel.ColumnCount)
                {
                    if (dirtyCellTail != null) dirtyCellTail.LeftCell = cell;
                    else dirtyCellHead = cell;
                    cell.RightCell = dirtyCellTail;
                    cell.LeftCell = null;
                    dirtyCellTail = cell;
                }
            }

            /// <summary>
            /// Splices the cell out in constant time: its back neighbour takes over its forward
            /// neighbour and the other way round, and the head or tail moves when the cell was at
            /// an end. A cell that is not listed is left alone. Clearing both fields afterwards is
            /// what makes IsDirtyCell report it as unlinked.
            /// </summary>
            internal void UnmarkDirtyCell(CellCalc cell)
            {
                if (IsDirtyCell(cell))
                {
                    CellCalc header = cell.RightCell;
                    CellCalc footer = cell.LeftCell;

                    if (header != null) header.LeftCell = footer;
                    else dirtyCellHead = footer;
                    if (footer != null) footer.RightCell = header;
                    else dirtyCellTail = header;

                    cell.RightCell = null;
                    cell.LeftCell = null;
                }
            }

            #endregion

            #region Managing reference list

            /// <summary>
            /// The ref list runs from refHead to refTail, with UpLink as the forward pointer and
            /// DownLink as the back pointer. It uses the same head-or-back-pointer membership test
            /// as IsDirtyCell.
            /// </summary>
            internal bool IsRefLinked(CalcLink link)
            {
                return (link.DownLink != null || link == refHead);
            }

            /// <summary>
            /// Appends like MarkDirtyCell but makes no range test; only null links and links
            /// already on the list are skipped.
            /// </summary>
            internal void AddRef(CalcLink link)
            {
                if (link != null && !IsRefLinked(link))
                {
                    if (refTail != null) refTail.UpLink = link;
                    else refHead = link;
                    link.DownLink = refTail;
                    link.UpLink = null;
                    refTail = link;
                }
            }

            /// <summary>
            /// Same constant-time splice as UnmarkDirtyCell, on the DownLink and UpLink pair.
            /// </summary>
            internal void RemoveRef(CalcLink link)
            {
                if (IsRefLinked(link))
                {
                    CalcLink header = link.DownLink;
                    CalcLink footer = link.UpLink;

                    if (header != null) header.UpLink = footer;
                    else refHead = footer;
                    if (footer != null) footer.DownLink = header;
                    else refTail = header;

                    link.DownLink = null;
                    link.UpLink = null;
                }
            }

            #endregion

            #region Managing calculation record lists for each direction

            /// <summary>
            /// The range list runs from pendingLinks to rangeTail, with Previous pointing toward
            /// the tail and Next toward the head. A link is listed if it has a Next or is
            /// pendingLinks.
            /// </summary>
            internal bool IsRangeLinked(CalcLink link)
            {
                return (link.Next != null || link == pendingLinks);
            }

            internal void AddRange(CalcLink link)
            {
                if (link != null && !IsRangeLinked(link))
                {
                    if (rangeTail != null) rangeTail.Previous = link;
                    else pendingLinks = link;
                    link.Next = rangeTail;
                    link.Previous = null;
                    rangeTail = link;
                }
            }

            /// <summary>
            /// Because these link fields belong to the CalcLink, the same link can also be on the
            /// ref list and the pending range list at the same time.
            /// </summary>
            internal void RemoveRange(CalcLink link)
            {
                if (IsRangeLinked(link))
                {
                    CalcLink header = link.Next;
                    CalcLink footer = link.Previous;

                    if (header != null) header.Previous = footer;
                    else pendingLinks = footer;
                    if (footer != null) footer.Next = header;
                    else rangeTail = header;

                    link.Next = null;
                    link.Previous = null;
                }
            }

            /// <summary>
            /// The dirty row list runs from dirtyRowHead to dirtyRowTail, forward through Successor
            /// and back through Predecessor.
            /// </summary>
            internal bool IsDirtyRowLinked(RowCalc row)
            {
                return (row.Predecessor != null || row == dirtyRowHead);
            }

            /// <summary>
            /// Appends only rows whose RowIndex is below the sheet's RowCount. Recalculate2 later
            /// expands each listed row into one dirty cell per column.
            /// </summary>
            internal void MarkDirtyRow(RowCalc row)
            {
                if (row != null && !IsDirtyRowLinked(row) && row.RowIndex < (row.Sheet).RowCount)
                {
                    if (dirtyRowTail != null) dirtyRowTail.Successor = row;
                    else dirtyRowHead = row;
                    row.Predecessor = dirtyRowTail;
                    row.Successor = null;
                    dirtyRowTail = row;
                }
            }

            internal void UnmarkDirtyRow(RowCalc row)
            {
                if (IsDirtyRowLinked(row))
                {
                    RowCalc header = row.Predecessor;
                    RowCalc footer = row.Successor;

                    if (header != null) header.Successor = footer;
                    else dirtyRowHead = footer;
                    if (footer != null) footer.Predecessor = header;
                    else dirtyRowTail = header;

                    row.Predecessor = null;
                    row.Successor = null;
                }
            }

            /// <summary>
            /// The dirty column list runs from dirtyColHead to dirtyColTail, with FirstColumn as
            /// the forward pointer and LastColumn as the back pointer.
            /// </summary>
            internal bool IsDirtyColumnLinked(ColumnCalc column)
            {
                return (column.LastColumn != null || column == dirtyColHead);
            }

            /// <summary>
            /// Appends only columns whose Column is below the sheet's ColumnCount. Recalculate2
            /// later expands each listed column into one dirty cell per row.
            /// </summary>
            internal void MarkDirtyColumn(ColumnCalc column)
            {
                if (column != null && !IsDirtyColumnLinked(column) && column.Column < (column.SheetModel).ColumnCount)
                {
                    if (dirtyColTail != null) dirtyColTail.FirstColumn = column;
                    else dirtyColHead = column;
                    column.LastColumn = dirtyColTail;
                    column.FirstColumn = null;
                    dirtyColTail = column;
                }
            }

            internal void UnmarkDirtyColumn(ColumnCalc column)
            {
                if (IsDirtyColumnLinked(column))
                {
                    ColumnCalc header = column.LastColumn;
                    ColumnCalc footer = column.FirstColumn;

                    if (header != null) header.FirstColumn = footer;
                    else dirtyColHead = footer;
                    if (footer != null) footer.LastColumn = header;
                    else dirtyColTail = header;

                    column.LastColumn = null;
                    column.FirstColumn = null;
                }
            }

            /// <summary>
            /// The pending cell list runs from cellFixups to pendingCellTail, forward through
            /// UpCell and back through DownCell. ShiftFormulas drains it.
            /// </summary>
            internal bool IsPendingCellLinked(CellCalc cell)
            {
                return (cell.DownCell != null || cell == cellFixups);
            }

            /// <summary>
            /// Uses the same bounds rule as MarkDirtyCell. Because UpCell and DownCell are separate
            /// from LeftCell and RightCell, one cell can be dirty and pending at the same time.
            /// </summary>
            internal void AddPendingCell(CellCalc cell)
            {
                if (cell != null && !IsPendingCellLinked(cell) && cell.Row < (cell.SheetModel).RowCount && cell.Column < (cell.SheetModel).ColumnCount)
                {
                    if (pendingCellTail != null) pendingCellTail.UpCell = cell;
                    else cellFixups = cell;
                    cell.DownCell = pendingCellTail;
                    cell.UpCell = null;
                    pendingCellTail = cell;
                }
            }

            internal void RemovePendingCell(CellCalc cell)
            {
                if (IsPendingCellLinked(cell))
                {
                    CellCalc header = cell.DownCell;
                    CellCalc footer = cell.UpCell;

                    if (header != null) header.UpCell = footer;
                    else cellFixups = footer;
                    if (footer != null) footer.DownCell = header;
                    else pendingCellTail = header;

                    cell.DownCell = null;
                    cell.UpCell = null;
                }
            }

            /// <summary>
            /// The pending row list runs from dirtyRows to pendingRowTail, forward through Previous
            /// and back through Next. It is a different list from the one headed by dirtyRowHead,
            /// and ShiftFormulas drains it.
            /// </summary>
            internal bool IsPendingRowLinked(RowCalc row)
            {
                return (row.Next != null || row == dirtyRows);
            }

            /// <summary>
            /// Appends only rows whose RowIndex is below the sheet's RowCount.
            /// </summary>
            internal void AddPendingRow(RowCalc row)
            {
                if (row != null && !IsPendingRowLinked(row) && row.RowIndex < (row.Sheet).RowCount)
                {
                    if (pendingRowTail != null) pendingRowTail.Previous = row;
                    else dirtyRows = row;
                    row.Next = pendingRowTail;
                    row.Previous = null;
                    pendingRowTail = row;
                }
            }

            internal void RemovePendingRow(RowCalc row)
            {
                if (IsPendingRowLinked(row))
                {
                    RowCalc header = row.Next;
                    RowCalc footer = row.Previous;

                    if (header != null) header.Previous = footer;
                    else dirtyRows = footer;
                    if (footer != null) footer.Next = header;
                    else pendingRowTail = header;

                    row.Next = null;
                    row.Previous = null;
                }
            }

            /// <summary>
            /// The pending column list runs from columnFixups to pendingColTail, forward through
            /// NextColumn and back through PrevColumn. ShiftFormulas drains it.
            /// </summary>
            internal bool IsPendingColumnLinked(ColumnCalc column)
            {
                return (column.PrevColumn != null || column == columnFixups);
            }

            internal void AddPendingColumn(ColumnCalc column)
            {
                if (column != null && !IsPendingColumnLinked(column) && column.Column < (column.SheetModel).ColumnCount)
                {
                    if (pendingColTail != null) pendingColTail.NextColumn = column;
                    else columnFixups = column;
                    column.PrevColumn = pendingColTail;
                    column.NextColumn = null;
                    pendingColTail = column;
                }
            }

            internal void RemovePendingColumn(ColumnCalc column)
            {
                if (IsPendingColumnLinked(column))
                {
                    ColumnCalc header = column.PrevColumn;
                    ColumnCalc footer = column.NextColumn;

                    if (header != null) header.NextColumn = footer;
                    else columnFixups = footer;
                    if (footer != null) footer.PrevColumn = header;
                    else pendingColTail = header;

                    column.PrevColumn = null;
                    column.NextColumn = null;
                }
            }

            /// <summary>
            /// The span list runs from cellSpanHead to cellSpanTail, forward through FirstCell and
            /// back through LastCell. Recalculate2 moves each entry onto the dirty cell list.
            /// </summary>
            internal bool IsSpanLinked(CellCalc cell)
            {
                return (cell.LastCell != null || cell == cellSpanHead);
            }

            internal void AddSpan(CellCalc cell)
            {
                if (cell != null && !IsSpanLinked(cell) && cell.Row < (cell.SheetModel).RowCount && cell.Column < (cell.SheetModel).ColumnCount)
                {
                    if (cellSpanTail != null) cellSpanTail.FirstCell = cell;
                    else cellSpanHead = cell;
                    cell.LastCell = cellSpanTail;
                    cell.FirstCell = null;
                    cellSpanTail = cell;
                }
            }

            internal void RemoveSpan(CellCalc cell)
            {
                if (IsSpanLinked(cell))
                {
                    CellCalc header = cell.LastCell;
                    CellCalc footer = cell.FirstCell;

                    if (header != null) header.FirstCell = footer;
                    else cellSpanHead = footer;
                    if (footer != null) footer.LastCell = header;
                    else cellSpanTail = header;

                    cell.LastCell = null;
                    cell.FirstCell = null;
                }
            }

            /// <summary>
            /// The pending range list runs from pendingRangeHead to pendingRangeTail, forward
            /// through LeftLink and back through RightLink. Recalculate2 moves each entry onto the
            /// ref list.
            /// </summary>
            internal bool IsPendingRangeLinked(CalcLink link)
            {
                return (link.RightLink != null || link == pendingRangeHead);
            }

            internal void AddPendingRange(CalcLink link)
            {
                if (link != null && !IsPendingRangeLinked(link))
                {
                    if (pendingRangeTail != null) pendingRangeTail.LeftLink = link;
                    else pendingRangeHead = link;
                    link.RightLink = pendingRangeTail;
                    link.LeftLink = null;
                    pendingRangeTail = link;
                }
            }

            internal void RemovePendingRange(CalcLink link)
            {
                if (IsPendingRangeLinked(link))
                {
                    CalcLink header = link.RightLink;
                    CalcLink footer = link.LeftLink;

                    if (header != null) header.LeftLink = footer;
                    else pendingRangeHead = footer;
                    if (footer != null) footer.RightLink = header;
                    else pendingRangeTail = header;

                    link.RightLink = null;
                    link.LeftLink = null;
                }
            }

            #endregion

            #region Recalculation

            /// <summary>
            /// Each argument becomes a double only if it is a double, float, int, short, uint or
            /// ushort. Anything else, including null, strings, long and decimal, counts as 0. For
            /// example, 3 and 2.5 give 0.5, while "x" and 4 give 4.
            /// </summary>
            private static double GetDifference(object x, object y)
            {
                double v = 0, w = 0;
                if (x is double) v = (double)x;
                else if (x is float) v = (float)x;
                else if (x is int) v = (int)x;
                else if (x is short) v = (short)x;
                else if (x is uint) v = (uint)x;
                else if (x is ushort) v = (ushort)x;

                if (y is double) w = (double)y;
                else if (y is float) w = (float)y;
                else if (y is int) w = (int)y;
                else if (y is short) w = (short)y;
                else if (y is uint) w = (uint)y;
                else if (y is ushort) w = (ushort)y;

                return Math.Abs(w - v);
            }

            /// <summary>
            /// Empties nine of the lists at once by nulling their head and tail fields. The ref
            /// list (refHead, refTail) is left as it is. The link fields inside the former nodes
            /// are not cleared, so those nodes still hold their old neighbours.
            /// </summary>
            public void ClearLists()
            {
                pendingRangeHead = null;
                pendingRangeTail = null;
                cellSpanHead = null;
                cellSpanTail = null;
                cellFixups = null;
                pendingCellTail = null;
                dirtyRows = null;
                pendingRowTail = null;
                columnFixups = null;
                pendingColTail = null;
                dirtyCellHead = null;
                dirtyCellTail = null;
                dirtyRowHead = null;
                dirtyRowTail = null;
                dirtyColHead = null;
                dirtyColTail = null;
                pendingLinks = null;
                rangeTail = null;
            }

            /// <summary>
            /// Runs one recalculation over the shared lists. It gathers every dirty cell, sets up
            /// LockCount, evaluates cells whose count is zero in repeated sweeps, can iterate over
            /// the rest, and then recalculates the calc links on the ref list.
            /// </summary>
            public void Recalculate2()
            {
                // While calcEnabled is true the method returns before touching any list, so all
                // queued state waits for a later call.
                if (calcEnabled) return;
                CellCalc footer = null;
                bool flg;

                // Span entries become dirty cells. RemoveSpan runs even when MarkDirtyCell skipped
                // the cell for being out of bounds or already dirty, so this loop always ends.
                while (cellSpanHead != null)
                {
                    MarkDirtyCell(cellSpanHead);
                    RemoveSpan(cellSpanHead);
                }
                // Pending range links move onto the ref list. The final loop recalculates those
                // links if they are still clean.
                while (pendingRangeHead != null)
                {
                    AddRef(pendingRangeHead);
                    RemovePendingRange(pendingRangeHead);
                }
                // Each dirty row becomes one dirty cell per column; for example, a sheet with 5
                // columns adds cells (r,0) through (r,4). UnmarkDirtyRow moves the head forward,
                // which is what ends the loop.
                while (dirtyRowHead != null)
                {
                    DefaultSheetDataModel model = dirtyRowHead.Sheet;
                    int colMax = model.ColumnCount;
                    for (int j = 0; j < colMax; j++)
                    {
                        MarkDirtyCell(model.GetCellState(dirtyRowHead.RowIndex, j, true));
                    }
                    UnmarkDirtyRow(dirtyRowHead);
                }
                // Same expansion for dirty columns, giving one dirty cell per row of the column's
                // sheet.
                while (dirtyColHead != null)
                {
                    DefaultSheetDataModel model = dirtyColHead.SheetModel;
                    int rowMax = model.RowCount;
                    for (int j = 0; j < rowMax; j++)
                    {
                        MarkDirtyCell(model.GetCellState(j, dirtyColHead.Column, true));
                    }
                    UnmarkDirtyColumn(dirtyColHead);
                }
                // The walk reads LeftCell after each body, so cells that get marked dirty while
                // the walk is running are appended at the tail and visited in the same walk.
                for (CellCalc it = dirtyCellHead; it != null; it = it.LeftCell)
                {
                    DefaultSheetDataModel model = it.SheetModel;
                    int r = it.Row;
                    int c = it.Column;
                    RowCalc rec1 = model.GetRowState(r, false);
                    ColumnCalc rec2 = model.GetColumnState(c, false);
                    FormulaDependencyTracker tracker = model.GetSpanTracker(false);

                    // Notifies the cell's own dependents, its row state, its column state and the
                    // sheet's span tracker of the change at (r,c). The row and column states are
                    // fetched with false and may be null, so each is checked first.
                    it.InvalidateDependents();
                    if (rec1 != null) rec1.Invalidate(c);
                    if (rec2 != null) rec2.NotifyColumnShift(r);
                    if (tracker != null) tracker.NotifyRangeChanged(r, c, 1, 1);
                    // Rows and columns that reach the dirty lists during this cell's notifications
                    // are expanded into dirty cells right away. Those cells land at the tail and
                    // are picked up later in this same walk.
                    while (this.dirtyRowHead != null)
                    {
                        DefaultSheetDataModel rowModel = this.dirtyRowHead.Sheet;
                        int columnCount = rowModel.ColumnCount;
                        if (columnCount > 0)
                        {
                            int rowIndex = this.dirtyRowHead.RowIndex;
                            for (int j = 0; j < columnCount; j++)
                            {
                                this.MarkDirtyCell(rowModel.GetCellState(rowIndex, j, true));
                            }
                        }
                        this.UnmarkDirtyRow(this.dirtyRowHead);
                    }
                    while (this.dirtyColHead != null)
                    {
                        DefaultSheetDataModel defaultSheetDataModel = this.dirtyColHead.SheetModel;
                        int rowCount = defaultSheetDataModel.RowCount;
                        if (rowCount > 0)
                        {
                            int columnIndex = this.dirtyColHead.Column;
                            for (int j = 0; j < rowCount; j++)
                            {
                                this.MarkDirtyCell(defaultSheetDataModel.GetCellState(j, columnIndex, true));
                            }
                        }
                        this.UnmarkDirtyColumn(this.dirtyColHead);
                    }
                }

                // Cells now at or past their sheet's row or column count are unlinked, and the
                // rest start from LockCount 0 before the increments below. The next cell is saved
                // first because unmarking clears LeftCell.
                for (CellCalc it = dirtyCellHead; it != null; it = footer)
                {
                    DefaultSheetDataModel defaultSheetDataModel = it.SheetModel;
                    footer = it.LeftCell;
                    if (it.Row < defaultSheetDataModel.RowCount && it.Column < defaultSheetDataModel.ColumnCount)
                    {
                        it.LockCount = 0;
                    }
                    else
                    {
                        this.UnmarkDirtyCell(it);
                    }
                }

                // Every link on the ref list starts clean. A link whose Dirty flag is set again
                // before the final loop stays listed and is not recalculated.
                CalcLink nextRecord = null;
                for (CalcLink rowRecord = this.refHead; rowRecord != null; rowRecord = nextRecord)
                {
                    nextRecord = rowRecord.UpLink;
                    rowRecord.Dirty = false;
                }
                // This second walk runs over a dirty list that no longer grows. Its four increment
                // and shift calls are the counterparts of the decrement, shift-back and release
                // calls made after each cell is evaluated. Together they set the LockCount values
                // that the sweeps below test.
                for (CellCalc it = dirtyCellHead; it != null; it = it.LeftCell)
                {
                    DefaultSheetDataModel defaultSheetDataModel2 = it.SheetModel;
                    int rowIndex = it.Row;
                    int columnIndex = it.Column;
                    RowCalc rec = defaultSheetDataModel2.GetRowState(rowIndex, false);
                    ColumnCalc rec2 = defaultSheetDataModel2.GetColumnState(columnIndex, false);
                    FormulaDependencyTracker rowRecord2 = defaultSheetDataModel2.GetSpanTracker(false);
                    it.IncrementDependents();
                    if (rec != null) rec.ShiftDependents(columnIndex);
                    if (rec2 != null) rec2.IncrementDependentsFrom(rowIndex);
                    if (rowRecord2 != null) rowRecord2.ResetRangeDependents(rowIndex, columnIndex);
                }

                // Holds the sheets whose change notifications this call suspends. Only sheets not
                // already suspended are added, so a sheet its caller suspended stays suspended at
                // the end.
                var list = new System.Collections.Generic.List<DefaultSheetDataModel>();
                // Sweeps repeat until one sweep evaluates nothing. Each evaluated cell is computed
                // by UpdateCellValue, taken off the dirty list, and then releases its counts,
                // which can bring later cells to LockCount 0 in this sweep or the next. Cells
                // still listed afterwards never reached zero.
                do
                {
                    flg = false;
                    for (CellCalc it = dirtyCellHead; it != null; it = footer)
                    {
                        // footer is read before UnmarkDirtyCell clears LeftCell, so the sweep can
                        // go on past a removed cell.
                        footer = it.LeftCell;
                        if (it.LockCount == 0)
                        {
                            DefaultSheetDataModel defaultSheetDataModel = it.SheetModel;
                            if (!defaultSheetDataModel.SuspendFireChanged && !list.Contains(defaultSheetDataModel))
                            {
                                defaultSheetDataModel.SuspendFireChanged = true;
                                list.Add(defaultSheetDataModel);
                            }
                            int rowIndex = it.Row;
                            int columnIndex = it.Column;
                            RowCalc rec = defaultSheetDataModel.GetRowState(rowIndex, false);
                            ColumnCalc rec2 = defaultSheetDataModel.GetColumnState(columnIndex, false);
                            FormulaDependencyTracker rowRecord2 = defaultSheetDataModel.GetSpanTracker(false);
                            defaultSheetDataModel.UpdateCellValue(rowIndex, columnIndex);
                            this.UnmarkDirtyCell(it);
                            it.DecrementDependents();
                            if (rec != null) rec.ShiftDependentsBack(columnIndex);
                            if (rec2 != null) rec2.DecrementDependentsFrom(rowIndex);
                            if (rowRecord2 != null) rowRecord2.ReleaseRangeDependents(rowIndex, columnIndex);
                            flg = true;
                        }
                    }
                }
                while (flg);

                // Only cells the sweeps could not settle are iterated. hasStabilized starts true
                // so the first pass runs. Each pass sets it true again only if some cell moved by
                // at least iterationThreshold, so passes go on while values keep moving, up to
                // maxIterations. Example: with threshold 0.001 and 100 iterations, if every cell
                // moves by less than 0.001 in pass 3, the loop stops after pass 3.
                if (iterationEnabled && dirtyCellHead != null)
                {
                    bool hasStabilized = true;
                    for (int i = 0; hasStabilized && i < maxIterations; i++)
                    {
                        hasStabilized = false;
                        // These cells are evaluated but never unmarked, so they stay on the dirty
                        // cell list after the method returns.
                        for (CellCalc it = this.dirtyCellHead; it != null; it = it.LeftCell)
                        {
                            DefaultSheetDataModel defaultSheetDataModel = it.SheetModel;
                            int r = it.Row;
                            int c = it.Column;
                            // Old and new values go through GetDifference, so non-numeric values
                            // count as 0. A change from one text to another therefore adds 0 and
                            // keeps the loop going only when iterationThreshold is 0.
                            object oldValue = defaultSheetDataModel.GetValue(r, c);
                            defaultSheetDataModel.UpdateCellValue(r, c);
                            object newValue = defaultSheetDataModel.GetValue(r, c);
                            if (GetDifference(oldValue, newValue) >= iterationThreshold) hasStabilized = true;
                        }
                    }
                }
                // Links still clean after evaluation are recalculated by their own sheet at their
                // Index and then removed from the ref list. The next link is saved first because
                // RemoveRef clears UpLink.
                nextRecord = null;
                for (CalcLink it = this.refHead; it != null; it = nextRecord)
                {
                    nextRecord = it.UpLink;
                    if (!it.Dirty)
                    {
                        it.Sheet.Recalculate(it.Index);
                        RemoveRef(it);
                    }
                }
                // Turns change notifications back on only for the sheets this call suspended.
                foreach (DefaultSheetDataModel defaultSheetDataModel2 in list)
                {
                    defaultSheetDataModel2.SuspendFireChanged = false;
                }
            }

            /// <summary>
            /// Returns expression rewritten for a change of count rows at index on changedSheet, or
            /// the same instance when nothing moves; callers detect a change by reference
            /// comparison. Only rows change: column values are copied, and node kinds not handled
            /// below come back unchanged. A relative row is made absolute by adding baseRow,
            /// adjusted, and then made relative again.
            /// </summary>
            internal Expression AdjustExpression(DefaultSheetDataModel model, int baseRow, int baseColumn, Expression expression, ISheetDataModel changedSheet, int index, int count)
            {
                Expression result = expression;
                if (expression is ReferenceExpression)
                {
                    ReferenceExpression expr = (ReferenceExpression)expression;
                    DefaultSheetDataModel model1 = model;
                    bool rowRelative = expr.RowRelative;
                    // A relative row with no host row (baseRow below 0, as for names and column
                    // formulas) is left alone.
                    if (baseRow >= 0 || !rowRelative)
                    {
                        int row = expr.Row + (rowRelative ? baseRow : 0);
                        int rowCount = expr.RowCount;
                        // When the host row lies at or after the end of the changed block on the
                        // same sheet, a relative row is first moved back by count. Example: host
                        // row 10, relative row -5 (absolute 5), index 2, count 3. The row goes 5
                        // to 2, then back to 5 in the step below, then to -5, so nothing is
                        // rebuilt.
                        if (changedSheet == model && index + count <= baseRow) row -= rowRelative ? count : 0;
                        // A block that starts before the referenced range ends moves the range
                        // when it starts at or before the range's first row, and widens it when it
                        // starts inside. Example, absolute range row 5 with RowCount 4 and count
                        // 3: index 2 gives row 8; index 7 gives RowCount 7; index 9 changes
                        // nothing.
                        if (changedSheet == model1 && index < row + rowCount)
                        {
                            if (index <= row) row += count;
                            else rowCount += count;
                        }
                        row -= rowRelative ? baseRow : 0;
                        // A new node is built only if row or rowCount changed. Only CellExpression
                        // and RangeExpression are rebuilt; any other reference kind is returned as
                        // it is.
                        if (row != expr.Row || rowCount != expr.RowCount)
                        {
                            if (expression is CellExpression) result = new CellExpression(row, expr.Column, rowRelative, expr.ColumnRelative);
                            else if (expression is RangeExpression) result = new RangeExpression(row, expr.Column, rowCount, expr.ColumnCount, rowRelative, expr.ColumnRelative);
                        }
                    }
                }
                else if (expression is ExternalReferenceExpression)
                {
                    ExternalReferenceExpression expr = (ExternalReferenceExpression)expression;
                    // External references follow the same rules, except that the shift applies
                    // only when changedSheet is the referenced source sheet, while the host test
                    // still compares against model. A source that is not a DefaultSheetDataModel
                    // leaves the reference unchanged.
                    DefaultSheetDataModel model1 = this.AsSheetModel(expr.Source);
                    if (model1 != null)
                    {
                        bool rowRelative = expr.RowRelative;
                        if (baseRow >= 0 || !rowRelative)
                        {
                            int row = expr.Row + (rowRelative ? baseRow : 0);
                            int rowCount = expr.RowCount;
                            if (changedSheet == model && index + count <= baseRow) row -= rowRelative ? count : 0;
                            if (changedSheet == model1 && index < row + rowCount)
                            {
                                if (index <= row) row += count;
                                else rowCount += count;
                            }
                            row -= rowRelative ? baseRow : 0;
                            if (row != expr.Row || rowCount != expr.RowCount)
                            {
                                if (expression is ExternalCellExpression)
                                {
                                    result = new ExternalCellExpression(expr.Source, row, expr.Column, rowRelative, expr.ColumnRelative);
                                }
                                else if (expression is ExternalRangeExpression)
                                {
                                    result = new ExternalRangeExpression(expr.Source, row, expr.Column, rowCount, expr.ColumnCount, rowRelative, expr.ColumnRelative);
                                }
                            }
                        }
                    }
                }
                else if (expression is ParenthesesExpression)
                {
                    // Composite nodes recurse into their children and are rebuilt only when some
                    // child comes back as a different instance, so untouched subtrees keep their
                    // identity.
                    ParenthesesExpression expr = (ParenthesesExpression)expression;
                    Expression subExpr = this.AdjustExpression(model, baseRow, baseColumn, expr.Arg, changedSheet, index, count);
                    if (subExpr != expr.Arg) result = new ParenthesesExpression(subExpr);
                }
                else if (expression is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression expr = (UnaryOperatorExpression)expression;
                    Expression subExpr = this.AdjustExpression(model, baseRow, baseColumn, expr.Arg, changedSheet, index, count);
                    if (subExpr != expr.Arg) result = new UnaryOperatorExpression(expr.Operator, subExpr);
                }
                else if (expression is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression expr = (BinaryOperatorExpression)expression;
                    Expression subExpr0 = this.AdjustExpression(model, baseRow, baseColumn, expr.Arg0, changedSheet, index, count);
                    Expression subExpr1 = this.AdjustExpression(model, baseRow, baseColumn, expr.Arg1, changedSheet, index, count);
                    if (subExpr0 != expr.Arg0 || subExpr1 != expr.Arg1)
                    {
                        result = new BinaryOperatorExpression(expr.Operator, subExpr0, subExpr1);
                    }
                }
                else if (expression is MultiRangeExpression)
                {
                    MultiRangeExpression expr = (MultiRangeExpression)expression;
                    // Both ends of the multi-range are adjusted independently, and the node is
                    // rebuilt if either end changed.
                    Expression subExpr0 = AdjustExpression(model, baseRow, baseColumn, expr.FirstReference, changedSheet, index, count);
                    Expression subExpr1 = AdjustExpression(model, baseRow, baseColumn, expr.LastReference, changedSheet, index, count);
                    if (subExpr0 != expr.FirstReference || subExpr1 != expr.LastReference)
                    {
                        result = new MultiRangeExpression(subExpr0, subExpr1);
                    }
                }
                else if (expression is FunctionExpression)
                {
                    FunctionExpression expr = (FunctionExpression)expression;
                    // args stays null until the first argument that changes. Then the array is
                    // created and the loop below fills every other slot, calling AdjustExpression
                    // again for earlier arguments, which returns those same instances.
                    Expression[] args = null;
                    for (int i = 0; i < expr.ArgCount; i++)
                    {
                        Expression subExpr = this.AdjustExpression(model, baseRow, baseColumn, expr.GetArg(i), changedSheet, index, count);
                        if (subExpr != expr.GetArg(i))
                        {
                            args = new Expression[expr.ArgCount];
                            args[i] = subExpr;
                            break;
                        }
                    }
                    if (args != null)
                    {
                        for (int i = 0; i < expr.ArgCount; i++)
                        {
                            if (args[i] == null) args[i] = this.AdjustExpression(model, baseRow, baseColumn, expr.GetArg(i), changedSheet, index, count);
                        }
                        // The rebuilt call keeps the resolved Function object when there is one,
                        // and otherwise only the FunctionName.
                        if (expr.Function == null) result = new FunctionExpression(expr.FunctionName, args);
                        else result = new FunctionExpression(expr.Function, args);
                    }
                }
                return result;
            }

            /// <summary>
            /// Applies a change of count rows at index on model to the formulas that can refer to
            /// it: names first, then the cells, rows and columns queued on the pending lists,
            /// draining those lists as it goes.
            /// </summary>
            internal void ShiftFormulas(DefaultSheetDataModel model, int index, int count)
            {
                // Names are adjusted with no host (model null, baseRow -1), so their relative rows
                // are skipped. For a non-null model, plain references never match changedSheet, so
                // only external references whose source is model can move. Each value in cells is
                // cast to NameDefinition, and a name is replaced only when a different expression
                // comes back.
                foreach (DictionaryEntry it in this.cells)
                {
                    NameDefinition name = (NameDefinition)it.Value;
                    Expression exp2 = AdjustExpression(null, -1, -1, name.Expression, model, index, count);
                    if (exp2 != name.Expression) ReplaceNameFormula(name, exp2);
                }
                foreach (NameDefinition item in this.AllNamedFormulas)
                {
                    Expression exp2 = AdjustExpression(null, -1, -1, item.Expression, model, index, count);
                    if (exp2 != item.Expression) this.ReplaceNameFormula(item, exp2);
                }

                // Each queued cell's own formula is re-applied with the cell as host. A cell
                // without its own formula, but whose row or column carries one, goes to
                // CollectRangeCells for that single cell. RemovePendingCell moves cellFixups
                // forward, which is what ends the loop.
                while (cellFixups != null)
                {
                    int rowIndex = cellFixups.Row;
                    int columnIndex = cellFixups.Column;
                    DefaultSheetDataModel defaultSheetDataModel = cellFixups.SheetModel;
                    Expression expression = defaultSheetDataModel.CellExpressions[rowIndex, columnIndex] as Expression;
                    if (expression != null)
                    {
                        defaultSheetDataModel.ApplyCellExpression(rowIndex, columnIndex, this.AdjustExpression(defaultSheetDataModel, rowIndex, columnIndex, expression, model, index, count));
                    }
                    else if (defaultSheetDataModel.rowFormulas2[rowIndex] != null || defaultSheetDataModel.columnFormulas2[columnIndex] != null)
                    {
                        defaultSheetDataModel.CollectRangeCells(rowIndex, columnIndex, 1, 1);
                    }
                    this.RemovePendingCell(cellFixups);
                }
                // Row formulas are adjusted with their row as host row and no host column.
                while (this.dirtyRows != null)
                {
                    int rowIndex = this.dirtyRows.RowIndex;
                    DefaultSheetDataModel defaultSheetDataModel = this.dirtyRows.Sheet;
                    Expression expression = defaultSheetDataModel.rowFormulas2[rowIndex] as Expression;
                    if (expression != null)
                    {
                        defaultSheetDataModel.SetRowExpression(rowIndex, this.AdjustExpression(defaultSheetDataModel, rowIndex, -1, expression, model, index, count));
                    }
                    this.RemovePendingRow(this.dirtyRows);
                }
                // Column formulas get baseRow -1, so their relative rows are not adjusted; only
                // absolute rows and external references can move.
                while (this.columnFixups != null)
                {
                    int columnIndex = this.columnFixups.Column;
                    DefaultSheetDataModel defaultSheetDataModel = this.columnFixups.SheetModel;
                    Expression expression = defaultSheetDataModel.columnFormulas2[columnIndex] as Expression;
                    if (expression != null)
                    {
                        defaultSheetDataModel.SetColumnExpression(columnIndex, this.AdjustExpression(defaultSheetDataModel, -1, columnIndex, expression, model, index, count));
                    }
                    this.RemovePendingColumn(this.columnFixups);
                }
            }

            #endregion
        }
    }
}
