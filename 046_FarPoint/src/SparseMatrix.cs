using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Data holder class for SpreadSheet
/// </summary>
[Serializable]
internal partial class SparseMatrix : ISerializable, IDeserializationCallback
{
    #region Member Variables
    /// <summary>
    /// One below int.MaxValue so that a count plus the one-slot shift used in rows still fits in an
    /// int: 2147483646 + 1 = int.MaxValue.
    /// </summary>
    private static readonly int MaxSize = 2147483646;
    /// <summary>
    /// Row nodes are shifted by one. Slot 0 holds the per-column count node and slot r+1 holds row
    /// r. Inside each row node, slot 0 holds that row's count of non-null cells and slot c+1 holds
    /// column c.
    /// </summary>
    internal SparseArray2 rows;
    internal int RowCountValue = 0;
    internal int ColumnCountValue = 0;
    private const int SAVE_VERSION = 1;

    /// <summary>
    /// Kept as one past the last column index with data, so 0 means no column holds data. The
    /// indexer sets it to column + 1.
    /// </summary>
    internal int DataColumnLimit = 0;     //Number of max columns with data
    /// <summary>
    /// Kept as one past the last row index with data, so 0 means no row holds data.
    /// </summary>
    internal int DataRowLimit = 0;        //Number of max rows with data

    /// <summary>
    /// Total non-null cells across the matrix. The indexer and the range operations keep it in
    /// step, and it is recomputed after deserialization.
    /// </summary>
    internal int ElementCountValue = 0;

    #endregion

    #region Constructors
    /// <summary>
    /// The default constructor creates an empty matrix with rows and columns
    /// </summary>
    public SparseMatrix()
    {
        // Length 1 covers only the column-count slot, so there are no row slots yet.
        rows = new SparseArray2(1);
    }

    /// <summary>
    /// Construct a SparseMatrix with a given dimensions, up to <see cref="MaxSize"/> in each direction
    /// </summary>
    /// <param name="row">Altitude</param>
    /// <param name="column">Longitude</param>
    public SparseMatrix(int row, int column)
    {
        // Sizes above MaxSize are clamped rather than rejected.
        RowCountValue = (row <= MaxSize ? row : MaxSize);
        ColumnCountValue = (column <= MaxSize ? column : MaxSize);
        // The extra slot is the column-count node at index 0.
        rows = new SparseArray2(RowCountValue + 1);
    }
    /// <summary>
    /// Construct a SparseMatrix from a multi-dimensional array
    /// </summary>
    /// <param name="row">Altitude</param>
    /// <param name="column">Longitude</param>
    /// <param name="array">Pre-allocated data arrays</param>
    public SparseMatrix(int row, int column, object[,] array)
        : this(row, column)
    {
        if (array == null)
            return;

        // Lower bounds are honoured so arrays that do not start at 0 are read from their first
        // element.
        int lowerRow = array.GetLowerBound(0);
        int lowerColumn = array.GetLowerBound(1);
        // Only the overlap of the array and the requested size is copied. Array rows beyond row
        // are ignored, and matrix rows beyond the array stay empty. For example, bounds 1..3 give
        // 3 - 1 + 1 = 3 rows.
        int rowTemp = Math.Min(row, array.GetUpperBound(0) - lowerRow + 1);
        int columnTemp = Math.Min(column, array.GetUpperBound(1) - lowerColumn + 1);

        for (int i = 0; i < rowTemp; i++)
        {
            for (int j = 0; j < columnTemp; j++)
            {
                // Nulls are skipped so empty cells never touch the counts.
                if (array[lowerRow + i, lowerColumn + j] != null)
                    this[i, j] = array[lowerRow + i, lowerColumn + j];
            }
        }
    }

    /// <summary>
    /// Constructor for Deserializion
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    protected SparseMatrix(SerializationInfo info, StreamingContext context)
    {
        // The keys must match those written in GetObjectData.
        int saveVersion = info.GetInt32("SparseMatrix_saveVersion");
        RowCountValue = info.GetInt32("rowCount");
        ColumnCountValue = info.GetInt32("columnCount");
        DataRowLimit = info.GetInt32("dataRows");
        DataColumnLimit = info.GetInt32("dataColumns");
        rows = (SparseArray2)info.GetValue("rows", typeof(SparseArray2));

        // Version 1 - serialization
        if (saveVersion > 0)
        {
            // Streams of version 0 carry no element count. In that case the count stays 0 until
            // OnDeserialization recomputes it.
            ElementCountValue = info.GetInt32("elementCount");
            if (ElementCountValue > 0)
            {
                // Capacity is reserved up front for the known number of elements.
                rows.EnsureSparseCapacity(ElementCountValue);
            }
        }
        // Subscribes so that a promotion inside rows raises Changed on this matrix.
        rows.Changed += new EventHandler(NodePromotedEventHandler);
    }

    #endregion

    #region Deserialization Callback
    void IDeserializationCallback.OnDeserialization(Object e)
    {
        // The total is rebuilt from each row's slot 0, replacing whatever the stream stored.
        ElementCountValue = 0;
        int i = 0;
        SparseArray2 node = (SparseArray2)rows.GetNext(ref i);
        while (node != null)
        {
            ElementCountValue += GetNodeCount(node);
            node = (SparseArray2)rows.GetNext(ref i);
        }
    }
    #endregion

    #region Properties

    /// <summary>
    /// Maximum Number of rows and columns
    /// </summary>
    public static int MaxDimensionValue
    {
        get { return MaxSize; }
    }
    #endregion

    #region Event
    /// <summary>
    /// RalraNo internal use only
    /// </summary>
    public event EventHandler Changed;

    /// <summary>
    /// Raises the <see cref="Changed"/> event
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnChanged(EventArgs e)
    {
        if (Changed != null && !bulkImporting)
        {
            Changed(this, e);
        }
    }

    /// <summary>
    /// The handler unsubscribes itself first, so one promotion raises Changed at most once per
    /// subscription.
    /// </summary>
    private void NodePromotedEventHandler(object sender, EventArgs e)
    {
        rows.Changed -= new EventHandler(NodePromotedEventHandler);
        OnChanged(EventArgs.Empty);
    }

    #endregion

    #region ISerialize Implementation
    /// <summary>
    /// Returns an object representing the data to serialize for this object.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Every key written here is read back by the deserialization constructor.
        info.AddValue("SparseMatrix_saveVersion", SAVE_VERSION);
        info.AddValue("rowCount", RowCountValue);
        info.AddValue("columnCount", ColumnCountValue);
        info.AddValue("dataRows", DataRowLimit);
        info.AddValue("dataColumns", DataColumnLimit);
        info.AddValue("rows", rows);
        info.AddValue("elementCount", ElementCountValue);
    }
    #endregion

    #region SparseMatrix helper functions

    /// <summary>
    /// Return the count of elements in column whose value is not null
    /// </summary>
    /// <param name="column">0 based column</param>
    /// <returns>element count</returns>
    public int GetColumnCount(int column)
    {
        // Column counts live in the node at rows[0], shifted to column + 1.
        SparseArray2 node = (SparseArray2)this.rows[0];
        if (node == null)
        {
            return 0;
        }

        // Slot 0 of this node is not a column. The + 1 skips it.
        var obj = node != null ? node[column + 1] : null;
        if (obj == null)
            return 0;
        return (int)obj;
    }
    private void SetColumnCount(int column, int count)
    {
        SparseArray2 node = (SparseArray2)this.rows[0];
        if (node == null)
        {
            node = new SparseArray2(this.ColumnCountValue + 1);
            node.UnpackedLength = 16384;
            this.rows[0] = node;
        }
        if (count > 0)
        {
            // A positive count is stored as a boxed int.
            node[column + 1] = count;
        }
        else
        {
            // A zero count is stored as null, so an empty column takes no slot and drops out of
            // PopulatedEnd.
            node[column + 1] = null;
        }
    }
    private void IncrementColumnCount(int column)
    {
        SparseArray2 node = (SparseArray2)this.rows[0];
        if (node == null)
        {
            node = new SparseArray2(this.ColumnCountValue + 1);
            node.UnpackedLength = 16384;
            this.rows[0] = node;
        }
        var obj = node[column + 1];
        var count = obj != null ? (int)obj : 0;
        node[column + 1] = count + 1;
    }
    private void DecrementColumnCount(int column)
    {
        SparseArray2 node = (SparseArray2)this.rows[0];
        if (node == null)
        {
            node = new SparseArray2(this.ColumnCountValue + 1);
            node.UnpackedLength = 16384;
            this.rows[0] = node;
        }
        var obj = node[column + 1];
        var count = obj != null ? (int)obj : 0;
        // The count is never stored below one. A last decrement, or one on a missing count, clears
        // the slot.
        if (count - 1 > 0)
            node[column + 1] = count - 1;
        else
            node[column + 1] = null;
    }
    /// <summary>
    /// Return the count of elements in row whose value is not null
    /// </summary>
    /// <param name="row">0 based row</param>
    /// <returns>element count</returns>
    public int GetRowCount(int row)
    {
        // Slot 0 of a row node is that row's cell count, not a cell.
        SparseArray2 node = (SparseArray2)this.rows[row + 1];
        var obj = node != null ? node[0] : null;
        if (obj == null)
            return 0;
        return (int)obj;
    }
    private int GetNodeCount(SparseArray2 node)
    {
        var obj = node != null ? node[0] : null;
        if (obj == null)
            return 0;
        return (int)obj;
    }
    private void SetRowCount(int row, int count)
    {
        if (count > 0)
        {
            // A node is created only when there is something to count.
            SparseArray2 node = (SparseArray2)this.rows[row + 1];
            if (node == null)
            {
                node = new SparseArray2(this.ColumnCountValue + 1);
                node.UnpackedLength = 16384;
                this.rows[row + 1] = node;
            }
            node[0] = count;
        }
        else
        {
            // A row left with no cells is dropped entirely rather than kept with a zero count.
            this.rows[row + 1] = null;
        }
    }
    private void SetNodeCount(SparseArray2 node, int count)
    {
        if (count > 0)
        {
            node[0] = count;
        }
        else
        {
            // Clears only the count slot. The node stays in rows.
            node[0] = null;
        }
    }
    private void DecrementNodeCount(SparseArray2 node)
    {
        object obj = node[0];
        int count = obj != null ? (int)obj : 0;
        // Same rule as the column counts: a count is never stored below one.
        if (count - 1 > 0)
            node[0] = count - 1;
        else
            node[0] = null;
    }
    /// <summary>
    /// Set the last occupied row and column containing data
    /// </summary>
    protected void UpdateDataBounds()
    {
        SparseArray2 node = (SparseArray2)this.rows[0];
        // The column-count node is shifted by one. The final - 1 turns its populated end back into
        // one past the last column with data. For example, if only column 4 holds data, slot 5 is
        // the last filled slot and the limit becomes 5.
        DataColumnLimit = Math.Max(0, (node != null ? node.PopulatedEnd - 1 : 0));
        // The same shift applies to rows. Slot 0 is the column-count node.
        DataRowLimit = Math.Max(0, this.rows.PopulatedEnd - 1);
    }

    /// <summary>
    /// Called after the cells held here were changed from outside (moved, copied or cleared with
    /// the sheet): the data bounds are measured again and Changed is raised.
    /// </summary>
    internal void NotifyUpdate()
    {
        UpdateDataBounds();
        OnChanged(EventArgs.Empty);
    }

    internal int GetRowDataLength(int row)
    {
        SparseArray2 node = rows[row + 1] as SparseArray2;
        if (node == null)
            return -1;
        // Minus 2 removes both the shift and the end-is-exclusive step, giving the last filled
        // column index, or -1 when no node exists.
        return node.PopulatedEnd - 2;
    }

    internal int FindLastRowInColumn(int column)
    {
        // The walk stops once it has seen as many cells in this column as the column count
        // records.
        int count = GetColumnCount(column);
        if (count <= 0)
            return -1;
        int row = -1;
        do
        {
            row = GetNextRow(row);
            SparseArray2 node = rows[row + 1] as SparseArray2;
            if (node != null && node[column + 1] != null)
                count--;
        } while (count > 0);
        return row;
    }
    #endregion
    /// <devdoc>
    /// The indexer property is the primary means of setting elements into the matrix.
    /// </devdoc>
    /// <param name="row">The 0 based row </param>
    /// <param name="column">The 0 based column</param>
    public object this[int row, int column]
    {
        get
        {
            // Bounds are checked against the logical size, not against what is stored.
            if ((row < 0) || (row >= RowCountValue))
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex7"), row.ToString(), RowCountValue.ToString()));
            }
            if ((column < 0) || (column >= ColumnCountValue))
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex8"), column.ToString(), ColumnCountValue.ToString()));
            }

            SparseArray2 node = (SparseArray2)rows[row + 1];
            if (node == null)
            {
                return null;
            }
            return node[column + 1];
        }
        set
        {
            if ((row < 0) || (row >= RowCountValue))
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex7"), row.ToString(), RowCountValue.ToString()));
            }
            if ((column < 0) || (column >= ColumnCountValue))
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex8"), column.ToString(), ColumnCountValue.ToString()));
            }

            // Both counts are read before the write so the change can be applied as a delta.
            SparseArray2 node = (SparseArray2)rows[row + 1];
            int rowCount2 = GetColumnCount(column);
            int count = GetRowCount(row);
            object prevValue;

            // Null is the only way to mark a cell empty. Writing null removes the cell from every
            // count.
            bool notnull = value != null;

            // The limits grow at once for a non-null write. UpdateDataBounds at the end recomputes
            // them from storage in every case.
            if (this.DataRowLimit <= row && notnull)
                this.DataRowLimit = row + 1;
            if (this.DataColumnLimit <= column && notnull)
                this.DataColumnLimit = column + 1;

            // A node is created only for a non-null value. Writing null into an absent row
            // allocates nothing.
            if (notnull && node == null)
            {
                node = new SparseArray2(this.ColumnCountValue + 1);
                node.UnpackedLength = 16384;
                this.rows[row + 1] = node;
            }

            prevValue = node != null ? node[column + 1] : null;

            // The counts change only when the cell flips between empty and filled. Overwriting one
            // value with another leaves them alone.
            if (!notnull && prevValue != null)
            {
                rowCount2--;
                count--;
                this.ElementCountValue--;
            }
            else if (notnull && prevValue == null)
            {
                rowCount2++;
                count++;
                this.ElementCountValue++;
            }

            // Manage the 0 row just so we don't store empty array elements
            if (count == 0)
            {
                this.rows[row + 1] = null;
                node = null;
            }
            else
            {
                SetRowCount(row, count);
            }

            // Manage the 0 column just so we don't store empty array elements
            SetColumnCount(column, rowCount2);

            // The value is written last, after every count reflects it.
            if (node != null)
                node[column + 1] = value;
            // Recomputed so that clearing the last cell in a row or column shrinks the limits.
            UpdateDataBounds();
        }
    }

    /// <summary>
    /// Rows of the matrix, the second dimension of an array
    /// </summary>
    public int RowCount
    {
        get
        {
            return RowCountValue;
        }
        set
        {
            // Resizing goes through RemoveRows or InsertRows. Shrinking discards data in the cut
            // rows and updates all counts.
            if (value < 0 || value > MaxSize)
                throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowsCount"), value.ToString(), MaxSize.ToString()));

            if (this.RowCountValue > value)
                RemoveRows(value, this.RowCountValue - value);
            else if (this.RowCountValue < value)
                InsertRows(this.RowCountValue, value - this.RowCountValue);
        }
    }

    /// <summary>
    /// Columns of the matrix, the first dimension of an array
    /// </summary>
    public int ColumnCount
    {
        get
        {
            return ColumnCountValue;
        }
        set
        {
            // Same rule as RowCount, applied to columns.
            if (value < 0 || value > MaxSize)
                throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnCount"), value.ToString(), MaxSize.ToString()));

            if (ColumnCountValue > value)
                RemoveColumns(value, ColumnCountValue - value);
            else if (ColumnCountValue < value)
                InsertColumns(ColumnCountValue, value - ColumnCountValue);
        }
    }

    /// <summary>
    /// Number of the last occupied row containing data.
    /// </summary>
    public int DataRows
    {
        get
        {
            return DataRowLimit;
        }
    }

    /// <summary>
    /// Number of the last occupied column containing data
    /// </summary>
    public int DataColumns
    {
        get
        {
            return DataColumnLimit;
        }
    }

    internal bool IsEmpty()
    {
        // The matrix counts as empty when either limit is 0.
        return (this.DataRows == 0 || this.DataColumns == 0);
    }
    /// <summary>
    /// Clear the matrix
    /// </summary>
    public void Reset()
    {
        // The new array also drops the column-count node at slot 0, so every count returns to zero
        // together.
        rows = new SparseArray2(this.RowCountValue + 1);
        rows[0] = null;
        DataRowLimit = 0;
        DataColumnLimit = 0;
        this.ElementCountValue = 0;
    }

    /// <summary>
    /// Remove a row from the matrix
    /// </summary>
    /// <param name="row">Index of the ro to remove, zero based</param>
    public void ClearRow(int row)
    {
        if (row < 0 || row >= this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex7"), row.ToString(), this.RowCountValue.ToString()));

        // Rows at or past the limit hold no data, so there is nothing to clear.
        if (row < DataRowLimit)
        {
            SparseArray2 CellSegment = (SparseArray2)rows[row + 1];
            if (CellSegment != null)
            {
                int col = 0;
                // Each filled slot in the row lowers its column's count. col - 1 undoes the shift.
                CellSegment.GetNext(ref col);
                while (col != -1)
                {
                    DecrementColumnCount(col - 1);
                    CellSegment.GetNext(ref col);
                }
                // The row's own count is subtracted from the total before the node is discarded.
                this.ElementCountValue -= GetNodeCount(CellSegment);
                rows[row + 1] = null;

                UpdateDataBounds();
            }
        }
    }
    /// <summary>
    /// Removes a column from the matrix
    /// </summary>
    /// <param name="column">Index of the column to remove, zero based</param>
    public void ClearColumn(int column)
    {
        if (column < 0 || column >= this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex8"), column.ToString(), this.ColumnCountValue.ToString()));

        if (column < DataColumnLimit)
        {
            // The column total is captured before the loop clears the cells it counts.
            int elemCount = GetColumnCount(column);
            int row = 0;
             var cell = (SparseArray2)rows.GetNext(ref row);
            while (cell != null)
            {
                if (cell[column + 1] != null)
                {
                    this.DecrementNodeCount(cell);
                    cell[column + 1] = null;
                    if (GetNodeCount(cell) == 0)
                        rows[row] = null;
                }
                cell = (SparseArray2)rows.GetNext(ref row);
            }
            // The whole column total leaves the element count at once. The loop only adjusted
            // per-row counts.
            ElementCountValue -= elemCount;
            SetColumnCount(column, 0);
            UpdateDataBounds();
        }
    }

    /// <summary>
    /// Removes a range of data from the matrix
    /// </summary>
    /// <param name="rowFrom">zero based starting row index</param>
    /// <param name="columnFrom">zero based starting column index</param>
    /// <param name="rowTo">zero based ending row index</param>
    /// <param name="columnTo">zero based ending column index</param>
    public void ClearRange(int rowFrom, int columnFrom, int rowTo, int columnTo)
    {
        if (rowFrom < 0 || rowFrom >= this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStartingRowIndex"), rowFrom.ToString(), this.RowCountValue.ToString()));

        if (columnFrom < 0 || columnFrom >= this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStartingColumnIndex"), columnFrom.ToString(), this.ColumnCountValue.ToString()));

        if (rowTo < rowFrom || rowTo >= this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingRowIndex"), rowTo.ToString(), rowFrom.ToString(), this.RowCountValue.ToString()));

        if (columnTo < columnFrom || columnTo >= this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingColumnIndex"), columnTo.ToString(), columnFrom.ToString(), this.ColumnCountValue.ToString()));

        ClearRangeInternal(rowFrom, columnFrom, rowTo, columnTo);
        UpdateDataBounds();
    }
    /// <summary>
    /// Removes a range of data from the matrix
    /// </summary>
    /// <param name="rowFrom">zero based starting row index</param>
    /// <param name="columnFrom">zero based starting column index</param>
    /// <param name="rowTo">zero based ending row index</param>
    /// <param name="columnTo">zero based ending column index</param>
    protected void ClearRangeInternal(int rowFrom, int columnFrom, int rowTo, int columnTo)
    {
        // A range that starts past the data has nothing to clear.
        if (rowFrom >= this.DataRowLimit || columnFrom >= this.DataColumnLimit)      //beyond data range
            return;

        // The ends are clamped to the last row and column that hold data.
        if (rowTo >= DataRowLimit)
            rowTo = DataRowLimit - 1;
        if (columnTo >= DataColumnLimit)
            columnTo = DataColumnLimit - 1;

        int count, col;
        int row = rowFrom;
        var delRows = new List<int>();

        SparseArray2 cells = (SparseArray2)rows.GetNext(ref row);
        while (cells != null && row <= rowTo + 1)
        {
            // The row count is updated once per row after its cells in the range have been
            // tallied.
            count = GetNodeCount(cells);
            col = columnFrom;
            cells.GetNext(ref col);
            while (col != -1 && col <= columnTo + 1)
            {
                DecrementColumnCount(col - 1);
                count--;
                ElementCountValue--;
                cells.GetNext(ref col);
            }
            if (count > 0)
            {
                SetNodeCount(cells, count);
                // Removing a span and then inserting the same length blanks those slots without
                // shifting later columns.
                cells.RemoveRange(columnFrom + 1, columnTo - columnFrom + 1);
                cells.Insert(columnFrom + 1, columnTo - columnFrom + 1);
            }
            else
            {
                delRows.Add(row);
            }

            cells = (SparseArray2)rows.GetNext(ref row);
        }
        int nCnt = delRows.Count;
        // Rows are dropped after the walk rather than during it, so GetNext is not disturbed
        // mid-iteration.
        for (int i = nCnt - 1; i >= 0; i--)
        {
            rows[delRows[i]] = null;
        }
    }

    /// <summary>
    /// Copies a block into a buffer whose rows and columns start at 0, with no count slots. An
    /// empty source row leaves a gap, but iTemp still advances so later rows keep their offsets.
    /// </summary>
    private void CopyToBuffer(int rowFrom, int columnFrom, int rowTo, int columnTo, SparseArray2 src, bool moveMatch)
    {
        SparseArray2 node, srcNode;
        int iTemp = 0;
        int columnTo1 = columnTo - columnFrom + 1;
        // The buffer is emptied first so a reused buffer carries no stale rows.
        src.Clear();
        for (int i = rowFrom + 1; i <= rowTo + 1; i++)
        {
            srcNode = (SparseArray2)rows[i];
            if (srcNode != null)
            {
                node = new SparseArray2(columnTo1);
                node.UnpackedLength = srcNode.UnpackedLength;
                src[iTemp] = node;
                SparseArray2.CopyRange(srcNode, columnFrom + 1, node, 0, columnTo1, moveMatch);
            }

            iTemp++;
        }
    }

    /// <summary>
    /// Pastes buffered rows starting at row and column. Counts are first lowered for every cell
    /// already in the destination row from column onward, then raised for every cell present after
    /// the copy, so the counts match the final contents.
    /// </summary>
    private void PasteFromBuffer(SparseArray2 src, int row, int column)
    {
        SparseArray2 cells, node;
        int count, col;
        int destRow = 0;
        destRow = row + 1;
        for (int i = 0; i < src.PopulatedEnd; i++)
        {
            var cell = (SparseArray2)src[i];
            // Buffer rows with no data leave the destination row untouched.
            if (cell != null && cell.PopulatedEnd > 0)
            {
                node = (SparseArray2)this.rows[destRow];
                if (node == null)
                {
                    node = new SparseArray2(this.ColumnCountValue + 1);
                    node.UnpackedLength = cell.UnpackedLength;
                    this.rows[destRow] = node;
                }
                count = GetNodeCount(node);
                col = column;
                node.GetNext(ref col);
                while (col != -1)
                {
                    DecrementColumnCount(col - 1);
                    count--;
                    ElementCountValue--;
                    node.GetNext(ref col);
                }
                // The buffer has no count slot, so source offset 0 maps to column + 1.
                SparseArray2.CopyRange(cell, 0, node, column + 1, cell.PopulatedEnd, false);
                col = column;
                node.GetNext(ref col);
                while (col != -1)
                {
                    IncrementColumnCount(col - 1);
                    count++;
                    ElementCountValue++;
                    node.GetNext(ref col);
                }
                if (count > 0)
                {
                    SetNodeCount(node, count);
                }
                else
                {
                    this.rows[destRow] = null;
                }
            }
            // Stops at the row count so rows never extend past the logical size.
            if (destRow >= this.RowCountValue)
                break;
            destRow++;
        }
    }
    /// <summary>
    /// Cut and paste a range of data forward or down
    /// </summary>
    /// <param name="rowFrom">The start row of the source range ; zero based</param>
    /// <param name="columnFrom">The start column of the source range ; zero based</param>
    /// <param name="rowTo">The end row of the source range ; zero based</param>
    /// <param name="columnTo">The end column of the source range ; zero based</param>
    /// <param name="destRow">The start row of detination range ; zero based</param>
    /// <param name="destColumn">The start column of detination range ; zero based</param>
    /// <param name="moveMatch">move matching</param>
    public void MoveRange(int rowFrom, int columnFrom, int rowTo, int columnTo, int destRow, int destColumn, bool moveMatch)
    {
        if (rowFrom < 0 || rowFrom >= this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStartingRowIndex"), rowFrom.ToString(), this.RowCountValue.ToString()));

        if (columnFrom < 0 || columnFrom >= this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStartingColumnIndex"), columnFrom.ToString(), this.ColumnCountValue.ToString()));

        if (rowTo < rowFrom || rowTo >= this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingRowIndex"), rowTo.ToString(), rowFrom.ToString(), this.RowCountValue.ToString()));

        if (columnTo < columnFrom || columnTo >= this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingColumnIndex"), columnTo.ToString(), columnFrom.ToString(), this.ColumnCountValue.ToString()));

        if (destRow < 0 || destRow >= this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidDestinationRow"), destRow.ToString(), this.RowCountValue.ToString()));

        if (destColumn < 0 || destColumn >= this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidDestinationColumn"), destColumn.ToString(), this.ColumnCountValue.ToString()));

        // The buffer holds one slot per source row.
        SparseArray2 src = new SparseArray2(rowTo - rowFrom + 1);
        // The source width is trimmed so the block fits at the destination. For example, with 10
        // columns, destColumn 8 and columns 0..4, columnTo becomes 1 and two columns move.
        if (columnTo - columnFrom + 1 > this.ColumnCountValue - destColumn)
            columnTo = columnFrom + this.ColumnCountValue - destColumn - 1;
        // The buffer is taken before the destination is cleared, so overlapping ranges paste the
        // original values.
        CopyToBuffer(rowFrom, columnFrom, rowTo, columnTo, src, moveMatch);
        ClearRangeInternal(destRow, destColumn, destRow + rowTo - rowFrom, destColumn + columnTo - columnFrom);
        PasteFromBuffer(src, destRow, destColumn);


        // The limits are first widened to cover the pasted block, then recomputed from storage.
        this.DataRowLimit = Math.Max(this.DataRowLimit, destRow + rowTo - rowFrom + 1);
        this.DataColumnLimit = Math.Max(this.DataColumnLimit, destColumn + columnTo - columnFrom + 1);
        UpdateDataBounds();
    }

    /// <summary>
    /// Copies a range of data forward or down
    /// </summary>
    /// <param name="rowFrom">The start row of the source range ; zero based</param>
    /// <param name="columnFrom">The start column of the source range ; zero based</param>
    /// <param name="rowTo">The end row of the source range ; zero based</param>
    /// <param name="columnTo">The end column of the source range ; zero based</param>
    /// <param name="destRow">The start row of detination range ; zero based</param>
    /// <param name="destColumn">The start column of detination range ; zero based</param>
    public void CopyRange(int rowFrom, int columnFrom, int rowTo, int columnTo, int destRow, int destColumn)
    {
        if (rowFrom < 0 || rowFrom >= this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStartingRowIndex"), rowFrom.ToString(), this.RowCountValue.ToString()));

        if (columnFrom < 0 || columnFrom >= this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStartingColumnIndex"), columnFrom.ToString(), this.ColumnCountValue.ToString()));

        if (rowTo < rowFrom || rowTo >= this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingRowIndex"), rowTo.ToString(), rowFrom.ToString(), this.RowCountValue.ToString()));

        if (columnTo < columnFrom || columnTo >= this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingColumnIndex"), columnTo.ToString(), columnFrom.ToString(), this.ColumnCountValue.ToString()));

        if (destRow < 0 || destRow >= this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidDestinationRow"), destRow.ToString(), this.RowCountValue.ToString()));

        if (destColumn < 0 || destColumn >= this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidDestinationColumn"), destColumn.ToString(), this.ColumnCountValue.ToString()));

        // Uses the same buffer and trimming steps as MoveRange.
        SparseArray2 src = new SparseArray2(rowTo - rowFrom + 1);
        if (columnTo - columnFrom + 1 > this.ColumnCountValue - destColumn)
            columnTo = columnFrom + this.ColumnCountValue - destColumn - 1;
        CopyToBuffer(rowFrom, columnFrom, rowTo, columnTo, src, false);
        ClearRangeInternal(rowFrom, columnFrom, rowTo, columnTo);
        ClearRangeInternal(destRow, destColumn, destRow + rowTo - rowFrom, destColumn + columnTo - columnFrom);
        PasteFromBuffer(src, destRow, destColumn);
        this.DataRowLimit = Math.Max(this.DataRowLimit, destRow + rowTo - rowFrom + 1);
        DataColumnLimit = Math.Max(DataColumnLimit, destColumn + columnTo - columnFrom + 1);
        UpdateDataBounds();
    }


    /// <summary>
    /// Swaps a range of data forward or down
    /// </summary>
    /// <param name="rowFrom">The start row of range to swap ; zero based</param>
    /// <param name="columnFrom">The start column of range to swap ; zero based</param>
    /// <param name="rowTo">The end row of range to swap ; zero based</param>
    /// <param name="columnTo">The end column of range to swap ; zero based</param>
    /// <param name="destRow">The start row of the other range to swap ; zero based</param>
    /// <param name="destColumn">The start column of the other range to swap ; zero based</param>
    public void SwapRange(int rowFrom, int columnFrom, int rowTo, int columnTo, int destRow, int destColumn)
    {
        if (rowFrom < 0 || rowFrom >= this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStartingRowIndex"), rowFrom.ToString(), this.RowCountValue.ToString()));

        if (columnFrom < 0 || columnFrom >= this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStartingColumnIndex"), columnFrom.ToString(), this.ColumnCountValue.ToString()));

        if (rowTo < rowFrom || rowTo >= this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingRowIndex"), rowTo.ToString(), rowFrom.ToString(), this.RowCountValue.ToString()));

        if (columnTo < columnFrom || columnTo >= this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingColumnIndex"), columnTo.ToString(), columnFrom.ToString(), this.ColumnCountValue.ToString()));

        if (destRow < 0 || destRow >= this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidDestinationRow"), destRow.ToString(), this.RowCountValue.ToString()));

        if (destColumn < 0 || destColumn >= this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidDestinationColumn"), destColumn.ToString(), this.ColumnCountValue.ToString()));

        // One buffer per side.
        SparseArray2 src1 = new SparseArray2(rowTo - rowFrom + 1);
        SparseArray2 src2 = new SparseArray2(rowTo - rowFrom + 1);
        if (columnTo - columnFrom + 1 > this.ColumnCountValue - destColumn)
            columnTo = columnFrom + this.ColumnCountValue - destColumn - 1;
        // Both buffers are filled before anything is cleared, so each side pastes what the other
        // held before the swap.
        CopyToBuffer(rowFrom, columnFrom, rowTo, columnTo, src1, false);
        CopyToBuffer(destRow, destColumn, destRow + rowTo - rowFrom, destColumn + columnTo - columnFrom, src2, false);
        ClearRangeInternal(rowFrom, columnFrom, rowTo, columnTo);
        ClearRangeInternal(destRow, destColumn, destRow + rowTo - rowFrom, destColumn + columnTo - columnFrom);
        // Both ranges are cleared first, so each paste lands in an empty region.
        PasteFromBuffer(src1, destRow, destColumn);
        PasteFromBuffer(src2, rowFrom, columnFrom);
        this.DataRowLimit = Math.Max(this.DataRowLimit, destRow + rowTo - rowFrom + 1);
        DataColumnLimit = Math.Max(DataColumnLimit, destColumn + columnTo - columnFrom + 1);
        UpdateDataBounds();
    }
    /// <summary>
    /// Inserts rows into the matrix
    /// </summary>
    /// <param name="row">Index of the row to insert ; zero based</param>
    /// <param name="count">Number of rows to insert</param>
    public void InsertRows(int row, int count)
    {
        if (row < 0 || row > this.RowCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex7"), row.ToString(), this.RowCountValue.ToString()));

        // The count is limited by the data extent, not the row count, so the data can always be
        // shifted down by count rows.
        if (!(count > 0 && count + this.DataRowLimit <= MaxSize))
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount3"), count.ToString(), (MaxSize - this.DataRowLimit).ToString()));

        // Inserting at or past the last data row shifts nothing. Storage only grows.
        if (row < DataRowLimit)
        {
            // Row slots are shifted by one, so row r sits at r + 1.
            this.rows.Insert(row + 1, count);
            DataRowLimit = DataRowLimit + count;
            UpdateDataBounds();
        }
        else
        {
            // update row index with no data stored
            this.rows.Length = this.rows.Length + count;
        }
        this.RowCountValue += count;
    }
    /// <summary>
    /// Inserts columns into the matrix
    /// </summary>
    /// <param name="column">Index of the column to insert ; zero based</param>
    /// <param name="count">Number of matrix to insert</param>
    public void InsertColumns(int column, int count)
    {
        if (column < 0 || column > this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex8"), column.ToString(), this.ColumnCountValue.ToString()));

        if (!(count > 0 && count + this.DataColumnLimit <= MaxSize))
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount3"), count.ToString(), (MaxSize - this.DataColumnLimit).ToString()));

        int row = -1;
        if (column < this.DataColumnLimit)
        {
            SparseArray2 cells = (SparseArray2)(this.rows.GetNext(ref row));
            while (cells != null)
            {
                cells.Insert(column + 1, count);
                cells = (SparseArray2)(this.rows.GetNext(ref row));
            }

            this.DataColumnLimit = this.DataColumnLimit + count;
            UpdateDataBounds();
        }
        else
        {
            // update row index with no data stored
            SparseArray2 cells = (SparseArray2)(this.rows.GetNext(ref row));
            while (cells != null)
            {
                cells.Length = cells.Length + count;
                cells = (SparseArray2)(this.rows.GetNext(ref row));
            }
        }
        this.ColumnCountValue += count;
    }
    /// <summary>
    /// Removes rows from the matrix
    /// </summary>
    /// <param name="row">Index of the row from which the remove row starts at, zero based</param>
    /// <param name="count">Number of rows to remove</param>
    public void RemoveRows(int row, int count)
    {
        // row + count must not run past the row count.
        if (row < 0 || row > this.RowCountValue - count)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex7"), row.ToString(), this.RowCountValue.ToString()));

        if (!(count > 0 && count <= this.RowCountValue))
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount3"), count.ToString(), (MaxSize - this.DataRowLimit).ToString()));

        if (row < DataRowLimit)
        {
            int row1 = row;
            SparseArray2 node = (SparseArray2)this.rows.GetNext(ref row1);
            // row1 is a storage index. Nodes up to row + count are the rows being removed, and
            // each of their cells lowers its column count.
            while (node != null && row1 < row + count + 1)
            {
                int col = 0;
                this.ElementCountValue -= GetNodeCount(node);
                node.GetNext(ref col);
                while (col != -1)
                {
                    SetColumnCount(col - 1, GetColumnCount(col - 1) - 1);
                    node.GetNext(ref col);
                }

                node = (SparseArray2)this.rows.GetNext(ref row1);
            }

            // The removal happens after the counts are adjusted, because the nodes are needed to
            // find the affected columns.
            this.rows.RemoveRange(row + 1, count);
            UpdateDataBounds();
        }
        else
            // update row index with no data stored
            this.rows.Length = this.rows.Length - count;
        this.RowCountValue -= count;
    }
    /// <summary>
    /// Removes columns from the matrix
    /// </summary>
    /// <param name="column">Index of the column from which the column delete starts at, zero based</param>
    /// <param name="count">Number of columns to remove</param>
    public void RemoveColumns(int column, int count)
    {
        if (column < 0 || column > this.ColumnCountValue)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex8"), column.ToString(), this.ColumnCountValue.ToString()));

        if (!(count > 0 && count <= this.ColumnCountValue - column))
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount3"), count.ToString(), ColumnCountValue.ToString()));

        int calcDataColumn, row;
        // Columns at or past the data limit hold nothing, so only lengths change.
        if (column < DataColumnLimit)
        {
            row = 0;
            var cells = (SparseArray2)this.rows.GetNext(ref row);
            while (cells != null)
            {
                int elemCount = GetNodeCount(cells);
                int col = column;
                cells.GetNext(ref col);
                // Counts only the cells inside the removed span. col is shifted, so the span is
                // column + 1 through column + count.
                while (column < col && col < column + count + 1)
                {
                    elemCount--;
                    ElementCountValue--;
                    cells.GetNext(ref col);
                }
                // Rows that still hold cells are shifted left. Rows that become empty are dropped.
                if (elemCount > 0)
                {
                    cells.RemoveRange(column + 1, count);
                    SetNodeCount(cells, elemCount);
                }
                else
                    this.rows[row] = null;
                cells = (SparseArray2)this.rows.GetNext(ref row);
            }
            //also remove elements counting from _rows[0]
            var node = (SparseArray2)this.rows[0];
            if (node != null)
            {
                node.RemoveRange(column + 1, count);
            }
            UpdateDataBounds();
        }
        else
        {
            // update column index with no data stored
            row = -1;
            var cells = (SparseArray2)this.rows.GetNext(ref row);
            while (cells != null)
            {
                cells.Length = cells.Length - count;
                cells = (SparseArray2)this.rows.GetNext(ref row);
            }
        }
        // Applies to both paths, data or not.
        this.ColumnCountValue -= count;
    }
    /// <summary>
    /// Swaps Rows and Columns in the Matrix Object.
    /// </summary>
    public void Transpose()
    {
        var transpose = new SparseArray2(this.ColumnCountValue + 1);
        transpose[0] = new SparseArray2(this.RowCountValue + 1);
        for (int i = 0; i <= this.ColumnCountValue; i++)
        {
            int row = -1;
            rows.GetNext(ref row);
            while (row != -1)
            {
                SparseArray2 node = (SparseArray2)transpose[i];
                var node2 = (SparseArray2)rows[row];
                if (node == null && node2[i] != null)
                {
                    node = new SparseArray2(RowCountValue + 1);
                    node.UnpackedLength = 16384;
                    transpose[i] = node;
                }
                if (node != null)
                    node[row] = node2[i];
                rows.GetNext(ref row);
            }
        }
        rows = transpose;
        // The data limits and logical counts swap along with the storage.
        int iTemp = this.DataColumnLimit;
        this.DataColumnLimit = this.DataRowLimit;
        this.DataRowLimit = iTemp;
        iTemp = this.RowCountValue;
        this.RowCountValue = this.ColumnCountValue;
        this.ColumnCountValue = iTemp;
    }

    /// <summary>
    /// Checks a row from the matrix for data[element != null]
    /// </summary>
    /// <param name="row">Index of the row</param>
    /// <returns>true if row is empty or false if row has data!</returns>
    public bool IsCellEmpty(int row)
    {
        // Rows outside the matrix report empty rather than throwing.
        return (0 <= row && row < this.RowCountValue) ?
            (rows[row + 1] == null || ((SparseArray2)rows[row + 1]).PopulatedEnd == 0) : true;
    }
    /// <summary>
    /// Search backwards for next row with data[element != null]
    /// </summary>
    /// <param name="row">Start index of the search at</param>
    /// <returns>Index of next row containing data, -1 if not found!</returns>
    public int GetNextRowFrom(int row)
    {
        // Starting one before the given row makes the search include it.
        return GetNextRow(row - 1);
    }
    /// <summary>
    /// Search for next row with data[element != null]
    /// </summary>
    /// <param name="row">Start index of the search at</param>
    /// <returns>Index of next row containing data, -1 if not found!</returns>
    public int GetNextRow(int row)
    {
        // Converts to a storage index one past row, so the search starts after row.
        row++;
        rows.NextNonNullIndex(ref row);
        if (row != -1)
            return row - 1;
        return row;
    }

    /// <summary>
    /// Search for next row with data downward
    /// </summary>
    /// <param name="row">Start index of the search at</param>
    /// <returns>Index of next row containing data, -1 if not found!</returns>
    public int GetPreviousRow(int row)
    {
        // -1 means the search starts from the last row.
        if (row == -1)
            row = this.RowCountValue + 1;
        else
            row++;
        rows.PreviousNonNullIndex(ref row);
        // Slot 0 is the column-count node, not a row, so reaching it means no row was found.
        if (row == 0)
            row = -1;
        if (row != -1)
            return row - 1;
        return row;
    }
    /// <summary>
    /// Search backwards for next column with data in a specific row[element != null]
    /// </summary>
    /// <param name="row">Row to search through</param>
    /// <param name="column">Start index of the column at</param>
    /// <returns>Index of next column with data, -1 otherwise</returns>
    public int GetNextColumn(int row, int column)
    {
        return GetNextColumnAtOrAfter(row, column - 1);
    }
    /// <summary>
    /// Search for next column with data in a specific row[element != null]
    /// </summary>
    /// <param name="row"> The specific row to search through</param>
    /// <param name="column">Start index of the column at</param>
    /// <returns>Index of next column with data, -1 otherwise</returns>
    public int GetNextColumnAtOrAfter(int row, int column)
    {
        // Shifted to the storage slot after column. Starting at -1 searches from column 0.
        int col = column + 1;
        object result = null;
        if (0 <= row && row < this.RowCountValue)
        {
            var node = (SparseArray2)this.rows[row + 1];
            if (node != null && column >= -1 && column < ColumnCountValue)
                result = node.GetNext(ref col);
        }
        if (result != null)
            return col - 1;
        return -1;
    }

    /// <summary>
    /// Search for a column range with data in a specific row
    /// </summary>
    /// <param name="row"> The specific row to search through</param>
    /// <param name="range">List containing ranges to search for</param>
    /// <param name="notUsed">Does not get used</param>
    /// <returns>Returns an index of next column with data, -1 otherwise</returns>
    public int GetRowColumns(int row, List<int> range, ref int notUsed)
    {
        if (0 <= row && row < this.RowCountValue)
        {
            var node = (SparseArray2)this.rows[row + 1];
            if (node != null)
            {
                return node.FindNextInOffsets(1, range, ref notUsed);
            }
        }
        // With no row to search, notUsed is set past the end of range.
        notUsed = range.Count;
        return -1;
    }
    /// <summary>
    /// Search for a column range with data in a specific row downwards
    /// </summary>
    /// <param name="row">The specific row to search through</param>
    /// <param name="range">List containing ranges to search for</param>
    /// <param name="notUsed">Does not get used</param>
    /// <returns>Returns an index of next column with data, -1 otherwise</returns>
    public int GetRowColumnsFromEnd(int row, List<int> range, ref int notUsed)
    {
        if (0 <= row && row < this.RowCountValue)
        {
            var node = (SparseArray2)this.rows[row + 1];
            if (node != null)
            {
                return node.FindPreviousInOffsets(1, range, ref notUsed);
            }
        }
        // With no row to search, notUsed is set to -1.
        notUsed = -1;
        return -1;
    }

    /// <summary>
    /// Search forwards for next column with data in a specific row
    /// </summary>
    /// <param name="row">The specific row to search through</param>
    /// <param name="column">Start index of the column at</param>
    /// <returns>Returns an index of next column with data, -1 otherwise</returns>
    public int GetPreviousColumn(int row, int column)
    {
        int col = column + 1;
        bool resultB = false;
        if (0 <= row && row < this.RowCountValue)
        {
            var node = (SparseArray2)this.rows[row + 1];
            if (node != null && column >= -1 && column < ColumnCountValue)
            {
                resultB = true;
                node.NextEmptyIndex(ref col);
            }
        }
        if (resultB && col > 0)
            return col - 1;
        return -1;
    }
    /// <summary>
    /// Search forwards for next column with data in a specific row downwards
    /// </summary>
    /// <param name="row">The specific row to search through</param>
    /// <param name="column">Start index of the column at</param>
    /// <returns>Returns an index of next column with data, -1 otherwise</returns>
    public int GetPreviousColumnOrLast(int row, int column)
    {
        // -1 means the search starts from the last column.
        int col = (column == -1 ? this.ColumnCountValue : column) + 1;
        bool resultB = false;
        if (0 <= row && row < this.RowCountValue)
        {
            var node = (SparseArray2)this.rows[row + 1];
            if (node != null && column >= -1 && column < ColumnCountValue)
            {
                resultB = true;
                node.PreviousNonNullIndex(ref col);
            }
        }
        if (resultB && col > 0)
            return col - 1;
        return -1;
    }

    /// <summary>
    /// Search backwards for next column with data in a specific row
    /// </summary>
    /// <param name="row">The specific row to search through</param>
    /// <param name="column">Start index of the column at</param>
    /// <returns>Returns an index of next column with data, -1 otherwise</returns>
    public int GetPreviousColumnAtOrBefore(int row, int column)
    {
        int col = column + 1;
        bool resultB = false;
        if (0 <= row && row < this.RowCountValue)
        {
            var node = (SparseArray2)this.rows[row + 1];
            if (node != null && column >= -1 && column < ColumnCountValue)
            {
                resultB = true;
                node.PreviousEmptyIndex(ref col);
            }
        }
        if (resultB && col > 0)
            return col - 1;
        return -1;
    }
    /// <summary>
    /// Search for next column with data with a row index
    /// </summary>
    /// <param name="column">Start index of the search at</param>
    /// <returns>Index of next column containing data, -1 if not found!</returns>
    public int GetNextOccupiedColumn(int column)
    {
        // Searches the column-count node, so this finds a column with data in any row.
        int col = column + 1;
        object result = null;
        SparseArray2 node = (SparseArray2)this.rows[0];
        if (node != null && column >= -1 && column < ColumnCountValue)
        {
            result = node.GetNext(ref col);
        }
        if (result != null)
            return col - 1;
        return -1;
    }
    #region Helper

    /// <summary>
    /// Converts a two dimensional object array to a sparse matrix
    /// </summary>
    /// <param name="array">The two dimensional object array to be converted from</param>
    /// <returns>Sparse matrix containg data from the object array</returns>
    public static implicit operator SparseMatrix(object[,] array)
    {
        // A null array throws here, because GetLowerBound is called on it.
        int row = array.GetLowerBound(0);
        int column = array.GetLowerBound(1);
        // Arrays that do not start at 0 are copied from their first element, and the matrix always
        // starts at 0.
        int rowTemp = array.GetUpperBound(0) - row + 1;
        int columnTemp = array.GetUpperBound(1) - column + 1;
        SparseMatrix matrix = new SparseMatrix(rowTemp, columnTemp);
        for (int i = 0; i < rowTemp; i++)
        {
            for (int j = 0; j < columnTemp; j++)
            {
                if (array[row + i, column + j] != null)
                    matrix[i, j] = array[row + i, column + j];
            }
        }
        return matrix;
    }

    /// <summary>
    /// Converts a sparse matrix to a two dimensional object array
    /// </summary>
    /// <param name="matrix">The sparse matrix to be converted from</param>
    /// <returns> Two dimensional object array containing data from the sparse matrix</returns>
    public static implicit operator object[,] (SparseMatrix matrix)
    {
        // A matrix with no rows or no columns converts to null, not an empty array.
        if (matrix.ColumnCountValue == 0 || matrix.RowCountValue == 0)
            return null;
        object[,] array = new object[matrix.RowCountValue, matrix.ColumnCountValue];
        for (int i = 0; i < matrix.RowCountValue; i++)
        {
            for (int j = 0; j < matrix.ColumnCountValue; j++)
            {
                // Goes through the indexer, so every cell is bounds-checked and empty cells come
                // back as null.
                array[i, j] = matrix[i, j];
            }
        }
        return array;
    }
    #endregion

    #region ElementCount

    /// <summary>
    /// Total number of elements we have data for.
    /// </summary>
    public int ElementCount
    {
        get
        {
            return this.ElementCountValue;
        }
        internal set
        {
            // Setting this bypasses the per-row and per-column counts. The caller must keep them
            // consistent.
            this.ElementCountValue = value;
        }
    }
    #endregion

    /// <summary>
    /// Creates a new row and adds it to the matrix
    /// </summary>
    /// <param name="rowIndex">Index of the new row to create</param>
    /// <returns>new row</returns>
    internal SparseArray2 CreateRow(int rowIndex)
    {
        // The new node replaces any existing row node and starts with no count in slot 0.
        SparseArray2 node = new SparseArray2(ColumnCountValue + 1);
        node.UnpackedLength = 16384;
        node.DisableAutoTrim();
        rows[rowIndex + 1] = node;
        return node;
    }

    /// <summary>
    /// Gets the row from the matrix and creates a new row if the row is empty
    /// </summary>
    /// <param name="rowIndex">Index of the row to get</param>
    /// <returns>The row specified by rowIndex</returns>
    internal SparseArray2 GetOrCreateRow(int rowIndex)
    {
        bool bDummy;
        return TryGetOrCreateRow(rowIndex, out bDummy);
    }

    internal SparseArray2 TryGetOrCreateRow(int rowIndex, out bool rowExists)
    {
        // Shifts to the storage slot. Slot 0 is the column-count node.
        int row2 = rowIndex + 1;
        SparseArray2 node = (SparseArray2)this.rows[row2];
        if (node == null)
        {
            rowExists = false;
            return CreateRow(rowIndex);
        }

        rowExists = true;
        return node;
    }
}

internal static class MatrixHelper
{
    public static void Copy(SparseMatrix src, SparseMatrix dest)
    {
        // The destination is cleared first but keeps its own size, so it must be at least as large
        // as the source.
        dest.Reset();
        if (src.DataColumns > 0 || src.DataRows > 0)
        {
            int row = -1;
            // Only filled cells are visited. Writing through the indexer rebuilds every count in
            // the destination.
            while ((row = src.GetNextRow(row)) >= 0)
            {
                int col = -1;
                while ((col = src.GetNextColumnAtOrAfter(row, col)) >= 0)
                {
                    dest[row, col] = src[row, col];
                }
            }
        }
    }
}
