/*
 * Stores a two-dimensional grid of objects sparsely. RowStore holds one SparseArray2 per occupied
 * row at slot row + 1, and each row array holds its cells at slot column + 1. Slot 0 of each row
 * array keeps that row's non-null cell count, and slot 0 of RowStore holds an array of per-column
 * counts. Row counts, column counts, NonEmptyCount and the used extent in DataRows and DataColumns
 * therefore have to change together on every mutation. The indexer and the clear, copy, move,
 * swap, insert and remove operations keep the counts in step, then call RecalculateUsedSize to
 * derive the used extent again. Custom serialization writes the dimensions and RowStore. After
 * deserialization the total is rebuilt from the row counts, and DataReady is raised on the first
 * Changed event of the restored RowStore.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;

[Serializable()]
internal class SparseMatrix : ISerializable, IDeserializationCallback
{
    /// <summary>
    /// Upper bound for row and column counts. The constructors clamp larger requests to it, and the
    /// Rows and Columns setters reject them.
    /// </summary>
    private const int _maxSize = 0x7ffffffe;
    /// <summary>
    /// Row slots are offset by one. Slot 0 is the column-count array, which the column-count
    /// helpers create on demand. A null slot means the row holds no values.
    /// </summary>
    internal SparseArray2 RowStore;
    /// <summary>
    /// Logical dimensions, used for bounds checks. They can be far larger than the stored extent.
    /// </summary>
    internal int RowCount;
    internal int ColumnCount;
    /// <summary>
    /// Used extent in rows and columns. RecalculateUsedSize derives it from the UsedLength of
    /// RowStore and of the column-count array.
    /// </summary>
    internal int DataRows;
    internal int DataColumns;
    /// <summary>
    /// Total number of non-null cells. Each mutation keeps it in step with the per-row and
    /// per-column counts, and OnDeserialization rebuilds it.
    /// </summary>
    internal int NonEmptyCount;
    /// <summary>
    /// Written as SparseMatrix_saveVersion. The deserialization constructor reads elementCount only
    /// when the stored version is above 0.
    /// </summary>
    private const int _serializationSaveVersion = 1;
    /// <summary>
    /// Backing delegate for DataReady; the event accessors replace it atomically.
    /// </summary>
    private EventHandler _listChanged;

    public SparseMatrix()
    {
        // Default dimensions are 0 by 0, so the store only needs the column-count slot.
        RowStore = new SparseArray2(1);
    }

    public SparseMatrix(int rowCnt, int colCnt)
    {
        // Clamps each dimension to _maxSize rather than throwing. RowStore gets one extra slot for
        // the column-count array.
        if (rowCnt <= _maxSize)
        {
            RowCount = rowCnt;
        }
        else
        {
            RowCount = _maxSize;
        }
        if (colCnt <= _maxSize)
        {
            ColumnCount = colCnt;
        }
        else
        {
            ColumnCount = _maxSize;
        }
        RowStore = new SparseArray2(RowCount + 1);
    }

    public SparseMatrix(int rowCnt, int colCnt, object[,] array)
        : this(rowCnt, colCnt)
    {
        // A null array leaves an empty matrix of the requested size.
        if (array == null)
        {
            return;
        }
        // Honors non-zero lower bounds and copies only the overlap between the array and the
        // requested size. For bounds [1..3, 0..1] and rowCnt 5, maxRow is min(5, 3) = 3.
        int lower0 = array.GetLowerBound(0);
        int lower1 = array.GetLowerBound(1);
        int maxRow = Math.Min(rowCnt, array.GetUpperBound(0) - lower0 + 1);
        int maxCol = Math.Min(colCnt, array.GetUpperBound(1) - lower1 + 1);
        for (int i = 0; i < maxRow; i++)
        {
            for (int j = 0; j < maxCol; j++)
            {
                // Null elements are skipped, so they add nothing to any count.
                if (array[lower0 + i, lower1 + j] != null)
                {
                    this[i, j] = array[lower0 + i, lower1 + j];
                }
            }
        }
    }

    protected SparseMatrix(SerializationInfo info, StreamingContext context)
    {
        // Reads the same key names that GetObjectData writes.
        int v = info.GetInt32("SparseMatrix_saveVersion");
        RowCount = info.GetInt32("rowCount");
        ColumnCount = info.GetInt32("columnCount");
        DataRows = info.GetInt32("dataRows");
        DataColumns = info.GetInt32("dataColumns");

        RowStore = (SparseArray2)info.GetValue("rows", typeof(SparseArray2));

        // version one includes element count
        if (v > 0)
        {

            // Pre-sizes the restored store for the saved element count. OnDeserialization then
            // recounts the total from the row counts.
            NonEmptyCount = info.GetInt32("elementCount");
            if (NonEmptyCount > 0)
                RowStore.EnsureEntryCapacity(NonEmptyCount);
        }
        // Subscribed only here. OnRowStoreChanged removes itself, so DataReady fires once for the
        // restored data.
        RowStore.Changed += OnRowStoreChanged;
    }

    void IDeserializationCallback.OnDeserialization(object sender)
    {
        // Sums the slot-0 cell count of each row array the seek returns. The result replaces
        // whatever total was read from the stream.
        int i = 0;
        NonEmptyCount = 0;
        SparseArray2 list = (SparseArray2)RowStore.SeekNextValue(ref i);

        while (list != null)
        {
            NonEmptyCount += GetCellCount(list);
            list = (SparseArray2)RowStore.SeekNextValue(ref i);
        }
    }

    // Properties

    public static int MaxSize
    {
        get
        {
            return _maxSize;
        }
    }

    public event EventHandler DataReady
    {
        add
        {
            // Lock-free subscribe: it retries the combine until CompareExchange finds _listChanged
            // unchanged since it was read, so concurrent add and remove calls are not lost.
            EventHandler handler2;
            EventHandler e_e = this._listChanged;
            do
            {
                handler2 = e_e;
                EventHandler handler3 = (EventHandler)System.Delegate.Combine(handler2, value);
                e_e = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._listChanged, handler3, handler2);
            }
            while (e_e != handler2);
        }
        remove
        {
            // Same compare-and-retry loop as add, using Delegate.Remove.
            EventHandler handler2;
            EventHandler e_e = this._listChanged;
            do
            {
                handler2 = e_e;
                EventHandler handler3 = (EventHandler)System.Delegate.Remove(handler2, value);
                e_e = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._listChanged, handler3, handler2);
            }
            while (e_e != handler2);
        }
    }

    /// <summary>
    /// Raises DataReady, with this matrix as sender, only when a handler is attached.
    /// </summary>
    protected virtual void OnDataReady(EventArgs e)
    {
        if (_listChanged != null)
            _listChanged(this, e);
    }

    /// <summary>
    /// Unsubscribes before raising, so later changes to RowStore do not raise DataReady again.
    /// </summary>
    private void OnRowStoreChanged(object sender, EventArgs e)
    {
        RowStore.Changed -= OnRowStoreChanged;
        OnDataReady(EventArgs.Empty);
    }


    // Other methods 

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // RowStore is serialized as a whole, so the row and column counts stored in its slots
        // travel with it.
        info.AddValue("SparseMatrix_saveVersion", _serializationSaveVersion);
        info.AddValue("rowCount", RowCount);
        info.AddValue("columnCount", ColumnCount);
        info.AddValue("dataRows", DataRows);
        info.AddValue("dataColumns", DataColumns);
        info.AddValue("rows", RowStore);

        info.AddValue("elementCount", NonEmptyCount);
    }

    /// <summary>
    /// Reads a column's non-null cell count from slot col + 1 of the column-count array. Returns 0
    /// when that array or the slot is empty.
    /// </summary>
    public int GetColumnCount(int col)
    {
        SparseArray2 rows = (SparseArray2)RowStore[0];
        if (rows == null)
            return 0;

        object o = rows == null ? null : rows[col + 1];
        if (o == null)
            return 0;

        return (int)o;
    }

    /// <summary>
    /// Creates the column-count array on first use. A count of zero or less stores null, so an
    /// empty column holds no entry.
    /// </summary>
    private void SetColumnCount(int col, int cnt)
    {
        SparseArray2 rows = (SparseArray2)RowStore[0];
        if (rows == null)
        {
            rows = new SparseArray2(ColumnCount + 1);
            rows.UnpackedLength = 16384;
            RowStore[0] = rows;
        }
        if (cnt > 0)
            rows[col + 1] = cnt;
        else
            rows[col + 1] = null;
    }

    /// <summary>
    /// Adds one to a column's count, treating a null slot as 0, and creates the column-count array
    /// if needed.
    /// </summary>
    private void IncrementColumnCount(int col)
    {
        SparseArray2 rows = (SparseArray2)RowStore[0];
        if (rows == null)
        {
            rows = new SparseArray2(ColumnCount + 1);
            rows.UnpackedLength = 16384;
            RowStore[0] = rows;
        }
        object o = rows[col + 1];
        int cnt = o != null ? (int)o : 0;
        rows[col + 1] = cnt + 1;
    }

    /// <summary>
    /// Subtracts one but stores null instead of 0 or a negative value. A null slot counts as 0, so
    /// decrementing it also leaves null.
    /// </summary>
    private void DecrementColumnCount(int col)
    {
        SparseArray2 rows = (SparseArray2)RowStore[0];
        if (rows == null)
        {
            rows = new SparseArray2(ColumnCount + 1);
            rows.UnpackedLength = 16384;
            RowStore[0] = rows;
        }

        object o = rows[col + 1];
        int cnt = o != null ? (int)o : 0;
        if (cnt - 1 > 0)
            rows[col + 1] = cnt - 1;
        else
            rows[col + 1] = null;
    }

    /// <summary>
    /// The row count lives in slot 0 of the row's own array; a row without an array has count 0.
    /// </summary>
    public int GetRowCount(int row)
    {
        SparseArray2 rows = (SparseArray2)RowStore[row + 1];
        object o = rows != null ? rows[0] : null;
        if (o == null)
            return 0;
        return (int)o;
    }

    /// <summary>
    /// Same slot-0 read as GetRowCount, for a row array already in hand; null gives 0.
    /// </summary>
    private int GetCellCount(SparseArray2 rows)
    {
        object o = rows != null ? rows[0] : null;
        if (o == null)
            return 0;

        return (int)o;
    }

    /// <summary>
    /// A count of 0 or less drops the whole row array, so any cells it held are discarded along
    /// with the count.
    /// </summary>
    private void SetRowCount(int row, int cnt)
    {
        if (cnt > 0)
        {
            SparseArray2 rows = (SparseArray2)RowStore[row + 1];
            if (rows == null)
            {
                rows = new SparseArray2(ColumnCount + 1);
                rows.UnpackedLength = 16384;
                RowStore[row + 1] = rows;
            }
            rows[0] = cnt;
        }
        else
        {
            RowStore[row + 1] = null;
        }
    }

    /// <summary>
    /// Unlike SetRowCount, this keeps the row array and only nulls its count slot.
    /// </summary>
    private void SetCellCount(SparseArray2 rows, int cnt)
    {
        if (cnt > 0)
            rows[0] = cnt;
        else
            rows[0] = null;
    }

    /// <summary>
    /// Mirrors DecrementColumnCount for a row's slot 0. The row array stays even when its count
    /// becomes null.
    /// </summary>
    private void DecrementCellCount(SparseArray2 rows)
    {
        object o = rows[0];
        int cnt = o != null ? (int)o : 0;
        if ((cnt - 1) > 0)
        {
            rows[0] = cnt - 1;
        }
        else
        {
            rows[0] = null;
        }
    }

    /// <summary>
    /// Subtracting one removes the slot-0 offset from each UsedLength. Math.Max keeps both fields
    /// at 0 when an array is empty.
    /// </summary>
    protected void RecalculateUsedSize()
    {
        SparseArray2 rows = (SparseArray2)RowStore[0];
        DataColumns = Math.Max(0, (rows != null) ? rows.UsedLength - 1 : 0);
        DataRows = Math.Max(0, RowStore.UsedLength - 1);
    }

    /// <summary>
    /// Subtracts 2: one for the slot-0 count and one to turn a length into an index. Returns -1
    /// when the row has no array.
    /// </summary>
    internal int GetRowLength(int row)
    {
        SparseArray2 rows = RowStore[row + 1] as SparseArray2;
        if (rows == null)
            return -1;

        return rows.UsedLength - 2;
    }

    /// <summary>
    /// Walks occupied rows from the top, counting down the column's cell count each time a row
    /// holds a value in col. The row where the count reaches 0 is the last one. For a column with
    /// count 2 and values in rows 1 and 4, the count drops at row 1 and again at row 4, and 4 is
    /// returned. This relies on the column count matching the stored cells.
    /// </summary>
    internal int FindLastRowInColumn(int col)
    {
        int cnt = GetColumnCount(col);
        if (cnt <= 0)
            return -1;
        int r = -1;
        do
        {
            r = FindNextRow(r);
            SparseArray2 rows = RowStore[r + 1] as SparseArray2;
            if (rows != null && rows[col + 1] != null)
                cnt--;
        } while (cnt > 0);

        return r;
    }

    public object this[int row, int column]
    {
        // Cells outside RowCount by ColumnCount throw, even when they lie beyond the used extent.
        // Inside the bounds, a row without an array reads as null.
        get
        {
            if (row < 0 || row >= RowCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex7"), row.ToString(), RowCount.ToString()));
            }
            if (column < 0 || column >= ColumnCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex8"), column.ToString(), ColumnCount.ToString()));
            }
            SparseArray2 rows = (SparseArray2)RowStore[row + 1];
            if (rows == null)
                return null;

            return rows[column + 1];
        }
        set
        {
            if (row < 0 || row >= RowCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex7"), row.ToString(), RowCount.ToString()));
            }
            if (column < 0 || column >= ColumnCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex8"), column.ToString(), ColumnCount.ToString()));
            }
            // Counts are read before the change and adjusted by comparing old and new values. Null
            // over a value deletes, a value over null adds, and replacing one value with another
            // leaves every count unchanged. Example: setting [2,3] = "x" in an empty matrix
            // creates row slot 3 and sets its slot 0 to 1. It also sets slot 4 of the column-count
            // array to 1, sets NonEmptyCount to 1 and stores "x" at slot 4 of row slot 3.
            SparseArray2 rows = (SparseArray2)RowStore[row + 1];
            int colCnt = GetColumnCount(column);
            int rowCnt = GetRowCount(row);

            bool exists = value != null;
            // Grows the used extent early, though RecalculateUsedSize at the end derives both
            // fields from the arrays again.
            if (DataRows <= row && exists)
                DataRows = row + 1;
            if (DataColumns <= column && exists)
                DataColumns = column + 1;

            // A row array is created only for a non-null write, so clearing an empty cell never
            // allocates a row.
            if (exists && rows == null)
            {
                rows = new SparseArray2(ColumnCount + 1);
                rows.UnpackedLength = 16384;
                RowStore[row + 1] = rows;
            }
            object o = rows != null ? rows[column + 1] : null;
            /* delete */
            if (!exists && o != null)
            {
                colCnt--;
                rowCnt--;
                NonEmptyCount--;
            }
            else if (exists && o == null) /* add */
            {
                colCnt++;
                rowCnt++;
                NonEmptyCount++;
            }

            // When the last cell of a row is deleted, the row array is dropped. rows is also set
            // to null, so the null value is not written into it.
            if (rowCnt == 0)
            {
                RowStore[row + 1] = null;
                rows = null;
            }
            else
            {
                SetRowCount(row, rowCnt);
            }
            // SetColumnCount stores null for 0, so a column whose last cell was deleted leaves the
            // column-count array.
            SetColumnCount(column, colCnt);

            if (rows != null)
                rows[column + 1] = value;

            RecalculateUsedSize();
        }
    }

    public int Rows
    {
        // Shrinking removes the trailing rows with their cells and counts, and growing appends
        // empty rows at the end. An equal value does nothing.
        set
        {
            if (value < 0 || value > MaxSize)
            {
                throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowsCount"), value.ToString(), MaxSize.ToString()));
            }
            if (RowCount > value)
            {
                RemoveRows(value, RowCount - value);
            }
            else if (RowCount < value)
            {
                InsertRows(RowCount, value - RowCount);
            }
        }
        get
        {
            return RowCount;
        }
    }

    public int Columns
    {
        get
        {
            return ColumnCount;
        }
        // Same as Rows: trailing columns are removed, or empty ones appended.
        set
        {
            if (value < 0 || value > MaxSize)
            {
                throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnCount"), value.ToString(), MaxSize.ToString()));
            }
            if (ColumnCount > value)
            {
                RemoveColumns(value, ColumnCount - value);
            }
            else if (ColumnCount < value)
            {
                InsertColumns(ColumnCount, value - ColumnCount);
            }
        }
    }

    public int UsedRows
    {
        get
        {
            return DataRows;
        }
    }

    public int UsedColumns
    {
        get
        {
            return DataColumns;
        }
    }

    /// <summary>
    /// Either used extent being 0 counts as empty.
    /// </summary>
    internal bool IsEmpty()
    {
        return (UsedRows == 0 || UsedColumns == 0);
    }

    /// <summary>
    /// Discards every cell and all row and column counts but keeps RowCount and ColumnCount. The
    /// new RowStore is not subscribed to OnRowStoreChanged.
    /// </summary>
    public void Reset()
    {
        RowStore = new SparseArray2(RowCount + 1);
        RowStore[0] = null;
        DataRows = 0;
        DataColumns = 0;
        NonEmptyCount = 0;
    }

    public void ClearRow(int row)
    {
        if (row < 0 || row >= RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex7"), row.ToString(), RowCount.ToString()));
        }
        // Rows at or past DataRows hold no array, so there is nothing to clear.
        if (row < DataRows)
        {
            SparseArray2 rows = (SparseArray2)RowStore[row + 1];
            if (rows != null)
            {
                // Each value's slot index minus one is its column. Those column counts must be
                // lowered before the row array is dropped, because dropping the array alone would
                // leave them too high.
                int col = 0;
                rows.SeekNextValue(ref col);
                while (col != -1)
                {
                    DecrementColumnCount(col - 1);
                    rows.SeekNextValue(ref col);
                }
                // The row's slot-0 count equals the number of values just walked.
                NonEmptyCount -= GetCellCount(rows);
                RowStore[row + 1] = null;
                RecalculateUsedSize();
            }
        }
    }

    public void ClearColumn(int col)
    {
        int row;
        int cnt;
        SparseArray2 rows;
        if (col < 0 || col >= ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex8"), col.ToString(), ColumnCount.ToString()));
        }
        // Only columns inside the used extent can hold values.
        if (col < DataColumns)
        {
            // Read before the walk: it equals the number of cells removed below, so it is
            // subtracted from the total in one step.
            cnt = GetColumnCount(col);

            row = 0;

            rows = (SparseArray2)RowStore.SeekNextValue(ref row);
            while (rows != null)
            {
                // Each row holding a value in col loses one from its own count. The row array is
                // kept even if its count becomes null.
                if (rows[col + 1] != null)
                {
                    DecrementCellCount(rows);
                    rows[col + 1] = null;
                }

                rows = (SparseArray2)RowStore.SeekNextValue(ref row);
            }
            NonEmptyCount -= cnt;
            SetColumnCount(col, 0);

            RecalculateUsedSize();
        }
    }

    /// <summary>
    /// All four bounds must lie inside the logical size and describe a non-empty rectangle.
    /// ClearCells does the clearing.
    /// </summary>
    public void ClearRange(int top, int left, int bottom, int right)
    {
        if (top < 0 || top >= RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidStartingRowIndex"), top.ToString(), RowCount.ToString()));
        }
        if (left < 0 || left >= ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidStartingColumnIndex"), left.ToString(), ColumnCount.ToString()));
        }
        if (bottom < top || bottom >= RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidEndingRowIndex"), bottom.ToString(), top.ToString(), RowCount.ToString()));
        }
        if (right < left || right >= ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidEndingColumnIndex"), right.ToString(), left.ToString(), ColumnCount.ToString()));
        }
        ClearCells(top, left, bottom, right);
        RecalculateUsedSize();
    }

    protected void ClearCells(int top, int left, int bottom, int right)
    {
        // Clamps the rectangle to the used extent, since no values exist beyond it. A rectangle
        // starting past the extent does nothing.
        if (top < DataRows && left < DataColumns)
        {
            if (bottom >= DataRows)
            {
                bottom = DataRows - 1;
            }
            if (right >= DataColumns)
            {
                right = DataColumns - 1;
            }
            int col;
            int i = top;

            // Slots of rows emptied by the clear are collected, then nulled after the walk in
            // reverse order rather than while RowStore is being sought.
            List<int> removeRows = new List<int>();

            SparseArray2 rows = (SparseArray2)RowStore.SeekNextValue(ref i);

            // Row and column slots are index + 1, hence bottom + 1 and right + 1. For rows 1..2
            // and columns 0..1, the walk covers row slots 2..3 and column slots 1..2.
            while (rows != null && i <= bottom + 1)
            {
                int cnt = GetCellCount(rows);
                col = left;
                rows.SeekNextValue(ref col);
                while (col != -1 && col <= right + 1)
                {
                    DecrementColumnCount(col - 1);
                    cnt--;
                    NonEmptyCount--;
                    rows.SeekNextValue(ref col);
                }

                // A row that keeps other cells gets its count updated. The span is blanked by
                // removing and then reinserting the same number of slots, which leaves the columns
                // to the right of the span in place.
                if (cnt > 0)
                {
                    SetCellCount(rows, cnt);
                    rows.RemoveRange(left + 1, right - left + 1);
                    rows.InsertRange(left + 1, right - left + 1);
                }
                else
                {
                    removeRows.Add(i);
                }

                rows = (SparseArray2)RowStore.SeekNextValue(ref i);
            }

            int n = removeRows.Count;
            for (int r = n - 1; r >= 0; r--)
            {
                RowStore[removeRows[r]] = null;
            }
        }
    }

    /// <summary>
    /// Copies the rectangle into range as one SparseArray2 per source row, with index 0 for row
    /// top. Cells in each copy start at index 0 for column left and have no count slot. A row
    /// without an array leaves a null entry but still advances index, so relative row positions are
    /// kept. The source is not changed.
    /// </summary>
    private void ExtractRange(int top, int left, int bottom, int right, SparseArray2 range, bool copyEmpty)
    {
        SparseArray2 rows;
        SparseArray2 cells;
        int index = 0;
        int len = right - left + 1;
        range.Clear();
        for (int i = top + 1; i <= bottom + 1; i++)
        {
            rows = (SparseArray2)RowStore[i];
            if (rows != null)
            {
                cells = new SparseArray2(len);
                cells.UnpackedLength = rows.UnpackedLength;

                range[index] = cells;
                SparseArray2.CopyRange(rows, left + 1, cells, 0, len, copyEmpty);
            }
            index++;
        }
    }

    /* cells will be subsumed into this collection. */
    private void MergeRange(SparseArray2 cells, int top, int left)
    {
        SparseArray2 rows;
        SparseArray2 cols;
        int row = 0;

        // The destination row slot starts at top + 1 and advances once per entry in cells, null
        // entries included, so gaps left by ExtractRange keep their offsets.
        row = top + 1;
        for (int i = 0; i < cells.UsedLength; i++)
        {
            rows = (SparseArray2)cells[i];
            if (rows != null && rows.UsedLength > 0)
            {
                cols = (SparseArray2)RowStore[row];

                if (cols == null)
                {
                    cols = new SparseArray2(ColumnCount + 1);
                    cols.UnpackedLength = rows.UnpackedLength;
                    RowStore[row] = cols;
                }

                // Counts are rebuilt in three steps: subtract every value the seek finds from
                // position left to the row end, copy, then add back every value found over the
                // same span. Values outside the pasted width are subtracted and re-added, so only
                // the pasted cells change the row, column and total counts.
                int count = GetCellCount(cols);

                int index = left;
                cols.SeekNextValue(ref index);
                while (index != -1)
                {
                    DecrementColumnCount(index - 1);
                    count--;
                    NonEmptyCount--;
                    cols.SeekNextValue(ref index);
                }

                SparseArray2.CopyRange(rows, 0, cols, left + 1, rows.UsedLength, false);

                index = left;
                cols.SeekNextValue(ref index);
                while (index != -1)
                {
                    IncrementColumnCount(index - 1);
                    count++;
                    NonEmptyCount++;
                    cols.SeekNextValue(ref index);
                }

                // A row left with no values is dropped.
                if (count > 0)
                    SetCellCount(cols, count);
                else
                    RowStore[row] = null;
            }
            // Stops once the last row slot, RowCount, has been handled, so source rows that would
            // land past the bottom are discarded.
            if (row >= RowCount)
                break;
            row++;
        }
    }

    /// <summary>
    /// The source rectangle and the destination corner must lie inside the logical size.
    /// </summary>
    public void CopyRange(int top, int left, int bottom, int right, int row, int col, bool copyEmpty)
    {
        if (top < 0 || top >= RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidStartingRowIndex"), top.ToString(), RowCount.ToString()));
        }
        if (left < 0 || left >= ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidStartingColumnIndex"), left.ToString(), ColumnCount.ToString()));
        }
        if (bottom < top || bottom >= RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidEndingRowIndex"), bottom.ToString(), top.ToString(), RowCount.ToString()));
        }
        if (right < left || right >= ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidEndingColumnIndex"), right.ToString(), left.ToString(), ColumnCount.ToString()));
        }
        if (row < 0 || row >= RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidDestinationRow"), row.ToString(), RowCount.ToString()));
        }
        if (col < 0 || col >= ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidDestinationColumn"), col.ToString(), ColumnCount.ToString()));
        }
        SparseArray2 range = new SparseArray2(bottom - top + 1);
        // Clips the width so the destination fits. With ColumnCount 10, left 2, right 6 and col 8,
        // the width of 5 exceeds 10 - 8 = 2, so right becomes 3 and columns 2..3 land in 8..9.
        // Rows are not clipped here; MergeRange stops at the last row.
        if (right - left + 1 > ColumnCount - col)
        {
            right = left + ColumnCount - col - 1;
        }
        // Extracting before the destination is cleared means an overlapping source is read with
        // its original values.
        ExtractRange(top, left, bottom, right, range, copyEmpty);

        ClearCells(row, col, row + bottom - top, col + right - left);

        MergeRange(range, row, col);
        // RecalculateUsedSize overwrites these maxima with the extent derived from the stored
        // arrays.
        DataRows = Math.Max(DataRows, row + bottom - top + 1);
        DataColumns = Math.Max(DataColumns, col + right - left + 1);
        RecalculateUsedSize();
    }

    public void MoveRange(int top, int left, int bottom, int right, int row, int col)
    {
        if (top < 0 || top >= RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidStartingRowIndex"), top.ToString(), RowCount.ToString()));
        }
        if (left < 0 || left >= ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidStartingColumnIndex"), left.ToString(), ColumnCount.ToString()));
        }
        if (bottom < top || bottom >= RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidEndingRowIndex"), bottom.ToString(), top.ToString(), RowCount.ToString()));
        }
        if (right < left || right >= ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidEndingColumnIndex"), right.ToString(), left.ToString(), ColumnCount.ToString()));
        }
        if (row < 0 || row >= RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidDestinationRow"), row.ToString(), RowCount.ToString()));
        }
        if (col < 0 || col >= ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidDestinationColumn"), col.ToString(), ColumnCount.ToString()));
        }
        SparseArray2 range = new SparseArray2(bottom - top + 1);

        // Same width clipping as CopyRange.
        if (right - left + 1 > ColumnCount - col)
        {
            right = left + ColumnCount - col - 1;
        }
        // The order is extract, clear the source, clear the destination, then merge. Where the
        // rectangles overlap, the moved values therefore win, and the vacated source cells stay
        // empty.
        ExtractRange(top, left, bottom, right, range, false);
        ClearCells(top, left, bottom, right);
        ClearCells(row, col, row + bottom - top, col + right - left);

        MergeRange(range, row, col);
        DataRows = Math.Max(DataRows, row + bottom - top + 1);
        DataColumns = Math.Max(DataColumns, col + right - left + 1);
        RecalculateUsedSize();
    }

    public void SwapRange(int top, int left, int bottom, int right, int row, int col)
    {
        if (top < 0 || top >= RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidStartingRowIndex"), top.ToString(), RowCount.ToString()));
        }
        if (left < 0 || left >= ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidStartingColumnIndex"), left.ToString(), ColumnCount.ToString()));
        }
        if (bottom < top || bottom >= RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidEndingRowIndex"), bottom.ToString(), top.ToString(), RowCount.ToString()));
        }
        if (right < left || right >= ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidEndingColumnIndex"), right.ToString(), left.ToString(), ColumnCount.ToString()));
        }
        if (row < 0 || row >= RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidDestinationRow"), row.ToString(), RowCount.ToString()));
        }
        if (col < 0 || col >= ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidDestinationColumn"), col.ToString(), ColumnCount.ToString()));
        }
        // Both rectangles are extracted before either is cleared, so each merge writes the other's
        // original values. range2 uses the clipped width, so both ranges have the same shape.
        SparseArray2 range1 = new SparseArray2(bottom - top + 1);
        SparseArray2 range2 = new SparseArray2(bottom - top + 1);
        if (right - left + 1 > ColumnCount - col)
        {
            right = left + ColumnCount - col - 1;
        }

        ExtractRange(top, left, bottom, right, range1, false);
        ExtractRange(row, col, row + bottom - top, col + right - left, range2, false);

        ClearCells(top, left, bottom, right);
        ClearCells(row, col, row + bottom - top, col + right - left);

        MergeRange(range1, row, col);
        // Where the rectangles overlap, this merge runs last and its values remain.
        MergeRange(range2, top, left);

        DataRows = Math.Max(DataRows, row + bottom - top + 1);
        DataColumns = Math.Max(DataColumns, col + right - left + 1);

        RecalculateUsedSize();
    }

    public void InsertRows(int row, int cnt)
    {
        // row may equal RowCount to append. The overflow check on cnt uses DataRows, not RowCount.
        if (row < 0 || row > RowCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex7"), row.ToString(), RowCount.ToString()));
        }
        if (cnt <= 0 || cnt + DataRows > _maxSize)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount3"), cnt.ToString(), (_maxSize - DataRows).ToString()));
        }
        // Inside the used extent, the row arrays from row downward shift by cnt slots. Column
        // counts need no change because cells only change row. Past the extent, only the length
        // grows.
        if (row < DataRows)
        {
            RowStore.InsertRange(row + 1, cnt);
            DataRows = DataRows + cnt;
            RecalculateUsedSize();
        }
        else
        {
            RowStore.Length += cnt;
        }
        RowCount = RowCount + cnt;
    }

    public void InsertColumns(int col, int cnt)
    {
        // col may equal ColumnCount to append.
        if (col < 0 || col > ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex8"), col.ToString(), ColumnCount.ToString()));
        }
        if (cnt <= 0 || cnt + DataColumns > _maxSize)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount3"), cnt.ToString(), (_maxSize - DataColumns).ToString()));
        }
        // Seeking from -1, unlike the 0 used in RemoveColumns, also reaches the column-count array
        // at slot 0, so the counts shift together with the cells.
        int i = -1;
        if (col < DataColumns)
        {
            SparseArray2 rows = (SparseArray2)RowStore.SeekNextValue(ref i);
            while (rows != null)
            {
                rows.InsertRange(col + 1, cnt);
                rows = (SparseArray2)RowStore.SeekNextValue(ref i);
            }
            DataColumns = DataColumns + cnt;
            RecalculateUsedSize();
        }
        else
        {
            // Past the used extent, every array, the column-count array included, is only
            // lengthened.
            SparseArray2 rows = (SparseArray2)RowStore.SeekNextValue(ref i);
            while (rows != null)
            {
                rows.Length = rows.Length + cnt;
                rows = (SparseArray2)RowStore.SeekNextValue(ref i);
            }
        }
        ColumnCount = ColumnCount + cnt;
    }

    public void RemoveRows(int row, int cnt)
    {
        // row + cnt must not pass RowCount.
        if (row < 0 || row > (RowCount - cnt))
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex7"), row.ToString(), RowCount.ToString()));
        }
        if (cnt <= 0 || cnt > RowCount)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount3"), cnt.ToString(), (_maxSize - DataRows).ToString()));
        }
        // Values in the removed rows are taken off the total and off each column's count before
        // the slots are removed.
        if (row < DataRows)
        {
            int col, start = row;
            SparseArray2 rows = (SparseArray2)RowStore.SeekNextValue(ref start);
            // Covers row slots row + 1 through row + cnt, the ones removed below.
            while (rows != null && start < (row + cnt + 1))
            {
                col = 0;
                NonEmptyCount -= GetCellCount(rows);
                rows.SeekNextValue(ref col);
                while (col != -1)
                {
                    // Decrements through SetColumnCount, so a column reaching 0 is cleared from
                    // the column-count array.
                    SetColumnCount(col - 1, GetColumnCount(col - 1) - 1);
                    rows.SeekNextValue(ref col);
                }
                rows = (SparseArray2)RowStore.SeekNextValue(ref start);
            }

            // Removing the slots shifts later rows up by cnt.
            RowStore.RemoveRange(row + 1, cnt);
            RecalculateUsedSize();
        }
        else
        {
            // Past the used extent no row holds an array, so only the length shrinks.
            RowStore.Length = RowStore.Length - cnt;
        }
        RowCount = RowCount - cnt;
    }

    public void RemoveColumns(int col, int cnt)
    {
        // Removes columns col through col + cnt - 1; cnt may not run past ColumnCount.
        if (col < 0 || col > ColumnCount)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex8"), col.ToString(), ColumnCount.ToString()));
        }
        if (cnt <= 0 || cnt > (ColumnCount - col))
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount3"), cnt.ToString(), ColumnCount.ToString()));
        }
        int i, count, index;
        if (col < DataColumns)
        {
            i = 0;
            SparseArray2 rows = (SparseArray2)RowStore.SeekNextValue(ref i);
            while (rows != null)
            {
                // Counts only the values in columns col through col + cnt - 1 (slots col + 1 to
                // col + cnt). The col < index test also ends the loop when the seek returns -1.
                count = GetCellCount(rows);
                index = col;
                rows.SeekNextValue(ref index);
                while (col < index && index < (col + cnt + 1))
                {
                    count--;
                    NonEmptyCount--;
                    rows.SeekNextValue(ref index);
                }
                // Rows that keep values lose the column slots, shifting later columns left. Rows
                // with nothing left are dropped.
                if (count > 0)
                {
                    rows.RemoveRange(col + 1, cnt);
                    SetCellCount(rows, count);
                }
                else
                {
                    RowStore[i] = null;
                }

                rows = (SparseArray2)RowStore.SeekNextValue(ref i);
            }

            // The column-count array is handled here rather than in the walk. Removing its slots
            // discards the removed columns' counts and shifts the rest left.
            SparseArray2 frozenRows = (SparseArray2)RowStore[0];
            if (frozenRows != null)
                frozenRows.RemoveRange(col + 1, cnt);

            RecalculateUsedSize();
        }
        else
        {
            // Past the used extent only lengths shrink, the column-count array included.
            i = -1;
            SparseArray2 rows = (SparseArray2)RowStore.SeekNextValue(ref i);
            while (rows != null)
            {
                rows.Length = (rows.Length - cnt);
                rows = (SparseArray2)RowStore.SeekNextValue(ref i);
            }
        }
        ColumnCount = (ColumnCount - cnt);
    }

    /// <summary>
    /// Builds the swapped layout in a local array, installs it as RowStore and swaps the dimension
    /// fields.
    /// </summary>
    public void Transpose()
    {
        int row;
        SparseArray2 cols = new SparseArray2(ColumnCount + 1);

        cols[0] = new SparseArray2(RowCount + 1);
        SparseArray2 cells;
        SparseArray2 cell;
        int n;
        // Walks every position 0..ColumnCount of every stored array, slot 0 included. Each old
        // row's slot-0 count thus becomes slot row of new array 0, the new column counts. The old
        // column-count array becomes the new per-row counts. Example: old cell (row 2, column 5)
        // at RowStore[3][6] moves to cols[6][3], which is row 5, column 2.
        for (int i = 0; i <= ColumnCount; i++)
        {
            row = -1;
            RowStore.SeekNextValue(ref row);
            while (row != -1)
            {
                cells = (SparseArray2)cols[i];
                cell = (SparseArray2)RowStore[row];
                if (cells == null)
                {
                    cells = new SparseArray2(RowCount + 1);
                    cells.UnpackedLength = 16384;
                    cols[i] = cells;
                }
                cells[row] = cell[i];
                RowStore.SeekNextValue(ref row);
            }
        }

        // The new store has ColumnCount + 1 slots, matching the swapped RowCount below.
        RowStore = cols;
        n = DataColumns;
        DataColumns = DataRows;
        DataRows = n;
        n = RowCount;
        RowCount = ColumnCount;
        ColumnCount = n;
    }

    public bool IsRowEmpty(int row)
    {
        // Out-of-range rows count as empty rather than throwing.
        return (0 > row || row >= RowCount || RowStore[row + 1] == null || ((SparseArray2)RowStore[row + 1]).UsedLength == 0);
    }

    public int GetNextRow(int row)
    {
        // Passes row - 1 so that row itself can be returned; FindNextRow looks only after the row
        // it is given.
        return FindNextRow(row - 1);
    }

    public int FindNextRow(int row)
    {
        // Converts the row to its slot, seeks the next non-null slot and converts back; -1 means
        // none. Callers pass -1 to find the first row, as CopyInto does.
        int r = row + 1;
        RowStore.SeekNextNonNull(ref r);
        if (r == -1)
            return r;

        return r - 1;
    }

    public int FindPreviousRow(int row)
    {
        // -1 starts the backward search from Rows + 1, one past the last row slot. Any other row
        // becomes its slot index.
        if (row == -1)
        {
            row = Rows + 1;
        }
        else
        {
            row++;
        }

        RowStore.SeekPreviousNonNull(ref row);

        // Landing on slot 0, the column-count array, means no row was found.
        if (row == 0)
            row = -1;

        if (row == -1)
            return row;

        return row - 1;
    }

    public int GetNextColumn(int row, int col)
    {
        // Passes col - 1 so that col itself can be returned.
        return FindNextColumn(row, col - 1);
    }

    public int FindNextColumn(int row, int col)
    {
        // Returns -1 for an out-of-range row, a missing row array, or a col outside
        // -1..ColumnCount - 1. A col of -1 starts at the first column.
        int c = col + 1;
        object o = null;
        if (0 <= row && row < RowCount)
        {
            SparseArray2 rows = (SparseArray2)RowStore[row + 1];
            if (rows != null && col >= -1 && col < ColumnCount)
            {
                o = rows.SeekNextValue(ref c);
            }
        }

        if (o != null)
            return c - 1;

        return -1;
    }

    public int GetRowColumnPositions(int row, List<int> colIndexes, ref int lastColIndex)
    {
        // Offset 1 skips the row's count slot. For a row out of range or without an array,
        // lastColIndex is set to the list's current Count and -1 is returned.
        if (0 <= row && row < RowCount)
        {
            SparseArray2 rows = (SparseArray2)RowStore[row + 1];
            if (rows != null)
                return rows.GetNextNonNullOffset(1, colIndexes, ref lastColIndex);

        }

        lastColIndex = colIndexes.Count;
        return -1;
    }

    public int GetRowColumnPositionsFrom(int col, List<int> rowIndexes, ref int lastRowIndex)
    {
        // col is checked against RowCount and selects a row slot, which is searched through
        // GetPreviousNonNullOffset with offset 1. On failure, lastRowIndex is set to -1.
        if (0 <= col && col < RowCount)
        {
            SparseArray2 rows = (SparseArray2)RowStore[col + 1];
            if (rows != null)
                return rows.GetPreviousNonNullOffset(1, rowIndexes, ref lastRowIndex);
        }

        lastRowIndex = -1;
        return -1;
    }

    public int FindPreviousColumn(int row, int col)
    {
        // Returns the slot found by SeekNextNull from col + 1, minus one. Gives -1 when the row is
        // out of range or has no array, col is outside -1..ColumnCount - 1, or the slot is 0.
        int index = col + 1;
        bool flag = false;
        if (0 <= row && row < RowCount)
        {
            SparseArray2 rows = (SparseArray2)RowStore[row + 1];
            if (rows != null && col >= -1 && col < ColumnCount)
            {
                flag = true;
                rows.SeekNextNull(ref index);
            }
        }

        if (flag && index > 0)
        {
            return index - 1;
        }
        else
        {
            return -1;
        }
    }

    public int FindPreviousColumnFrom(int col, int row)
    {
        // Here col selects the row slot and row is the column position. A row of -1 starts the
        // backward seek from Columns + 1, past the last column slot.
        int index = (row == -1 ? Columns : row) + 1;
        bool flag = false;
        if (0 <= col && col < RowCount)
        {
            SparseArray2 rows = (SparseArray2)RowStore[col + 1];
            if (rows != null && row >= -1 && row < this.ColumnCount)
            {
                flag = true;
                rows.SeekPreviousNonNull(ref index);
            }
        }

        if (flag && index > 0)
        {
            return index - 1;
        }
        else
        {
            return -1;
        }
    }

    public int FindNextColumnAfter(int row, int col)
    {
        // Returns the slot found by SeekPreviousNull from col + 1, minus one, under the same range
        // checks; slot 0 or a failed check gives -1.
        int index = col + 1;
        bool flag = false;
        if (0 <= row && row < RowCount)
        {
            SparseArray2 rows = (SparseArray2)RowStore[row + 1];
            if (rows != null && col >= -1 && col < ColumnCount)
            {
                flag = true;
                rows.SeekPreviousNull(ref index);
            }
        }

        if (flag && index > 0)
        {
            return index - 1;
        }

        return -1;
    }

    public int FindNextColumnInHeader(int col)
    {
        // Searches the column-count array, so it finds the next column after col holding a value
        // in any row.
        int index = col + 1;
        object val = null;
        SparseArray2 rows = (SparseArray2)RowStore[0];
        if (rows != null && col >= -1 && col < ColumnCount)
        {
            val = rows.SeekNextValue(ref index);
        }

        if (val != null)
            return index - 1;

        return -1;
    }

    public static implicit operator SparseMatrix(object[,] array)
    {
        // Sizes the matrix to the array's extents, so lower bounds are shifted to 0; null elements
        // are skipped.
        int lower0 = array.GetLowerBound(0);
        int lower1 = array.GetLowerBound(1);
        int rows = array.GetUpperBound(0) - lower0 + 1;
        int cols = array.GetUpperBound(1) - lower1 + 1;

        SparseMatrix m = new SparseMatrix(rows, cols);

        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                if (array[lower0 + i, lower1 + j] != null)
                {
                    m[i, j] = array[lower0 + i, lower1 + j];
                }
            }
        }

        return m;
    }

    public static implicit operator object[,](SparseMatrix matrix)
    {
        int rows = matrix.RowCount;
        int cols = matrix.ColumnCount;

        // An empty dimension yields null rather than an empty array.
        if (cols == 0 || rows == 0)
            return null;

        object[,] array = new object[rows, cols];

        // Copies the full logical size through the bounds-checked indexer, so the result is
        // zero-based and cells with no stored value come out null.
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                array[i, j] = matrix[i, j];
            }
        }

        return array;
    }

    public int ElementCount
    {
        // Sets the counter directly; nothing checks it against the stored cells.
        internal set
        {
            NonEmptyCount = value;
        }
        get
        {
            return NonEmptyCount;
        }
    }

    internal SparseArray2 CreateRow(int row)
    {
        // Replaces any array already at the row slot and sets no counts: not slot 0, not the
        // column-count array and not NonEmptyCount.
        SparseArray2 rows = new SparseArray2(ColumnCount + 1);
        rows.UnpackedLength = 16384;
        rows.DisableAutoTrim();

        RowStore[row + 1] = rows;

        return rows;
    }

    internal SparseArray2 EnsureRow(int row)
    {
        bool _;
        return EnsureRowWithFlag(row, out _);
    }

    internal SparseArray2 EnsureRowWithFlag(int row, out bool exist)
    {
        // exist reports whether the row array was already present; otherwise CreateRow makes a new
        // one.
        int i = row + 1;
        object o = RowStore[i];
        if (o == null)
        {
            exist = false;
            return CreateRow(row);
        }

        exist = true;
        return (SparseArray2)o;
    }
}
