/*
 * Tracks, for one table, which formula objects depend on its header and total rows by keeping one
 * TableColumnCalc per table column, keyed by that column's Source object and created on first use.
 * Add and remove methods take an inclusive range of table column positions and forward to each
 * column's entry. Add methods create missing entries, while copying, invalidating, adjusting and
 * collecting touch only entries that exist. A separate nonExistTableRowListeners set holds
 * listeners of four calc types, handled in bulk. AddListenersToDirty and AddListenersToAdjust act
 * on column anchors only while the matching row is hidden, then on that set.
 */
using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread.Model
{
    [Serializable]
    internal class TableDataCalc
    {
        ITableRange _table;
        /// <summary>
        /// Keyed by each column's Source rather than its position, so positions are turned into
        /// keys through Columns at call time.
        /// </summary>
        Dictionary<ITableDataColumn, TableColumnCalc> tableColumnCalCollections;

        /// <summary>
        /// Passes false, so no entry is created: a column with no recorded listeners has nothing to
        /// copy.
        /// </summary>
        public void CopyListenersToCellCalc(global::CellCalc cellCalc, ITableDataColumn column, bool isHeader)
        {
            TableColumnCalc calc = GetColumnCal(column, false);
            if (calc != null)
            {
                calc.CopyListenerToCellCalc(cellCalc, isHeader);
            }
        }
        /// <summary>
        /// Passes true, creating the column's entry if it is missing, since it is about to receive
        /// listeners.
        /// </summary>
        public void AddListenerFromCellCalc(global::CellCalc cellCalc, ITableDataColumn column, bool isHeader)
        {
            TableColumnCalc calc = GetColumnCal(column, true);
            if (calc != null)
            {
                calc.AddListenerFromCellCalc(cellCalc, isHeader);
            }
        }
        /// <summary>
        /// Being a HashSet, adding the same listener twice keeps one entry and removing one that is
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
        /// Dispatches on the runtime type; objects of any other type in the set are skipped.
        /// </summary>
        private void AddNonExistTableRowListenersToDirty()
        {
            foreach (var listener in nonExistTableRowListeners)
            {
                if (listener is global::CellCalc)
                {
                    ((global::CellCalc)listener).UnregisterCalc();
                }
                else if (listener is global::RowCalc)
                {
                    ((global::RowCalc)listener).Recalculate();
                }
                else if (listener is global::ColumnCalc)
                {
                    ((global::ColumnCalc)listener).UnregisterCalc();
                }else if (listener is global::CalcLink)
                {
                    ((global::CalcLink)listener).UnregisterCalc();
                }
            }
        }

        /// <summary>
        /// Same type dispatch as the dirty pass, calling the matching counterpart method for each
        /// kind.
        /// </summary>
        private void AddNonExistTableRowListenersToAdjust()
        {
            foreach (var listener in nonExistTableRowListeners)
            {
                if (listener is global::CellCalc)
                {
                    ((global::CellCalc)listener).RegisterCalc();
                }
                else if (listener is global::RowCalc)
                {
                    ((global::RowCalc)listener).MarkDirty();
                }
                else if (listener is global::ColumnCalc)
                {
                    ((global::ColumnCalc)listener).RegisterCalc();
                }
                else if (listener is global::CalcLink)
                {
                    ((global::CalcLink)listener).RemoveFromDirty();
                }
            }
        }

        public void AddListenersToDependentInfos(Dictionary<string, FormulaDependentInfos> infoDict, bool getCells, bool getRows, bool getColumns, bool getObjects)
        {
            // info caches the last dictionary entry and is fetched again only when the sheet model
            // name differs from the previous listener's, so a run of listeners from one sheet
            // needs a single lookup.
            FormulaDependentInfos info = null;
            foreach (var listener in nonExistTableRowListeners)
            {
                if (listener is global::CellCalc)
                {
                    if (getCells)
                    {
                        var cell = (global::CellCalc)listener;
                        if (info == null || info.ModelName != cell.SheetModel.Name)
                        {
                            info = FormulaDependentInfos.GetOrCreate(infoDict, cell.SheetModel.Name, true);
                        }
                        if (info != null)
                        {
                            info.AddCell(cell.Row, cell.Column);
                        }
                    }
                }
                else if (listener is global::RowCalc)
                {
                    if (getRows)
                    {
                        var row = (global::RowCalc)listener;
                        if (info == null || info.ModelName != row.Sheet.Name)
                        {
                            info = FormulaDependentInfos.GetOrCreate(infoDict, row.Sheet.Name, true);
                        }
                        if (info != null)
                        {
                            info.AddRow(row.RowIndex);
                        }
                    }
                }
                else if (listener is global::ColumnCalc)
                {
                    if (getColumns)
                    {
                        var col = (global::ColumnCalc)listener;
                        if (info == null || info.ModelName != col.SheetModel.Name)
                        {
                            info = FormulaDependentInfos.GetOrCreate(infoDict, col.SheetModel.Name, true);
                        }
                        if (info != null)
                        {
                            info.AddColumn(col.Column);
                        }
                    }
                }
                else if (listener is global::CalcLink)
                {
                    if (getObjects)
                    {
                        var obj = (global::CalcLink)listener;
                        // Links are grouped by the model of their sheet and recorded with that
                        // sheet's consumer and the link's index.
                        if (info == null || info.ModelName != obj.Sheet.Model.Name)
                        {
                            info = FormulaDependentInfos.GetOrCreate(infoDict, obj.Sheet.Model.Name, true);
                        }
                        if (info != null)
                        {
                            info.AddObject(obj.Sheet.Consumer, obj.Index);
                        }
                    }
                }
            }
            // Next, each column entry that already exists reports its anchors' dependents; false
            // keeps this read-only pass from creating entries.
            int columnCount = _table.Columns.Count;
            for (int i = 0; i < columnCount; i++)
            {
                TableColumnCalc calc = GetColumnCal(i, false);
                if (calc != null)
                {
                    calc.AddListenersToDependentInfos(infoDict, getCells, getRows, getColumns, getObjects);
                }
            }
        }

        private TableColumnCalc GetColumnCal(ITableDataColumn tableColumn)
        {
            return GetColumnCal(tableColumn, true);
        }

        /// <summary>
        /// Drops the entries for positions firstColumnIndex to lastColumnIndex inclusive; every
        /// index must exist in Columns, or the list indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveColumnCal(int firstColumnIndex, int lastColumnIndex)
        {
            var columns = this.Columns;
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                var c=columns[i];
                if (tableColumnCalCollections.ContainsKey(c))
                {
                    tableColumnCalCollections.Remove(c);

                }
                    
            }
        }
        private TableColumnCalc GetColumnCal(int index)
        {
            return GetColumnCal(index, true);
        }
        /// <summary>
        /// Maps a table column position to its Source, then looks it up; isCreat decides whether a
        /// missing entry is created.
        /// </summary>
        private TableColumnCalc GetColumnCal(int index,bool isCreat)
        {
            ITableDataColumn tableCol = this.Columns[index];
            return GetColumnCal(tableCol,isCreat);
        }
        /// <summary>
        /// Returns null only when the entry is missing and isCreat is false.
        /// </summary>
        private TableColumnCalc GetColumnCal(ITableDataColumn tableCol,bool isCreat)
        {
            TableColumnCalc calc = null;

            if (tableColumnCalCollections.ContainsKey(tableCol))
            {
                calc = tableColumnCalCollections[tableCol];
            }
            else if (isCreat)
            {
                calc = new TableColumnCalc(tableCol);
                tableColumnCalCollections.Add(tableCol, calc);
            }
            return calc;
        }

        /// <summary>
        /// Starts with no column entries; they are created lazily by the Add methods.
        /// </summary>
        public TableDataCalc(ITableRange table)
        {
            this._table = table;
            this.tableColumnCalCollections = new Dictionary<ITableDataColumn, TableColumnCalc>();

        }

        /// <summary>
        /// The range is inclusive at both ends, and GetColumnCal(i) creates missing entries.
        /// Example: 1 and 3 register the cell on columns 1, 2 and 3.
        /// </summary>
        public void AddCellListener(global::CellCalc cell, int firstColumnIndex, int lastColumnIndex, bool isHeader, bool ignoreValues)
        {
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                GetColumnCal(i).AddCellListener(cell, isHeader, ignoreValues);
            }
        }
        public void AddRowListener(global::RowCalc row, int firstColumnIndex, int lastColumnIndex, bool isHeader, bool ignoreValues)
        {
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                GetColumnCal(i).AddRowListener(row, isHeader, ignoreValues);
            }
        }
        public void AddColumnListener(global::ColumnCalc column, int firstColumnIndex, int lastColumnIndex, bool isHeader, bool ignoreValues)
        {
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                GetColumnCal(i).AddColumnListener(column, isHeader, ignoreValues);
            }
        }
        /// <summary>
        /// Rebuilt from _table.Columns on every access, so each read allocates a new list that is a
        /// snapshot of the current column order.
        /// </summary>
        private List<ITableDataColumn> Columns
        {
            get
            {
                List<ITableDataColumn> cols = new List<ITableDataColumn>();
                int columnCount = this._table.Columns.Count;
                for (int i = 0; i < columnCount; i++)
                {
                    cols.Add(_table.Columns[i].Source);
                }
                return cols;
            }
        }

        public void AddListenersToAdjust()
        {
            // LastColumnIndex minus FirstColumnIndex is the last relative position, not a count,
            // which suits the inclusive loop. Example: a table spanning sheet columns 2 to 5 gives
            // 3, and positions 0 to 3 cover all four columns.
            int tableColumnCount = this._table.LastColumnIndex - this._table.FirstColumnIndex;
            // Anchors are adjusted only for a header or total row that is hidden; the
            // nonExistTableRowListeners set is handled either way.
            if (!_table.HeaderRowVisible)
            {
                this.AddListenersToAdjust(0, tableColumnCount, true);
            }
            if (!_table.TotalRowVisible)
            {
                this.AddListenersToAdjust(0, tableColumnCount, false);
            }
            this.AddNonExistTableRowListenersToAdjust();
        }

        /// <summary>
        /// Same row selection and column span as AddListenersToAdjust, invalidating instead of
        /// adjusting.
        /// </summary>
        public void AddListenersToDirty()
        {
            int tableColumnCount = this._table.LastColumnIndex - this._table.FirstColumnIndex;
            if (!_table.HeaderRowVisible)
            {
                this.AddListenersToDirty(0, tableColumnCount, true);
            }
            if (!_table.TotalRowVisible)
            {
                this.AddListenersToDirty(0, tableColumnCount, false);
            }
            this.AddNonExistTableRowListenersToDirty();
        }

        private void AddListenersToDirty(int firstColumnIndex, int lastColumnIndex,
             bool isHeader)
        {
            // The column list is taken once before the loop, so every position in the range is
            // read from the same snapshot.
            var cols = this.Columns;
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                // False skips columns that never got listeners instead of creating empty entries.
                TableColumnCalc calc = GetColumnCal(cols[i], false);
                if (calc != null)
                {
                    calc.AddListenersToDirty(isHeader);

                }
            }
        }

        public void AddListenersToAdjust(int firstColumnIndex, int lastColumnIndex, bool isHeader)
        {
            var cols = this.Columns;
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                TableColumnCalc calc = GetColumnCal(cols[i], false);
                if (calc != null)
                {
                    calc.AddListenersToAdjust(isHeader);

                }
            }

        }



        /// <summary>
        /// Unlike the Remove methods, the Add methods do not clip to the column count, so a
        /// position past the last column makes the Columns indexer throw.
        /// </summary>
        public void AddObjectListener(global::CalcLink objCalc, int firstColumnIndex, int lastColumnIndex, bool isHeader, bool ignoreValues)
        {
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                GetColumnCal(i).AddObjectListener(objCalc, isHeader, ignoreValues);
            }
        }

        public void RemoveColumnListener(global::ColumnCalc column, int firstColumnIndex, int lastColumnIndex, bool isHeader)
        {
            int colCount =this.Columns.Count;
            // i < colCount clips the range to existing columns, so a lastColumnIndex beyond the
            // table stops at its end; GetColumnCal(i) here still creates an empty entry for a
            // column that had none.
            for (int i = firstColumnIndex; i <= lastColumnIndex&&i<colCount; i++)
            {
                GetColumnCal(i).RemoveColumnListener(column, isHeader);
            }
        }

        public void RemoveCellListener(global::CellCalc cell, int firstColumnIndex, int lastColumnIndex, bool isHeader)
        {
            int colCount = this.Columns.Count;
            for (int i = firstColumnIndex; i <= lastColumnIndex && i < colCount; i++)
            {
                GetColumnCal(i).RemoveCellListener(cell, isHeader);
            }
        }

        public void RemoveObjectListener(global::CalcLink objCalc, int firstColumnIndex, int lastColumnIndex, bool isHeader)
        {
            int colCount = this.Columns.Count;
            for (int i = firstColumnIndex; i <= lastColumnIndex && i < colCount; i++)
            {
                GetColumnCal(i).RemoveObjectListener(objCalc, isHeader);
            }
        }

        public void RemoveRowListener(global::RowCalc row, int firstColumnIndex, int lastColumnIndex, bool isHeader)
        {
            int colCount = this.Columns.Count;
            for (int i = firstColumnIndex; i <= lastColumnIndex && i < colCount; i++)
            {
                GetColumnCal(i).RemoveRowListener(row, isHeader);
            }
        }
    }
}
