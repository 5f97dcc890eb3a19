/*   This package provides high performance of large sets of data(blocks) with speed for inserting,
 *   arranging, copying, clearing and deleting rows and columns.
 *   	The SparseMatrix class provides a compressed storage data mechanism to handle large
 *  spreadsheets without excessive system use. This allows a spreadsheet user to
 *   take up to 2147483646 * 2147483646 cells to a spreadsheet ( Int.MaxValue identifier).
 *   Only the cells which have objects to display require memory so very large sheets
 *   can be used within the memory constraints of the client.
 */

using System;
using System.Runtime.Serialization;

namespace FarPoint.Web.Spread.Model
{
    /// <summary>
    /// Represents a 2D matrix where rows and columns are dynamically the same size.
    /// </summary>
    [Serializable]
    internal class SparseMatrix : ISerializable , IDeserializationCallback
    {
        //-------------------- CONSTANTS --------------------------------------
        private const int MAXIMUM_CAPACITY = 2147483646;
        private const int SAVE_VERSION = 0;

        private const string SPARSE_MATRIX_SAVE_VERSION = "SparseMatrix_saveVersion";
        private const string MATRIX_ROW_COUNT = "rowCount";
        private const string MATRIX_COLUMN_COUNT = "columnCount";
        private const string MATRIX_DATA_ROWS = "dataRows";
        private const string MATRIX_DATA_COLUMNS = "dataColumns";
        private const string SPARSE_MATRIX_ROWS = "rows";

        //-------------------- FIELDS -----------------------------------------
        // Element 0 holds the per-column used counts; element row+1 holds the row.
        // Within a row, element 0 holds the used count and element column+1 the value.
        private SparseArray mrows;
        /// <summary>
        /// Logical row and column counts; cells outside these bounds read as null and writes to
        /// them are ignored.
        /// </summary>
        private int mnrows;
        private int mncols;
        /// <summary>
        /// Used extent, one past the last row or column holding data, as recomputed from the stored
        /// arrays by AdjustDataCounts.
        /// </summary>
        private int mndatarows;
        private int mndatacols;
        /// <summary>
        /// Total count of non-null cells; it is not serialized and is rebuilt in OnDeserialization.
        /// </summary>
        private int mnelementCount;

        //-------------------- CONSTRUCTORS -----------------------------------
        public SparseMatrix()
        {
            // A single slot holds only the column-count array; the matrix starts with zero rows
            // and zero columns.
            mrows = new SparseArray(1);
        }
        public SparseMatrix(
            int rows,
            int columns)
        {
            // Sizes are clamped to MaxCapacity rather than rejected, so an oversize request gives
            // a full-capacity matrix.
            if (rows <= MaxCapacity)
                mnrows = rows;
            else
                mnrows = MaxCapacity;

            if (columns <= MaxCapacity)
                mncols = columns;
            else
                mncols = MaxCapacity;

            // One extra slot because element 0 holds the column counts, so row r is stored at r+1.
            mrows = new SparseArray(mnrows + 1);
        }
        public SparseMatrix(int rows, int columns, object[,] data) : this(rows, columns)
        {
            if (data == null)
                return;

            int LB0 = data.GetLowerBound(0);
            int LB1 = data.GetLowerBound(1);
            int ii, jj;

            // Copies only the overlap of the requested size and the array, so a 3x3 array into a
            // 2x5 matrix fills 2x3 cells.
            int numRows = Math.Min(rows, data.GetUpperBound(0) - LB0 + 1);
            int numCols = Math.Min(columns, data.GetUpperBound(1) - LB1 + 1);

            for (ii = 0; ii < numRows; ii++)
            {
                for (jj = 0; jj < numCols; jj++)
                {
                    // Null cells are skipped so that they allocate no row storage and leave the
                    // used counts alone.
                    if (data[LB0 + ii, LB1 + jj] != null)
                        this[ii, jj] = data[LB0 + ii, LB1 + jj];
                }
            }
        }

        protected SparseMatrix(SerializationInfo info, StreamingContext context)
        {
            int version;
            // The version is read but not checked, since only version 0 is ever written.
            version = info.GetInt32(SPARSE_MATRIX_SAVE_VERSION);
            mnrows = info.GetInt32(MATRIX_ROW_COUNT);
            mncols = info.GetInt32(MATRIX_COLUMN_COUNT);
            mndatarows = info.GetInt32(MATRIX_DATA_ROWS);
            mndatacols = info.GetInt32(MATRIX_DATA_COLUMNS);
            mrows = (SparseArray)info.GetValue(SPARSE_MATRIX_ROWS, typeof(SparseArray));
            // The outer Deserialized event is raised only after the row array reports that it has
            // finished deserializing.
            mrows.Deserialized += new EventHandler(mrows_Deserialized);
        }

        /// <summary>
        /// Rebuilds mnelementCount by summing each stored row's used count, because GetObjectData
        /// does not write it.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            int index = 0;
            SparseArray row;
            // Index 0 holds the column-count array, whose element 0 is normally empty, so it adds
            // zero to the total.
            row = (SparseArray)mrows.NextNonNull(ref index);
            while (row != null)
            {
                mnelementCount +=GetRowUsed(row);
                row = (SparseArray)mrows.NextNonNull(ref index);
            }
        }

        //-------------------- CLASS PROPERTIES -------------------------------
		// The maximum capacity of a SparseArray. (2147483646)
        static public int MaxCapacity
        {
            get { return (int)MAXIMUM_CAPACITY; }
        }
        public event EventHandler Deserialized;
        protected virtual void OnDeserialized(EventArgs e)
        {
            if (Deserialized != null)
                Deserialized(this, e);
        }

        void mrows_Deserialized(object sender, EventArgs e)
        {
            // Unsubscribes so that the event is forwarded only once for this instance.
            mrows.Deserialized -= new EventHandler(mrows_Deserialized);
            OnDeserialized(EventArgs.Empty);
        }

        [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter=true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(SPARSE_MATRIX_SAVE_VERSION, SAVE_VERSION );
            info.AddValue(MATRIX_ROW_COUNT, mnrows );
            info.AddValue(MATRIX_COLUMN_COUNT, mncols );
            info.AddValue(MATRIX_DATA_ROWS, mndatarows );
            info.AddValue(MATRIX_DATA_COLUMNS, mndatacols );
            info.AddValue(SPARSE_MATRIX_ROWS, mrows );
        }

        //-------------------- USED COUNTS ------------------------------------
        // Returns the number of non-null cells in the given column.
        private int GetColUsed(int col)
        {
            SparseArray colArray;
            // Reading never allocates the count array; a missing array means every column has zero
            // used cells.
            colArray = (SparseArray)mrows[0];
            if (colArray == null)
                return 0;

            // Column counts are offset by one, so column c is kept at element c+1.
            object used = colArray[col+1];
            if (used == null)
                return 0;

            return (int)used;
        }

        // Stores the number of non-null cells in the given column.
        private void SetColUsed(int col, int used)
        {
            SparseArray colArray = GetColArray();

            // A count of zero is stored as null so that empty columns take no space.
            if (used > 0)
                colArray[col+1] = used;
            else
                colArray[col+1] = null;
        }

        private void IncrementColUsed(int col)
        {
            SparseArray colArray = GetColArray();

            object used = colArray[col+1];
            int count = used != null ? (int)used : 0;
            colArray[col+1] = count + 1;
        }

        private void DecrementColUsed(int col)
        {
            SparseArray colArray = GetColArray();

            object used = colArray[col+1];
            int count = used != null ? (int)used : 0;
            // The count never drops below zero; a decrement that reaches zero or less clears the
            // slot.
            if (count - 1 > 0)
                colArray[col+1] = count - 1;
            else
                colArray[col+1] = null;
        }

        // Returns the array of column counts, allocating it when needed.
        private SparseArray GetColArray()
        {
            SparseArray colArray;
            colArray = (SparseArray)mrows[0];
            if (colArray == null)
            {
                // Created lazily with one more slot than there are columns, so the offset by one
                // fits.
                colArray = new SparseArray(mncols + 1);
                colArray.MaxUnpackedLength = 16384;
                mrows[0] = colArray;
            }
            return colArray;
        }

        // Returns the number of non-null cells in the given row.
        public int GetRowUsed(int row)
        {
            return GetRowUsed((SparseArray)mrows[row+1]);
        }

        private int GetRowUsed(SparseArray row)
        {
            // Element 0 of a row array is its used count; a missing row counts as zero.
            object used = row != null ? row[0] : null;
            if (used == null)
                return 0;

            return (int)used;
        }

        /// <summary>
        /// A zero count drops the whole row array, so an empty row never keeps storage.
        /// </summary>
        private void SetRowUsed(int row, int used)
        {
            if (used > 0)
            {
                SparseArray array;
                array = (SparseArray)mrows[row+1];
                if (array == null)
                {
                    // The row array is created only when a positive count has to be recorded.
                    array = new SparseArray(mncols + 1);
                    array.MaxUnpackedLength = 16384;
                    mrows[row+1] = array;
                }
                array[0] = used;
            }
            else
                mrows[row+1] = null;
        }

        /// <summary>
        /// Unlike the overload above, this one keeps the array even when the count is zero; callers
        /// must null the row slot themselves.
        /// </summary>
        private void SetRowUsed(SparseArray row, int used)
        {
            if (used > 0)
                row[0] = used;
            else
                row[0] = null;
        }

        private void DecrementRowUsed(SparseArray row)
        {
            object used = row[0];
            int count = used != null ? (int)used : 0;
            if (count - 1 > 0)
                row[0] = count - 1;
            else
                row[0] = null;
        }

        // Recomputes the used data extent from the stored arrays.
        private void AdjustDataCounts()
        {
            SparseArray colArray;
            colArray = (SparseArray)mrows[0];
            // DataLength includes the count slot at 0, so a DataLength of 5 means data columns 0
            // to 3 and gives 4.
            mndatacols = Math.Max(0, colArray != null ? colArray.DataLength - 1 : 0);
            // The same offset applies to rows, since mrows[0] is the column-count array.
            mndatarows = Math.Max(0, mrows.DataLength - 1);
        }
        
        // ---- This is the indexer for direct element access. 
        public object this[int row, int column]
        {
            get
            {
                // Out-of-range reads return null instead of throwing.
                if (row < 0 || row >= mnrows
                         || column < 0 || column >= mncols)
                    return null;

				SparseArray array;
                array = (SparseArray)mrows[row+1];

                if (array == null)
                    return null;

                return array[column+1];
            }
            set 
            {
                // Out-of-range writes are silently ignored.
                if (row < 0 || row >= mnrows
                         || column < 0 || column >= mncols)
                    return;

				SparseArray array;
                array = (SparseArray)mrows[row+1];

				// The counts are read before anything changes, so the adjustments below are deltas
				// on the old values.
				int colUsed = GetColUsed(column);
				int rowUsed = GetRowUsed(row);

                if (mndatarows <= row && value != null)
                {
                    mndatarows = row + 1;
                }

                if (mndatacols <= column && value != null)
                {
                    mndatacols = column + 1;
                }

                if (value != null && array == null)
                {
                    // We don't know that the SparseArray is needed until
                    // we're in this code and a non-null value has been
                    // specified.  So, we will allocate it now.  Also, that's
                    // why the above mndatarows and mndatacols expansion
                    // logic is built into the if-clauses rather than into
                    // the if-else chain below.

                    array = new SparseArray(mncols + 1, true);
                    array.MaxUnpackedLength = 16384;
                    mrows[row + 1] = array;
                }

                // Counts change only when a cell moves between null and non-null; replacing one
                // value with another leaves them unchanged.
                object storedValue = array != null ? array[column + 1] : null;
                if (value == null && storedValue != null)
                {
                    colUsed--;
                    rowUsed--;
                    mnelementCount--;
                }
                else if (value != null && storedValue == null)
                {
                    colUsed++;
                    rowUsed++;
                    mnelementCount++;
                }

                // Clearing the last cell of a row frees the row array, and the write below is then
                // skipped.
                if (rowUsed == 0)
                {
					mrows[row+1] = null;
					array = null;
                }
                else
                    SetRowUsed(row, rowUsed);

                SetColUsed(column, colUsed);

                if (array != null)
                    array[column+1] = value;

                // Recomputes the extent, so clearing the last cell can shrink DataRows and
                // DataColumns.
                AdjustDataCounts();
            }
        }
        
        // ---- This is the number of rows in the SparseMatrix
        public int Rows
        {
            get
            {
                return mnrows;
            }
            set
            {
                // Values outside 0 to MaxCapacity are ignored without an error.
                if (value < 0 || value > MaxCapacity)
                    return;

                // Shrinking removes trailing rows with their data; growing appends empty rows at
                // the end.
                if (mnrows > value)
                    RemoveRows(value, mnrows - value);
                else if (mnrows < value)
                    InsertRows(mnrows, value - mnrows);
            }
        }

        // ---- This is the number of columns in the SparseMatrix.
        public int Columns
        {
            get
            {
                return mncols;
            }
            set
            {
                if (value < 0 || value > MaxCapacity)
                    return;

                // Shrinking drops trailing columns with their data; growing appends empty columns.
                if (mncols > value)
                    RemoveColumns(value, mncols - value);
                else if (mncols < value)
                    InsertColumns(mncols, value - mncols);
            }
        }

		// ---- This is the number of rows used by the SparseMatrix.
        public int DataRows
        {
            get
            { return mndatarows; }
        }

		// ---- This is the number of columns used by the SparseMatrix.
        public int DataColumns
        {
            get
            { return mndatacols; }
        }
        
        //-------------------- CLASS METHODS ----------------------------------
        // this erases everything in this matrix
        public void Clear()
        {
            // The capacity is recreated at mnrows+1, so the logical size is kept and only the
            // contents go.
            mrows = new SparseArray(mnrows+1);
            mrows[0] = null;
            mndatarows = 0;
            mndatacols = 0;
            mnelementCount=0;
        }

		// This clears the specified row.
        public void ClearRow(int row)
        {
            if (row < 0 || row >= mnrows)
                return;

            // Rows at or beyond the data extent hold nothing, so there is nothing to clear.
            if (row < mndatarows)
            {
                SparseArray array;
                array = (SparseArray)mrows[row+1];

                if (array != null)
                {
                    int index = 0;
                    // NextNonNull starting at 0 would find the count slot, so the loop also visits
                    // it and passes -1 to DecrementColUsed.
                    array.NextNonNull(ref index);
                    while (index != -1)
                    {
                        DecrementColUsed(index-1);
                        array.NextNonNull(ref index);
                    }
                    // Must run before the row is dropped, while the array still holds its used
                    // count.
                    mnelementCount -= GetRowUsed(array);
                    mrows[row+1] = null;
                    AdjustDataCounts();
                }
            }
        }

		// This clears the specified column.
        public void ClearColumn(int column)
        {
            if (column < 0 || column >= mncols)
                return;

            // Columns beyond the data extent hold no values.
            if (column < mndatacols)
            {
                int colUsed = GetColUsed(column);

                int index = 0;
                SparseArray array;
                array = (SparseArray)mrows.NextNonNull(ref index);
                while (array != null)
                {
                    if (array[column+1] != null)
                    {
                        // Only the row's count is updated here; a row that reaches zero drops its
                        // array.
                        DecrementRowUsed(array);
                        array[column+1] = null;
                        if (GetRowUsed(array) == 0)
                            mrows[index] = null;
                    }
                    array = (SparseArray)mrows.NextNonNull(ref index);
                }

                // The column's total removes every cell counted in it at once, instead of one per
                // row.
                mnelementCount-= colUsed;
                SetColUsed(column, 0);
                AdjustDataCounts();
            }
        }

		// This clears the specified range of cells.
        public void ClearRange(int row1, int column1, int row2, int column2) 
        {
            //Validate arguments (which are now zero-based indices)
            if (row1 < 0 || row1 >= mnrows
                    || column1 < 0 || column1 >= mncols
                    || row2 < row1 || row2 >= mnrows
                    || column2 < column1 || column2 >= mncols)
                return;

            // The extent is recomputed once here, because InternalClearRange leaves it stale.
            InternalClearRange(row1, column1, row2, column2);
            AdjustDataCounts();
        }
            
        /// <summary>
        /// Clears cells and updates the counts but leaves mndatarows and mndatacols unchanged;
        /// callers must call AdjustDataCounts.
        /// </summary>
        protected void InternalClearRange(int row1, int column1, int row2, int column2) 
        {
            if (row1 < mndatarows && column1 < mndatacols)
            {
                // Make sure that the bounds are within sane limits.
                if (row2 >= mndatarows)
                    row2 = mndatarows-1;

                if (column2 >= mndatacols)
                    column2 = mndatacols-1;
                
                // Iterate over all rows of the range.
                int index;
				int xRowUsed;
								
				SparseArray array;
                // index is the stored slot, which is the row plus one, so the stop test compares
                // it with row2+1.
                for (index=row1, array = (SparseArray)mrows.NextNonNull(ref index); array != null && index <= row2+1; array = (SparseArray)mrows.NextNonNull(ref index))
                {
                    xRowUsed = GetRowUsed(array);

                    // Iterate over all columns of range.
					int subindex = column1;
                    // Starting the search at column1 finds stored slots from column1 upward, which
                    // are column1-1 and above in column terms.
                    array.NextNonNull(ref subindex);
					while (subindex != -1 && subindex <= column2 + 1)
					{
						DecrementColUsed(subindex-1);
						xRowUsed--;
						mnelementCount--;
						array.NextNonNull(ref subindex);
					}

                    if (xRowUsed>0)
                    {
                        SetRowUsed(array, xRowUsed);
                        // Removing and then reinserting the same span nulls the cleared columns
                        // while keeping later columns in place.
                        array.RemoveRange(column1+1, column2-column1+1);
                        array.InsertRange(column1+1, column2-column1+1);                        
                    }
					else
						mrows[index] = null;
                }
			}

        }

        /// <summary>
        /// Buffer slot i holds source row row1+i; rows with no data leave their slot null.
        /// </summary>
        private void _CopyRangeToBuffer(int row1, int col1, int row2, int col2, SparseArray buffer, bool cloneElements)
        {
            SparseArray row;
            SparseArray bufferRow;
            int i, j;
			i=0;
            // The width is inclusive, so columns 2 to 4 give 3 cells per buffered row.
            int bcount = col2 - col1 + 1;
            buffer.Clear();
            for ( j = row1+1;
                  j <= row2+1;
                  j++, i++)
            {
                row = (SparseArray)mrows[j];
                if (row != null)
                {
                    bufferRow = new SparseArray(bcount, true);
                    bufferRow.MaxUnpackedLength = row.MaxUnpackedLength;
                    buffer[i] = bufferRow;

                    // The source is offset by one past the count slot, so buffer element 0 is
                    // column col1.
                    SparseArray.Copy(row, col1+1, bufferRow, 0, bcount, cloneElements);
                }
            }
        }
        
        /// <summary>
        /// Writes the buffered rows starting at row and col, and recounts the column and row totals
        /// around the copy.
        /// </summary>
        private void _CopyBufferToRange(
            SparseArray buffer,
            int row,
            int col)
        {
            SparseArray arrayTarget, arraySource;
            int i, j;

            j = row + 1;
            for (i=0; i < buffer.DataLength; i++)
            {
                arraySource = (SparseArray)buffer[i];
                if (arraySource != null && arraySource.DataLength != 0)
                {

                    arrayTarget = (SparseArray)mrows[j];
                    if (arrayTarget == null)
                    {
                        arrayTarget = new SparseArray(mncols+1, true);
                        arrayTarget.MaxUnpackedLength = arraySource.MaxUnpackedLength;
                        mrows[j] = arrayTarget;
                    }


					int rowUsed;
                    // Recount for row.
                    rowUsed = GetRowUsed(arrayTarget);

                    int subindex = col;
                    // Scans from col onward, so the adjustment covers every non-null cell in the
                    // rest of the row, not just the pasted span.
                    arrayTarget.NextNonNull(ref subindex);
                    while (subindex != -1)
                    {
                        DecrementColUsed(subindex-1);
                        rowUsed--;
                        mnelementCount--;
                        arrayTarget.NextNonNull(ref subindex);
                    }


                    // Buffer cells are placed at col+1, past the row's count slot.
                    SparseArray.Copy(arraySource, 0, arrayTarget, col+1, arraySource.DataLength, false);

                    // Every cell from col onward is counted again, so this pass restores the cells
                    // that the first pass subtracted.
                    subindex = col;
                    arrayTarget.NextNonNull(ref subindex);
                    while (subindex != -1)
                    {
                        IncrementColUsed(subindex-1);

                        rowUsed++;
                        mnelementCount++;
                        arrayTarget.NextNonNull(ref subindex);
                    }
                    if (rowUsed > 0)
                        SetRowUsed(arrayTarget, rowUsed);
                    else
                        mrows[j] = null;
                }
                // j is a stored slot, the row plus one, so this stops the paste at the last
                // logical row.
                if (j >= mnrows)
                    break;
                j++;
            }
        }

		// This copies a block of cells to a new range.
        // Column1 must be less than Column2
        // row1 must be less than row2.
        public void CopyRange(
            int row1,
            int column1,
            int row2,
            int column2,
            int destRow,
            int destColumn,
            bool cloneElements)
        {
            if (row1 < 0 || row1 >= mnrows
                    || column1 < 0 || column1 >= mncols
                    || row2 < row1 || row2 >= mnrows
                    || column2 < column1 || column2 >= mncols
                    || destRow < 0 || destRow >= mnrows 
                    || destColumn < 0 || destColumn >= mncols)
                return;

			// One buffer slot for each source row.
			SparseArray buffer = new SparseArray(row2 - row1 + 1);

           // Clips the width so the pasted block cannot run past the last column; rows are not
           // clipped this way.
           if (column2 - column1 + 1 > mncols - destColumn)
               column2 = column1 + (mncols - destColumn) - 1;
            
            // copy the data
            _CopyRangeToBuffer(row1, column1, row2, column2, buffer, cloneElements);

            // clear the destination
            InternalClearRange(
                destRow,
                destColumn,
                destRow + row2 - row1,
                destColumn + column2 - column1);
            
			_CopyBufferToRange(buffer, destRow, destColumn);

            // These extents are recomputed by AdjustDataCounts straight after.
            mndatarows = Math.Max(mndatarows, destRow + row2 - row1 + 1);
            mndatacols = Math.Max(mndatacols, destColumn + column2 - column1 + 1);
            AdjustDataCounts();
        }

		// This copies a block of cells to a new range, erasing the original range when done.
        public void MoveRange(
            int row1,
            int column1,
            int row2,
            int column2,
            int destRow,
            int destColumn)
        {
            if (row1 < 0 || row1 >= mnrows
                    || column1 < 0 || column1 >= mncols
                    || row2 < row1 || row2 >= mnrows
                    || column2 < column1 || column2 >= mncols
                    || destRow < 0 || destRow >= mnrows 
                    || destColumn < 0 || destColumn >= mncols)
                return;

			SparseArray buffer = new SparseArray(row2 - row1 + 1);

           if (column2 - column1 + 1 > mncols - destColumn)
               column2 = column1 + (mncols - destColumn) - 1;
            
            // copy the data
            _CopyRangeToBuffer(row1, column1, row2, column2, buffer, false);
            // clear the previous (source) range
            InternalClearRange(row1, column1, row2, column2);
            // clear the destination
            InternalClearRange(
                destRow,
                destColumn,
                destRow + row2 - row1,
                destColumn + column2 - column1);
            
			_CopyBufferToRange(buffer, destRow, destColumn);

            mndatarows = Math.Max(mndatarows, destRow + row2 - row1 + 1);
            mndatacols = Math.Max(mndatacols, destColumn + column2 - column1 + 1);
            AdjustDataCounts();
        }
        
		public void SwapRange(
			int row1,
			int column1,
			int row2,
			int column2,
			int destRow, 
			int destColumn)
		{
			if( row1 < 0  || row1 >= mnrows
				|| column1 < 0 || column1 >= mncols 
				|| row2 < row1 || row2 >= mnrows 
				|| column2 < column1 || column2 >= mncols
				|| destRow < 0 || destRow >= mnrows 
				|| destColumn < 0 || destColumn >= mncols)
				return;

			SparseArray buffer = new SparseArray(row2 - row1 + 1);
			// The destination is buffered as well so that its contents can go back to the source
			// position.
			SparseArray buffer2 = new SparseArray(row2 - row1 + 1);

			if(column2 - column1 + 1 > mncols - destColumn)
				column2 = column1 + (mncols - destColumn) - 1;
            
			// copy the data
			_CopyRangeToBuffer( row1, column1, row2, column2, buffer, false);
			// Overlapping ranges are both captured before either one is cleared.
			_CopyRangeToBuffer(destRow, destColumn, destRow + row2 - row1, destColumn + column2 - column1, buffer2, false);
			// clear the previous (source) range
			InternalClearRange(row1, column1, row2, column2);
			// clear the destination
			InternalClearRange(
				destRow,
				destColumn,
				destRow + row2 - row1,
				destColumn + column2 - column1);
            
			_CopyBufferToRange(buffer, destRow, destColumn);
			// Written after the first paste, so where the ranges overlap, the former destination
			// content wins.
			_CopyBufferToRange(buffer2, row1, column1);

			mndatarows = Math.Max(mndatarows, (destRow + row2 - row1 + 1));
			mndatacols = Math.Max(mndatacols, (destColumn + column2 - column1 + 1));
			AdjustDataCounts();
		}
        
		// This inserts a row at the specified index
        public void InsertRows(int row, int count)
        {
            // Validate the arguments.  Rows that would push the data
            // beyond the maximum capacity are not inserted.
            if(    row < 0 
                || row > mnrows
                || count <= 0
                || count + mndatarows > MaxCapacity)
                return;
            
            // Inserting inside the data moves stored rows down; past the data only the length
            // grows.
            if(row < mndatarows)
            {
                mrows.InsertRange(row+1, count);
                mndatarows += count;
                AdjustDataCounts();
            }
            else
                mrows.Length += count;
            mnrows += count;
        }


		// This inserts a column at the specified index
        public void InsertColumns(int column, int count)
        {
            // Validate the arguments.  Columns that would push the data
            // beyond the maximum capacity are not inserted.
            if(    column < 0 
                || column > mncols
                || count <= 0
                || count + mndatacols > MaxCapacity)
                return;

            // We now insert the columns in all the non-empty rows up to
            // the mndatacols value.
            int index = -1;
            SparseArray arr;
            
            // Rows are shifted only when the insertion point is inside the data extent.
            if(column < mndatacols)
            {
                // index starts at -1 so that mrows[0] is included and the column counts shift with
                // the rows.
                arr = (SparseArray)mrows.NextNonNull(ref index);
                while(arr != null)
                {
                    // Insert all the required 'holes' for the columns.
                    arr.InsertRange(column+1, count);
                    arr = (SparseArray)mrows.NextNonNull(ref index);
                }
                mndatacols  = mndatacols + count;
                AdjustDataCounts();
            }
            else
            {
                arr = (SparseArray)mrows.NextNonNull(ref index);
                while(arr != null)
                {
                    // Insert all the required 'holes' for the columns.
                    arr.Length += count;
                    arr = (SparseArray)mrows.NextNonNull(ref index);
                }
            }
            mncols += count;
        }

		// This removes a row at the specified index
        public void RemoveRows(int row, int count)
        {
            // The first if validates the user arguments
            if(row < 0 || row > (mnrows-count)
                || count <= 0 || count > mnrows)
                return;
            int index;
            
            if(row < mndatarows)
            {
                index = row;
                SparseArray arr;
                arr = (SparseArray)mrows.NextNonNull(ref index);
                // Visits only the stored rows in the removed span; the slot index is the row plus
                // one.
                while(arr != null && index < row+count+1)
                {
                    // Recount for row.
                    mnelementCount-=GetRowUsed(arr);

                    int subindex = 0;
                    // Starting at 0 includes the count slot, so the scan also calls SetColUsed for
                    // column -1.
                    arr.NextNonNull(ref subindex);
                    while (subindex != -1)
                    {
                        SetColUsed(subindex-1, GetColUsed(subindex-1) - 1);
                        arr.NextNonNull(ref subindex);
                    }

                    arr = (SparseArray)mrows.NextNonNull(ref index);
                }

                // Now we remove the rows.
                mrows.RemoveRange(row+1, count);
                AdjustDataCounts();
            }
            else
                mrows.Length -= count;
            mnrows -= count;
        }

        // This removes a column at the specified index
       public void RemoveColumns(int column, int count)
       {
            // The first if validates the user arguments
            if(column < 0 || column > (mncols-count)
                || count <= 0 || count > mncols)
                return;

            int numberc;
           int index;
            if(column < mndatacols)
            {
                    // We now remove the columns in all the rows, and recount.
                    index = 0;
                    SparseArray arr;
                    arr = (SparseArray)mrows.NextNonNull(ref index);

                    while(arr != null)
                    {
                        numberc=GetRowUsed(arr);
                        int subindex = column;
                        arr.NextNonNull(ref subindex);
						// Counts the non-null cells inside the removed columns, which are slots
						// column+1 to column+count.
						while(column < subindex && subindex < column + count + 1)
						{
							numberc--;
							mnelementCount--;
							arr.NextNonNull(ref subindex);
						}
                        if(numberc > 0)
                        {
                            arr.RemoveRange(column+1, count);
                            SetRowUsed(arr, numberc);
                        }
                        else
                            mrows[index] = null;

                        arr = (SparseArray)mrows.NextNonNull(ref index);
                    }

                SparseArray arrcol;
                arrcol = (SparseArray)mrows[0];
                if (arrcol != null)
                {
                    arrcol.RemoveRange(column+1, count);
                }
                AdjustDataCounts();
            }
            else
            {
                // We just shrink the rows, no elements to contend with.
                index = -1;
                SparseArray arr;
                arr = (SparseArray)mrows.NextNonNull(ref index);

                while(arr != null)
                {

                    arr.Length-=count;

                    arr = (SparseArray)mrows.NextNonNull(ref index);
                }
            }

            mncols -= count;
        }

        // Swap rows and columns
        public void Transpose()
        {
            // Builds new storage with mncols+1 slots; the old column j+1 becomes the new row slot
            // j+1.
            SparseArray transposed = new SparseArray(mncols+1, true);
            // Slot 0 gets a plain array of size mnrows+1, while the loop below writes row 0 from
            // the old element 0 of every row.
            transposed[0] = new SparseArray(mnrows+1);

            SparseArray tArray;
            SparseArray array;

            // transpose
            for (int j=0; j <= mncols; j++)
            {
                int i = -1;
                mrows.NextNonNull(ref i);
                while (i != -1)
                {
                    tArray = (SparseArray)transposed[j];
                    array = (SparseArray)mrows[i];

                    if (tArray == null && array[j] != null)
                    {
                        tArray = new SparseArray(mnrows+1, true);
                        tArray.MaxUnpackedLength = 16384;
                        transposed[j] =  tArray;
                    }

                    // The offset by one maps straight across, so old cell (r, c), at [r+1][c+1],
                    // becomes new [c+1][r+1].
                    if (tArray != null)
                        tArray[i] = array[j];
                    
                    mrows.NextNonNull(ref i);
                }
            }

            mrows = transposed;

            int t;
            // The data extents and sizes swap because rows and columns have changed places.
            t = mndatacols;
            mndatacols = mndatarows;
            mndatarows = t;

            t = mnrows;
            mnrows = mncols;
            mncols = t;
        }

        // This method determines if a given row is empty or not.
        // A row is defined to be empty if there are no cells in the
        // row which are non-null.  Styles for the row are not included
        // in this definition.  (This is because when both a style and a
        // cell are specified for a location, the cell takes precedence.)
        public bool IsRowEmpty(int row)
        {
            return(    0 > row 
                       || row >= mnrows
                       || mrows[row+1] == null
                       || ((SparseArray)mrows[row+1]).DataLength == 0);
        }

        // This method locates the index of the first non-empty row,
        // at, or below, the row specified by the parameter.
        // If no such row can be found, then -1 is returned.
        // This method will return -1 if row == RowCount.
        public int FirstNonEmptyRow(int row)
        {
            // Starting the search one before row makes row itself a candidate.
            return NextNonEmptyRow(row - 1);
        }

        // This method locates the index of the next row that has a
        // non-null cell in it, below the given row argument.
        public int NextNonEmptyRow(int row)
        {
            // Moves to the next row and into storage slots; the result is shifted back by one.
            row+=1;
            mrows.NextNonNullIndex(ref row);
            if (row != -1)
                return row - 1;
            else
                return row;
        }

        // This method locates the first non-empty column in
        // a given row, starting at 'column' inclusive.
        // If there are no non null-cells in this row above
        // and including 'column', then -1 is returned.
        // This method may return -1 if column == row.ColumnCount.
        public int FirstNonEmptyColumnInRow(int row, int column)
        {
            return NextNonEmptyColumnInRow(row, column - 1);
        }

        // This method locates the index of the next non-empty
        // column in a given row, below 'column'.
        public int NextNonEmptyColumnInRow(int row, int column)
        {
            // index is column+2 in stored terms minus one, the slot just after the given column.
            int index = column + 1;
            object retVal = null;
            SparseArray array;
            if (0 <= row && row < mnrows)
            {
                array = (SparseArray)mrows[row+1];
                // column = -1 is accepted so that the search can begin at column 0.
                if (array != null && -1 <= column && column < mncols)
                {
                    retVal = array.NextNonNull(ref index);
                }
            }

            if (retVal != null)
                return index - 1;
            else
                return -1;
        }

        // these are cast operators.  The first allows the user to cast
        // an array of objects as a SparseMatrix.  The (hopefully) most
        // efficient way of creating an initial SparseMatrix is to cast.
        static public implicit operator SparseMatrix(object[,] array)
        {
                int LB0 = array.GetLowerBound(0);
                int LB1 = array.GetLowerBound(1);
                int ii, jj;

                int numRows = array.GetUpperBound(0) - LB0 + 1;
                int numCols = array.GetUpperBound(1) - LB1 + 1;

                // The matrix is sized to the whole array, with its bounds rebased to zero.
                SparseMatrix data = new SparseMatrix(numRows, numCols);

                for (ii = 0; ii < numRows; ii++)
                {
                    for(jj = 0; jj < numCols; jj++)
                    {
                        if (array[LB0 + ii, LB1 + jj] != null)
                            data[ii, jj] = array[LB0 + ii, LB1 + jj];
                    }
                }

                return data;
        }
        
        static public implicit operator object[,](SparseMatrix matrix)
        {
            // An empty matrix converts to null, not to a zero-length array.
            if (matrix.mncols == 0 || matrix.mnrows == 0) 
                return null;

            object[,] data = new object[matrix.mnrows,matrix.mncols];
            int ii, jj;

            for (ii = 0; ii < matrix.mnrows; ii++)
            {
                for(jj = 0; jj < matrix.mncols; jj++)
                {
                    // A dense copy; every cell goes through the indexer, so large sizes give a
                    // large array.
                    data[ii, jj] = matrix[ii, jj];
                }
            }

            return data;
        }

        public int ElementCount
        {
            get
            {
                return mnelementCount;
            }
        }
    }
}
