/*
 * Tracks which formulas depend on a table's header and total cells, one column at a time. Each
 * table column is mapped to a TableColumnCalc holding two placeholder CellCalc objects, one for
 * the header cell and one for the total cell, and dependent cells, rows, columns and object nodes
 * are attached to them. A separate set holds listeners added through AddNonExistTableRowListener.
 * AddListenersToDirty and AddListenersToAdjust act on the header placeholders only when the header
 * row is hidden, and on the total placeholders only when the total row is hidden, then on that
 * separate set. AddListenerFromCellCalc and CopyListenersToCellCalc move dependents between a real
 * cell's CellCalc and a placeholder.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.Model
{
    //Class used to keep the listeners of the header and total cells of a table's columns.
    [Serializable()]
    internal class TableDataCalc
    {
        /// <summary>
        /// Supplies the column list used as dictionary keys and the HeaderRowVisible and
        /// TotalRowVisible flags that choose which placeholders are dirtied or adjusted.
        /// </summary>
        ITableRange _table;
        /// <summary>
        /// Keyed by each table column's Source object, not by position. Entries are created lazily
        /// by GetColumnCal with isCreat true, so a column nobody has listened to has no entry.
        /// </summary>
        Dictionary<ITableDataColumn, TableColumnCalc> tableColumnCalCollections;


        /// <summary>
        /// Passes false to GetColumnCal, so a column without an entry is skipped and no entry is
        /// created. Otherwise the placeholder's dependents are moved into cellCalc.
        /// </summary>
        public void CopyListenersToCellCalc(CellCalc cellCalc, ITableDataColumn column, bool isHeader)
        {
            TableColumnCalc tcc = GetColumnCal(column, false);
            if (tcc != null)
                tcc.CopyListenerToCellCalc(cellCalc, isHeader);
        }

        /// <summary>
        /// Passes true to GetColumnCal, creating the entry if needed, then moves the dependents of
        /// cellCalc onto the header or total placeholder.
        /// </summary>
        public void AddListenerFromCellCalc(CellCalc cellCalc, ITableDataColumn column, bool isHeader)
        {
            TableColumnCalc tcc = GetColumnCal(column, true);
            if (tcc != null)
                tcc.AddListenerFromCellCalc(cellCalc, isHeader);
        }

        /// <summary>
        /// A HashSet, so adding the same listener twice keeps one entry and removing one that is
        /// absent does nothing.
        /// </summary>
        HashSet<object> nonExistTableRowListeners = new HashSet<object>();

        public void AddNonExistTableRowListener(object listener)
        {
            nonExistTableRowListeners.Add(listener);
        }

        public void RemoveNonExistTableRowListener(object listener)
        {
            nonExistTableRowListeners.Remove(listener);
        }

        /// <summary>
        /// Each object is tested against CellCalc, RowCalc, ColumnCalc and then CalcNode, and the
        /// first match wins. Objects of any other type are skipped.
        /// </summary>
        private void AddNonExistTableRowListenersToDirty()
        {
            foreach (object obj in nonExistTableRowListeners)
            {
                if (obj is CellCalc)
                    ((CellCalc)obj).UnregisterCalc();
                else if (obj is RowCalc)
                    ((RowCalc)obj).Calculate();
                else if (obj is ColumnCalc)
                    ((ColumnCalc)obj).UnregisterCalc();
                else if (obj is CalcNode)
                    ((CalcNode)obj).QueueForRecalc();
            }
        }

        /// <summary>
        /// Handles the same four kinds as the dirty pass. Cells and columns are registered again,
        /// rows are queued for recalculation and object nodes are removed from their owner.
        /// </summary>
        private void AddNonExistTableRowListenersToAdjust()
        {
            foreach (object obj in nonExistTableRowListeners)
            {
                if (obj is CellCalc)
                    ((CellCalc)obj).RegisterCalc();
                else if (obj is RowCalc)
                    ((RowCalc)obj).QueueRecalc();
                else if (obj is ColumnCalc)
                    ((ColumnCalc)obj).RegisterCalc();
                else if (obj is CalcNode)
                    ((CalcNode)obj).RemoveFromOwner();
            }
        }

        /// <summary>
        /// Fills infoDict, grouped by sheet-model name, with every listener from the separate set
        /// whose kind is requested by the get flags. It then lets each column's existing entry
        /// append its placeholders' dependents.
        /// </summary>
        public void AddListenersToDependentInfos(Dictionary<string, FormulaDependentInfos> infoDict, bool getCells, bool getRows, bool getColumns, bool getObjects)
        {
            // Reused while consecutive listeners share a model name, so GetOrCreate runs only when
            // the name changes. For example, three cell listeners on one sheet followed by a row
            // listener on the same sheet cause a single lookup.
            FormulaDependentInfos modelInfo = null;

            foreach (object listener in nonExistTableRowListeners)
            {
                if (listener is CellCalc)
                {
                    if (getCells)
                    {
                        CellCalc cellListener = (CellCalc)listener;
                        if (modelInfo == null || modelInfo.ModelName != cellListener.SheetModel.Name)
                            modelInfo = FormulaDependentInfos.GetOrCreate(infoDict, cellListener.SheetModel.Name, true);
                        if (modelInfo != null)
                            modelInfo.AddCell(cellListener.Row, cellListener.Column);
                    }
                }
                else if (listener is RowCalc)
                {
                    if (getRows)
                    {
                        RowCalc rowListener = (RowCalc)listener;
                        if (modelInfo == null || modelInfo.ModelName != rowListener.Sheet.Name)
                            modelInfo = FormulaDependentInfos.GetOrCreate(infoDict, rowListener.Sheet.Name, true);
                        if (modelInfo != null)
                            modelInfo.AddRow(rowListener.Row);
                    }
                }
                else if (listener is ColumnCalc)
                {
                    if (getColumns)
                    {
                        ColumnCalc column = (ColumnCalc)listener;
                        if (modelInfo == null || modelInfo.ModelName != column.SheetModel.Name)
                            modelInfo = FormulaDependentInfos.GetOrCreate(infoDict, column.SheetModel.Name, true);
                        if (modelInfo != null)
                            modelInfo.AddColumn(column.Column);
                    }
                }
                else if (listener is CalcNode)
                {
                    if (getObjects)
                    {
                        CalcNode obj = (CalcNode)listener;
                        // For object nodes the model name is taken from the owner's container, and
                        // the node is recorded by its owner's index and its own index.
                        if (modelInfo == null || modelInfo.ModelName != obj.Owner.container.Name)
                            modelInfo = FormulaDependentInfos.GetOrCreate(infoDict, obj.Owner.container.Name, true);
                        if (modelInfo != null)
                            modelInfo.AddObject(obj.Owner.Index, obj.Index);
                    }
                }
            }

            int count = _table.Columns.Count;
            for (int i = 0; i < count; i++)
            {
                // Passes false so that gathering dependencies never adds empty entries.
                TableColumnCalc cal = GetColumnCal(i, false);
                if (cal != null)
                    cal.AddListenersToDependentInfos(infoDict, getCells, getRows, getColumns, getObjects);
            }

        }

        private TableColumnCalc GetColumnCal(ITableDataColumn tableColumn)
        {
            return GetColumnCal(tableColumn, true);
        }

        /// <summary>
        /// Both bounds are inclusive positions in the current column list. An index at or past the
        /// column count makes the list indexer throw.
        /// </summary>
        public void RemoveColumnCal(int firstColumnIndex, int lastColumnIndex)
        {
            List<ITableDataColumn> columns = Columns;
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                ITableDataColumn tableCol = columns[i];
                if (tableColumnCalCollections.ContainsKey(tableCol))
                {
                    tableColumnCalCollections.Remove(tableCol);
                }
            }
        }

        private TableColumnCalc GetColumnCal(int index)
        {
            return GetColumnCal(index, true);
        }

        /// <summary>
        /// Converts a position into the Source object of that table column before looking it up.
        /// Each call rebuilds the Columns list.
        /// </summary>
        private TableColumnCalc GetColumnCal(int index, bool isCreat)
        {
            ITableDataColumn tableCol = this.Columns[index];
            return GetColumnCal(tableCol, isCreat);
        }
        /// <summary>
        /// Returns the stored entry if one exists. Otherwise it creates and stores a new entry when
        /// isCreat is true, and returns null when it is false.
        /// </summary>
        private TableColumnCalc GetColumnCal(ITableDataColumn tableCol, bool isCreat)
        {
            TableColumnCalc cal = null;
            if (tableColumnCalCollections.ContainsKey(tableCol))
            {
                cal = tableColumnCalCollections[tableCol];
            }
            else if (isCreat)
            {
                cal = new TableColumnCalc(tableCol);
                tableColumnCalCollections.Add(tableCol, cal);
            }
            return cal;
        }

        public TableDataCalc(ITableRange table)
        {
            this._table = table;
            this.tableColumnCalCollections = new Dictionary<ITableDataColumn, TableColumnCalc>();

        }

        /// <summary>
        /// The range is inclusive and unchecked. For example, 1..3 attaches the cell to the
        /// placeholders of three columns, creating entries as needed. An index past the last column
        /// throws.
        /// </summary>
        public void AddCellListener(CellCalc cell, int firstColumnIndex, int lastColumnIndex, bool isHeader, bool ignoreValues)
        {
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                GetColumnCal(i).AddCellListener(cell, isHeader, ignoreValues);
            }
        }

        public void AddRowListener(RowCalc row, int firstColumnIndex, int lastColumnIndex, bool isHeader, bool ignoreValues)
        {
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                GetColumnCal(i).AddRowListener(row, isHeader, ignoreValues);
            }
        }

        public void AddColumnListener(ColumnCalc column, int firstColumnIndex, int lastColumnIndex, bool isHeader, bool ignoreValues)
        {
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                GetColumnCal(i).AddColumnListener(column, isHeader, ignoreValues);
            }
        }


        /// <summary>
        /// Builds a new list on each access. Element i is the Source of the table column at
        /// position i.
        /// </summary>
        private List<ITableDataColumn> Columns
        {
            get
            {
                List<ITableDataColumn> cols = new List<ITableDataColumn>();
                int count = _table.Columns.Count;
                for (int i = 0; i < count; i++)
                {
                    cols.Add(_table.Columns[i].Source);
                }
                return cols;
            }
        }

        /// <summary>
        /// lastIndex is a zero-based offset within the table. For example, a table whose first and
        /// last columns are 2 and 5 gives 3, covering positions 0..3. Header placeholders are
        /// adjusted only while the header row is hidden, and total placeholders only while the
        /// total row is hidden.
        /// </summary>
        public void AddListenersToAdjust()
        {
            int lastIndex = _table.LastColumnIndex - _table.FirstColumnIndex;
            if (!_table.HeaderRowVisible)
            {
                AddListenersToAdjust(0, lastIndex, true);
            }
            if (!_table.TotalRowVisible)
            {
                AddListenersToAdjust(0, lastIndex, false);
            }
            AddNonExistTableRowListenersToAdjust();
        }

        /// <summary>
        /// Uses the same visibility checks as AddListenersToAdjust, but notifies dependents instead
        /// of resetting them. Afterwards the separate listener set is dirtied.
        /// </summary>
        public void AddListenersToDirty()
        {
            int lastIndex = _table.LastColumnIndex - _table.FirstColumnIndex;
            if (!_table.HeaderRowVisible)
            {
                AddListenersToDirty(0, lastIndex, true);
            }
            if (!_table.TotalRowVisible)
            {
                AddListenersToDirty(0, lastIndex, false);
            }
            AddNonExistTableRowListenersToDirty();
        }

        /// <summary>
        /// The columns list is taken once before the loop. Lookups use isCreat false, so columns
        /// without entries are skipped.
        /// </summary>
        private void AddListenersToDirty(int firstColumnIndex, int lastColumnIndex, bool isHeader)
        {
            List<ITableDataColumn> columns = this.Columns;
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                TableColumnCalc cal = GetColumnCal(columns[i], false);
                if (cal != null)
                    cal.AddListenersToDirty(isHeader);
            }
        }

        /// <summary>
        /// Public so a caller can adjust a sub-range of columns for header or total alone. Lookups
        /// do not create entries.
        /// </summary>
        public void AddListenersToAdjust(int firstColumnIndex, int lastColumnIndex, bool isHeader)
        {
            List<ITableDataColumn> columns = this.Columns;
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                TableColumnCalc cal = GetColumnCal(columns[i], false);
                if (cal != null)
                    cal.AddListenersToAdjust(isHeader);
            }
        }

        public void AddObjectListener(CalcNode objCalc, int firstColumnIndex, int lastColumnIndex, bool isHeader, bool ignoreValues)
        {
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                GetColumnCal(i).AddObjectListener(objCalc, isHeader, ignoreValues);
            }
        }

        /// <summary>
        /// Unlike the Add methods, the remove loops stop at the column count, so a range reaching
        /// past the last column is cut short. They still look up with isCreat true, so removing
        /// from a column without an entry first creates an empty one.
        /// </summary>
        public void RemoveColumnListener(ColumnCalc column, int firstColumnIndex, int lastColumnIndex, bool isHeader)
        {
            int count = this.Columns.Count;
            for (int i = firstColumnIndex; i <= lastColumnIndex && i < count; i++)
            {
                GetColumnCal(i).RemoveColumnListener(column, isHeader);
            }
        }

        public void RemoveCellListener(CellCalc cell, int firstColumnIndex, int lastColumnIndex, bool isHeader)
        {
            int count = this.Columns.Count;
            for (int i = firstColumnIndex; i <= lastColumnIndex && i < count; i++)
            {
                GetColumnCal(i).RemoveCellListener(cell, isHeader);
            }
        }

        public void RemoveObjectListener(CalcNode objCalc, int firstColumnIndex, int lastColumnIndex, bool isHeader)
        {
            int count = this.Columns.Count;
            for (int i = firstColumnIndex; i <= lastColumnIndex && i < count; i++)
            {
                GetColumnCal(i).RemoveObjectListener(objCalc, isHeader);
            }
        }

        public void RemoveRowListener(RowCalc row, int firstColumnIndex, int lastColumnIndex, bool isHeader)
        {
            int count = this.Columns.Count;
            for (int i = firstColumnIndex; i <= lastColumnIndex && i < count; i++)
            {
                GetColumnCal(i).RemoveRowListener(row, isHeader);
            }
        }
    }

    //Class used to keep the listeners of the header cell and the total cell of one table column.
    internal class TableColumnCalc
    {
        /// <summary>
        /// Stored from the constructor argument.
        /// </summary>
        ITableDataColumn _columnData;
        /// <summary>
        /// Both placeholders are created in the constructor with no model and with row and column
        /// -1. They only collect dependents and are never null afterwards, so the null checks below
        /// always pass.
        /// </summary>
        CellCalc HeaderCellCal;
        CellCalc TotalCellCal;

        public void AddListenerFromCellCalc(CellCalc cellCalc, bool isHeader)
        {
            // The placeholder chosen by isHeader receives the dependents moved out of cellCalc.
            CellCalc currentCal = isHeader ? HeaderCellCal : TotalCellCal;
            CopyListeners(cellCalc, currentCal);
        }

        public void CopyListenerToCellCalc(CellCalc fromCellCal, bool isHeader)
        {
            // Moves nothing unless the chosen placeholder has dependents. The name reads as a
            // copy, but the call goes through MoveDependentsTo.
            CellCalc toCellCalc = isHeader ? HeaderCellCal : TotalCellCal;
            if (toCellCalc.HasDependents)
                CopyListeners(toCellCalc, fromCellCal);
        }

        private void CopyListeners(CellCalc fromCellCal, CellCalc toCellCalc)
        {
            // The first argument is the source: its MoveDependentsTo is called with the second
            // argument as the target.
            fromCellCal.MoveDependentsTo(toCellCalc);
        }
        public TableColumnCalc(ITableDataColumn columnData)
        {
            this._columnData = columnData;
            HeaderCellCal = new CellCalc(null, -1, -1);
            TotalCellCal = new CellCalc(null, -1, -1);
        }

        internal void AddCellListener(CellCalc cell, bool isHeaderCell, bool ignoreValues)
        {
            // isHeaderCell chooses between the header and total placeholder. ignoreValues is
            // passed through to AddDependentCell unchanged.
            CellCalc cellCal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cellCal != null)
                cellCal.AddDependentCell(cell, ignoreValues);
        }

        internal void AddRowListener(RowCalc row, bool isHeaderCell, bool ignoreValues)
        {
            CellCalc cellCal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cellCal != null)
                cellCal.AddDependentRow(row, ignoreValues);
        }

        internal void AddColumnListener(ColumnCalc column, bool isHeaderCell, bool ignoreValues)
        {
            CellCalc cellCal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cellCal != null)
                cellCal.AddDependentColumn(column, ignoreValues);
        }

        internal void AddListenersToDirty(bool isHeaderCell)
        {
            // Calls NotifyDependents on the chosen placeholder so that its attached listeners are
            // told about the change.
            CellCalc cellCal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cellCal != null)
                cellCal.NotifyDependents();
        }

        internal void AddListenersToAdjust(bool isHeaderCell)
        {
            // Calls ResetDependents on the chosen placeholder. This is the adjust counterpart of
            // AddListenersToDirty.
            CellCalc cellCal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cellCal != null)
                cellCal.ResetDependents();
        }

        internal void AddObjectListener(CalcNode objCalc, bool isHeaderCell, bool ignoreValues)
        {
            CellCalc cellCal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            // Object nodes attach through AddNode rather than an AddDependent method, and they are
            // removed through RemoveNode.
            if (cellCal != null)
                cellCal.AddNode(objCalc, ignoreValues);
        }

        internal void RemoveColumnListener(ColumnCalc column, bool isHeaderCell)
        {
            CellCalc cellCal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cellCal != null)
                cellCal.RemoveDependentColumn(column);
        }

        internal void RemoveCellListener(CellCalc cell, bool isHeaderCell)
        {
            CellCalc cellCal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cellCal != null)
                cellCal.RemoveDependentCell(cell);
        }

        internal void RemoveObjectListener(CalcNode objCalc, bool isHeaderCell)
        {
            CellCalc cellCal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cellCal != null)
                cellCal.RemoveNode(objCalc);
        }

        internal void RemoveRowListener(RowCalc row, bool isHeaderCell)
        {
            CellCalc cellCal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cellCal != null)
                cellCal.RemoveDependentRow(row);
        }

        /// <summary>
        /// Appends the dependencies of both the header and total placeholders, so a column with
        /// listeners on either side contributes to infoDict.
        /// </summary>
        public void AddListenersToDependentInfos(Dictionary<string, FormulaDependentInfos> infoDict, bool getCells, bool getRows, bool getColumns, bool getObjects)
        {
            if (HeaderCellCal != null)
                HeaderCellCal.AppendFormulaDependencies(infoDict, getCells, getRows, getColumns, getObjects);
            if (TotalCellCal != null)
                TotalCellCal.AppendFormulaDependencies(infoDict, getCells, getRows, getColumns, getObjects);
        }
    }

}
