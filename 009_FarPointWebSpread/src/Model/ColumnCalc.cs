/*
 * Keeps calculation bookkeeping for one sheet column: the cells, rows, whole columns and
 * row-offset column slices that depend on it, plus link fields for the adjust and dirty chains.
 * Calls about the column itself go to the owning data model or its CalcController, always with a
 * column count of 1. When the column changes, the AddListeners* and *DelayOfListeners methods walk
 * the four lazily created listener sets and forward an adjust, dirty or delay call to each
 * dependent. Slice listeners shift the changed row by their stored offset before forwarding, so a
 * dependent column is only touched at the rows it refers to.
 */
using System;

namespace FarPoint.Web.Spread.Model
{
	
    [Serializable()]
	internal class ColumnCalc
	{

        /// <summary>
        /// Owning model; every delay, dirty-range and expression-linking call for this column is
        /// delegated to it.
        /// </summary>
        private DefaultSheetDataModel dataModel;
        private int column;

        /// <summary>
        /// Neighbour links in the adjust and dirty chains; nothing in this class reads them, and
        /// they are only exposed through the properties below.
        /// </summary>
        private ColumnCalc nextAdjust;
        private ColumnCalc previousAdjust;
        private ColumnCalc nextDirty;
        private ColumnCalc previousDirty;

        /// <summary>
        /// Each dependent set stays null until its first Add, so every reader checks for null
        /// before using it.
        /// </summary>
        private HashSet cellListeners;
        private HashSet rowListeners;
        private HashSet columnListeners;
        /// <summary>
        /// Holds ColumnSlice values rather than ColumnCalc objects, so one listening column can be
        /// registered at several row offsets.
        /// </summary>
        private HashSet columnSliceListeners;

        /// <summary>
        /// Returns the live set, which is null if no cell has ever been added.
        /// </summary>
        internal HashSet CellListeners
        {
            get
            {
                return cellListeners;
            }
        }

        public ColumnCalc(DefaultSheetDataModel dataModel, int column)
        {
            this.dataModel = dataModel;
            this.column = column;
        }

        public DefaultSheetDataModel DataModel
        {
            get { return dataModel; }
        }

        public int Column
        {
            get { return column; }
        }
        
        public ColumnCalc NextAdjust
        {
            get
            {
                return nextAdjust;
            }
            set
            {
                nextAdjust = value;
            }
        }

        public ColumnCalc PreviousAdjust
        {
            get
            {
                return previousAdjust;
            }
            set
            {
                previousAdjust = value;
            }
        }

        public ColumnCalc NextDirty
        {
            get
            {
                return nextDirty;
            }
            set
            {
                nextDirty = value;
            }
        }

        public ColumnCalc PreviousDirty
        {
            get
            {
                return previousDirty;
            }
            set
            {
                previousDirty = value;
            }
        }

        /// <summary>
        /// A null set counts as empty, so this is false both before any listener is added and after
        /// every listener has been removed.
        /// </summary>
        public bool HasListeners
        {
            get
            {
                if (cellListeners != null && cellListeners.Count > 0)
                {
                    return true;
                }
                if (rowListeners != null && rowListeners.Count > 0)
                {
                    return true;
                }
                if (columnListeners != null && columnListeners.Count > 0)
                {
                    return true;
                }
                if (columnSliceListeners != null && columnSliceListeners.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Passes -1 for both row and row count, the same row sentinel that AddListenersToDirty
        /// treats as the whole column.
        /// </summary>
        public void IncrementDelay()
        {
            dataModel.IncrementDelay(-1, column, -1, 1);
        }

        public void IncrementDelay(int row, int rowCount)
        {
            dataModel.IncrementDelay(row, column, rowCount, 1);
        }

        public void DecrementDelay()
        {
            dataModel.DecrementDelay(-1, column, -1, 1);
        }

        public void DecrementDelay(int row, int rowCount)
        {
            dataModel.DecrementDelay(row, column, rowCount, 1);
        }

        /// <summary>
        /// Links the expressions of this single column (count 1); StopListening undoes it with the
        /// same arguments and passes includeNames through unchanged.
        /// </summary>
        public void StartListening(bool includeNames)
        {
            dataModel.LinkColumnExpressions(column, 1, includeNames);
        }

        public void StopListening(bool includeNames)
        {
            dataModel.UnlinkColumnExpressions(column, 1, includeNames);
        }

        /// <summary>
        /// Creates the set on first use; the matching Remove does nothing while the set is still
        /// null.
        /// </summary>
        public void AddCellListener(CellCalc cell)
        {
            if (cellListeners == null)
            {
                cellListeners = new HashSet();
            }
            cellListeners.Add(cell);
        }

        public void RemoveCellListener(CellCalc cell)
        {
            if (cellListeners != null)
            {
                cellListeners.Remove(cell);
            }
        }

        public void AddRowListener(RowCalc row)
        {
            if (rowListeners == null)
            {
                rowListeners = new HashSet();
            }
            rowListeners.Add(row);
        }

        public void RemoveRowListener(RowCalc row)
        {
            if (rowListeners != null)
            {
                rowListeners.Remove(row);
            }
        }

        public void AddColumnListener(ColumnCalc column)
        {
            if (columnListeners == null)
            {
                columnListeners = new HashSet();
            }
            columnListeners.Add(column);
        }

        public void RemoveColumnListener(ColumnCalc column)
        {
            if (columnListeners != null)
            {
                columnListeners.Remove(column);
            }
        }

        /// <summary>
        /// Records a one-row slice of the listening column at the given offset; the row count is
        /// always 1 here.
        /// </summary>
        public void AddColumnListener(ColumnCalc column, int rowOffset)
        {
            if (columnSliceListeners == null)
            {
                columnSliceListeners = new HashSet();
            }
            columnSliceListeners.Add(new ColumnSlice(column, rowOffset, 1));
        }

        /// <summary>
        /// Removal builds a new slice with the same column, offset and count 1, so it finds the
        /// stored entry by the struct's field values and hash code, not by reference.
        /// </summary>
        public void RemoveColumnListener(ColumnCalc column, int rowOffset)
        {
            if (columnSliceListeners != null)
            {
                columnSliceListeners.Remove(new ColumnSlice(column, rowOffset, 1));
            }
        }
        
        public void AddToAdjust()
        {
            dataModel.CalcController.AddAdjustColumn(this);
        }

        public void AddToDirty()
        {
            dataModel.CalcController.AddDirtyColumn(this);
        }

        /// <summary>
        /// Marks only a row range of this column, using the data model's cell-level dirty method
        /// instead of the controller's column-level one.
        /// </summary>
        public void AddToDirty(int row, int rowCount)
        {
            dataModel.AddCellsToDirty(row, column, rowCount, 1);
        }

        /// <summary>
        /// Every slice listener queues its whole column for adjustment, whatever its row offset.
        /// </summary>
        public void AddListenersToAdjust(int row)
        {
            if (cellListeners != null)
            {
                foreach (CellCalc cell in cellListeners)
                {
                    cell.AddToAdjust();
                }
            }
            if (rowListeners != null)
            {
                foreach (RowCalc row2 in rowListeners)
                {
                    row2.AddToAdjust();
                }
            }
            if (columnListeners != null)
            {
                foreach (ColumnCalc col in columnListeners)
                {
                    col.AddToAdjust();
                }
            }
            if (columnSliceListeners != null)
            {
                foreach (ColumnSlice col3 in columnSliceListeners)
                {
                    col3.Column.AddToAdjust();
                }
            }
        }

        /// <summary>
        /// Cell, row and whole-column listeners are always marked dirty in full; only slice
        /// listeners use the row.
        /// </summary>
        public void AddListenersToDirty(int row)
        {
            if (cellListeners != null)
            {
                foreach (CellCalc cell in cellListeners)
                {
                    cell.AddToDirty();
                }
            }
            if (rowListeners != null)
            {
                foreach (RowCalc row2 in rowListeners)
                {
                    row2.AddToDirty();
                }
            }
            if (columnListeners != null)
            {
                foreach (ColumnCalc col in columnListeners)
                {
                    col.AddToDirty();
                }
            }
            if (columnSliceListeners != null)
            {
                // With row -1 the whole slice column is marked. Otherwise the row is shifted by
                // the offset: row 5 with offset -2 marks row 3 for the slice's row count, while
                // row 1 with offset -2 gives -1 and is skipped.
                foreach (ColumnSlice server in columnSliceListeners)
                {
                    if (row == -1)
                    {
                        server.Column.AddToDirty();
                    }
                    else if (row + server.RowOffset >= 0)
                    {
                        server.Column.AddToDirty(row + server.RowOffset, server.RowCount);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same offset shifting as DecrementDelayOfListeners, so paired calls with the
        /// same row touch the same ranges.
        /// </summary>
        public void IncrementDelayOfListeners(int row)
        {
            if (cellListeners != null)
            {
                foreach (CellCalc cell in cellListeners)
                {
                    cell.IncrementDelay();
                }
            }
            if (rowListeners != null)
            {
                foreach (RowCalc row2 in rowListeners)
                {
                    row2.IncrementDelay();
                }
            }
            if (columnListeners != null)
            {
                foreach (ColumnCalc col in columnListeners)
                {
                    col.IncrementDelay();
                }
            }
            if (columnSliceListeners != null)
            {
                foreach (ColumnSlice server in columnSliceListeners)
                {
                    // No -1 case here: a slice is delayed only when row plus its offset is zero or
                    // more.
                    if (row + server.RowOffset >= 0)
                    {
                        server.Column.IncrementDelay(row + server.RowOffset, server.RowCount);
                    }
                }
            }
        }

        public void DecrementDelayOfListeners(int row)
        {
            if (cellListeners != null)
            {
                foreach (CellCalc cell in cellListeners)
                {
                    cell.DecrementDelay();
                }
            }
            if (rowListeners != null)
            {
                foreach (RowCalc row2 in rowListeners)
                {
                    row2.DecrementDelay();
                }
            }
            if (columnListeners != null)
            {
                foreach (ColumnCalc col in columnListeners)
                {
                    col.DecrementDelay();
                }
            }
            if (columnSliceListeners != null)
            {
                foreach (ColumnSlice server in columnSliceListeners)
                {
                    if (row + server.RowOffset >= 0)
                    {
                        server.Column.DecrementDelay(row + server.RowOffset, server.RowCount);
                    }
                }
            }
        }
       
        public override string ToString()
        {
            return "{ColumnCalc}";
        }

        /// <summary>
        /// Immutable value pairing a listening column with the row offset and row count at which it
        /// reads this column.
        /// </summary>
        private struct ColumnSlice
        {

            private readonly ColumnCalc column;
            private readonly int rowOffset;
            private readonly int rowCount;

            public ColumnSlice(ColumnCalc column, int rowOffset, int rowCount)
            {
                this.column = column;
                this.rowOffset = rowOffset;
                this.rowCount = rowCount;
            }

            public ColumnCalc Column
            {
                get { return column; }
            }

            public int RowOffset
            {
                get { return rowOffset; }
            }

            public int RowCount
            {
                get { return rowCount; }
            }

            /// <summary>
            /// Combines the three fields with multiplier 31. For example, column hash 7, offset 2
            /// and count 1 give 31*7+2 = 219, then 31*219+1 = 6790. Equal slices therefore hash
            /// alike, which the Remove lookup relies on.
            /// </summary>
            public override int GetHashCode()
            {
                int code = column.GetHashCode();
                code = 31 * code + rowOffset;
                code = 31 * code + rowCount;
                return code;
            }

        }
	}
}
