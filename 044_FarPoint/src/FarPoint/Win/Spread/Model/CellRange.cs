using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread.Model
{

    /// <summary>
    /// Represents the rectangular range specified by the row index of the upper-left point, the column index of the upper-left point, a row count and a column count.
    /// </summary>
    [
        Serializable(),
        TypeConverter(typeof(FarPoint.Win.Spread.Model.CellRangeConverter)),
    ]
    public partial class CellRange : ISerializable, ISerializeSupport, IEquatable<CellRange>
    {
        private int _row;
        private int _col;
        private int _rowCount;
        private int _colCount;
        private const int _saveVersion = 0;
       
        internal CellRange()
        {
        }

        internal CellRange(CellRange r)
        {
            _row = r._row;
            _col = r._col;
            _rowCount = r._rowCount;
            _colCount = r._colCount;
        }

        /// <summary>
        /// Specifies the row and column indexes of the upper-left point, and the row and column counts.
        /// </summary>
        /// <param name="row">The row index of the upper-left point for this range.</param>
        /// <param name="column">The column index of the upper-left point of this range.</param>
        /// <param name="rowCount">The number of rows in this range.</param>
        /// <param name="columnCount">The number of columns in this range.</param>
        public CellRange(int row, int column, int rowCount, int columnCount)
        {
            // A -1 start index marks a whole-row or whole-column span, so the count is forced to
            // -1 as well; a caller's count is ignored in that case.
            if (row == -1)
                rowCount = -1;
            if (column == -1)
                columnCount = -1;
            _row = row;
            _col = column;
            _rowCount = rowCount;
            _colCount = columnCount;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellRange"/> class from a range reference.
        /// </summary>
        /// <param name="range">The range reference that specifies the rows and columns of this range.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CellRange(GrapeCity.CalcEngine.RangeReference range)
            : this(range.Row,
                   range.Column,
                   range.Row == -1 ? -1 : range.Row2 - range.Row + 1,
                   range.Column == -1 ? -1 : range.Column2 - range.Column + 1)
        {
        }

        internal CellRange(GrapeCity.Spreadsheet.Reference range)
            : this(range.Row,
                   range.Column,
                   range.Row == -1 ? -1 : range.Row2 - range.Row + 1,
                   range.Column == -1 ? -1 : range.Column2 - range.Column + 1)
        {
        }

        /// <summary>
        /// Converts the count form to inclusive end indexes, for example row 3 with count 2 gives
        /// rows 3 to 4; a -1 start keeps -1 for both ends.
        /// </summary>
        internal GrapeCity.CalcEngine.RangeReference ToRangeReference()
        {
            return new GrapeCity.CalcEngine.RangeReference(_row,
                                                           _col,
                                                           _row == -1 ? -1 : _row + _rowCount - 1,
                                                           _col == -1 ? -1 : _col + _colCount - 1);
        }

        internal GrapeCity.Spreadsheet.Reference ToReference()
        {
            return new GrapeCity.Spreadsheet.Reference(_row,
                                                       _col,
                                                       _row == -1 ? -1 : _row + _rowCount - 1,
                                                       _col == -1 ? -1 : _col + _colCount - 1);
        }

        /// <summary>
        /// Produces one reference per range in the same order; an empty argument list gives an
        /// empty array.
        /// </summary>
        internal static GrapeCity.Spreadsheet.Reference[] ToReferences(params CellRange[] cellRanges)
        {
            GrapeCity.Spreadsheet.Reference[] r = new GrapeCity.Spreadsheet.Reference[cellRanges.Length];
            for (int i = 0; i < cellRanges.Length; i++)
                r[i] = cellRanges[i].ToReference();
            return r;
        }

        /// <summary>
        /// Only a range with both counts zero counts as empty; a range with zero rows but some
        /// columns does not.
        /// </summary>
        internal bool IsEmpty()
        {
            return _rowCount == 0 && _colCount == 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellRange"/> class.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="c">The contextual information about the source or destination.</param>
        protected CellRange(SerializationInfo info, StreamingContext c)
        {
            // The version is read but not used yet; the key names must stay in step with
            // GetObjectData.
            int ver = info.GetInt32("CellRange_saveVersion");
            _row = info.GetInt32("row");
            _col = info.GetInt32("col");
            _rowCount = info.GetInt32("rowcount");
            _colCount = info.GetInt32("colcount");
        }

        /// <summary>
        /// Implements the ISerializable interface and returns the data needed to serialize the CellRange object.
        /// </summary>
        /// <param name="info">A SerializationInfo object that contains the information required to serialize the CellRange object.</param>
        /// <param name="context">A StreamingContext object that contains the source and destination of the serialized stream associated with the CellRange object.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("CellRange_saveVersion", _saveVersion);
            info.AddValue("row", _row);
            info.AddValue("col", _col);
            info.AddValue("rowcount", _rowCount);
            info.AddValue("colcount", _colCount);
        }

        /// <summary>
        /// Gets or sets the row index of the upper-left point of a range.
        /// </summary>
        /// <value>
        /// <para>The row index of the upper-left point of a range. Can be nonnegative or -1.</para> 
        /// </value>
	    public int Row
	    {
		    get { return _row; }
		    set { _row = value; }
	    }

        /// <summary>
        /// Inclusive last row, for example row 3 with count 2 gives 4. When the row is -1 the
        /// result is not meaningful, so callers check for -1 first.
        /// </summary>
        internal int Row2
        {
            get { return _row + _rowCount - 1; }
        }

        /// <summary>
        /// Gets or sets the column index of the upper-left point of a range.
        /// </summary>
        /// <value>
        /// <para>The column index of the upper-left point of a range. Can be nonnegative or -1.</para> 
        /// </value>
        public int Column
        {
            get { return _col; }
            set { _col = value; }
        }

        /// <summary>
        /// Inclusive last column, computed like Row2, and likewise not meaningful when the column
        /// is -1.
        /// </summary>
        internal int Column2
        {
            get { return _col + _colCount - 1; }
        }

        /// <summary>
        /// Gets or sets the row count of a range.
        /// </summary>
        /// <value>
        /// <para>The number of rows in a range. Can be nonnegative or -1.</para> 
        /// </value>
        public int RowCount
	    {
		    get { return _rowCount;}
            set { _rowCount = value; }
	    }

        /// <summary>
        /// Gets or sets the column count of a range.
        /// </summary>
        /// <value>
        /// <para>The number of columns in a range. Can be nonnegative or -1.</para> 
        /// </value>
        public int ColumnCount
        {
            get { return _colCount;}
            set { _colCount = value; }
        }

        /// <summary>
        /// Indicates whether the specified cell is contained within this range.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns>
        ///		<para>true if the specified cell is contained within this range; otherwise, false.</para>
        ///	</returns>
        public bool Contains(int row, int column)
        {
            return Contains(row, column, 1, 1);
        }

        /// <summary>
        /// Indicates whether the specified cell range is contained within this range.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="rowCount">The number of rows in the intersecting range.</param>
        /// <param name="columnCount">The number of columns in the intersecting range.</param>
        /// <returns>
        ///		<para>true if the specified cell range is contained within this range; otherwise, false.</para>
        ///	</returns>
        public bool Contains(int row, int column, int rowCount, int columnCount)
        {
            // A -1 start on this range covers every index along that axis, so that axis always
            // passes. Bounds are half-open: row 2 count 3 covers rows 2 to 4 and contains row 4
            // count 1, but not row 5.
            return 
                (_row == -1 || (_row <= row && row + rowCount <= _row + _rowCount)) &&
                (_col == -1 || (_col <= column && column + columnCount <= _col + _colCount));
        }

        /// <summary>
        /// Indicates whether the specified cell range is contained within this range.
        /// </summary>
        /// <param name="range">A CellRange object that specifies a row and column index, and a row and column count used to create the intersecting range.</param>
		/// <returns>
		///		<para>true if the specified cell range is contained within this range; otherwise, false.</para>
		///	</returns>
        public bool Contains(CellRange range)
        {
            return Contains(range.Row, range.Column, range.RowCount, range.ColumnCount);
        }

        internal bool IntersectsReference(GrapeCity.CalcEngine.RangeReference r)
        {
            // The reference stores inclusive ends, so counts are rebuilt first: rows 2 to 5 give a
            // count of 4. The test then matches Intersects.
            int rrow = r.Row;
            int rrow2 = r.Row2;
            int rrowCount = rrow2 - rrow + 1;
            int rcol = r.Column;
            int rcol2 = r.Column2;
            int rcolCount = rcol2 - rcol + 1;
            
            return 
                (rrow == -1 || _row == -1 || (_row < rrow + rrowCount && rrow < _row + _rowCount)) &&
                (rcol == -1 || _col == -1 || (_col < rcol + rcolCount && rcol < _col + _colCount));
        }

        /// <summary>
		/// Indicates whether the specified row intersects this range.
        /// </summary>
        /// <param name="row">The row index.</param>
		/// <returns>
		///		<para>true if the specified row intersects this range; otherwise, false.</para>
		///	</returns>
        public bool IntersectRow(int row)
        {
            // Passing -1 for the column makes the column axis always match, so only the row is
            // tested.
            return Intersects(row, -1, 1, -1);
        }

        /// <summary>
		/// Indicates whether the specified column intersects this range.
        /// </summary>
        /// <param name="column">The column index.</param>
		/// <returns>
		///		<para>true if the specified column intersects this range; otherwise, false.</para>
		///	</returns>
        public bool IntersectColumn(int column)
        {
            return Intersects(-1, column, -1, 1);
        }

        /// <summary>
        /// Grows the range by the given amount on each side, so each count grows by twice the
        /// amount. A start pushed below zero is clamped to zero and the overhang is taken off the
        /// count: row 1 inflated by 3 gives row -2 count +6, then row 0 count +4.
        /// </summary>
        internal void Inflate(int rowAmount, int colAmount)
        {
            _row -= rowAmount;
            _col -= colAmount;
            _rowCount += rowAmount << 1;
            _colCount += colAmount << 1;
            if (_row < 0)
            {
                _rowCount += _row;
                _row = 0;
            }
            if (_col < 0)
            {
                _colCount += _col;
                _col = 0;
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift entries not yet visited. This range may grow
        /// as entries are merged into it.
        /// </summary>
        internal void RemoveCovered(List<CellRange> ranges)
        {
            for (int i = ranges.Count - 1; i >= 0; i--)
            {
                if (TryMergeWith(ranges[i]))
                    ranges.RemoveAt(i);
            }
        }

        /// <summary>
        /// Absorbs the given range when it is contained, or when both share the same rows and
        /// overlap in columns, or share the same columns and overlap in rows. Ranges that only
        /// touch do not merge, since the overlap test is strict.
        /// </summary>
        internal bool TryMergeWith(CellRange range)
        {
            if (Contains(range))
                return true;
            if (_row == range.Row && _rowCount == range.RowCount)
            {
                // Strict overlap on the columns, for example columns 0 to 2 and 3 to 4 are not
                // merged.
                if (_col + _colCount > range.Column && range.Column + range.ColumnCount > _col)
                {
                    if (range.Column < _col)
                    {
                        _colCount += _col - range.Column;
                        _col = range.Column;
                    }
                    // Columns the other range extends past this one's right edge after any left
                    // extension. Example: this covers columns 2 to 4, the other 3 to 6, so 2 extra
                    // columns are added.
                    int extraCols = range.Column + range.ColumnCount - _col - _colCount;
                    if (extraCols > 0)
                        _colCount += extraCols;
                    return true;
                }
            }
            else if (_col == range.Column && _colCount == range.ColumnCount
                     && _row + _rowCount > range.Row && range.Row + range.RowCount > _row)
            {
                if (range.Row < _row)
                {
                    _rowCount += _row - range.Row;
                    _row = range.Row;
                }
                int extraRows = range.Row + range.RowCount - _row - _rowCount;
                if (extraRows > 0)
                    _rowCount += extraRows;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes this range the bounding box of both. A -1 on either range along an axis makes that
        /// axis whole here, because -1 is the smallest value Min can return.
        /// </summary>
        internal void UnionWith(CellRange range)
        {
            int minRow = Math.Min(_row, range._row);
            if (minRow == -1)
                _rowCount = -1;
            else
                _rowCount = Math.Max(_row + _rowCount, range._row + range._rowCount) - minRow;
            _row = minRow;
            int minCol = Math.Min(_col, range._col);
            if (minCol == -1)
                _colCount = -1;
            else
                _colCount = Math.Max(_col + _colCount, range._col + range._colCount) - minCol;
            _col = minCol;
        }

        /// <summary>
        /// Whole-row and whole-column markers stay -1 so that they are not turned into real
        /// indexes.
        /// </summary>
        internal void Shift(int rowOffset, int colOffset)
        {
            if (_row != -1)
                _row += rowOffset;
            if (_col != -1)
                _col += colOffset;
        }

        /// <summary>
		/// Indicates whether the specified cell range intersects this range.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="rowCount">The number of rows in the intersecting range.</param>
        /// <param name="columnCount">The number of columns in the intersecting range.</param>
		/// <returns>
		///		<para>true if the specified cell range intersects this range; otherwise, false.</para>
		///	</returns>
        public bool Intersects(int row, int column, int rowCount, int columnCount)
        {
            // Half-open overlap test on each axis; a -1 start on either side counts as overlapping
            // along that axis.
            return 
                (row == -1 || _row == -1 || (_row < row + rowCount && row < _row + _rowCount)) &&
                (column == -1 || _col == -1 || (_col < column + columnCount && column < _col + _colCount));
        }

        /// <summary>
        /// Gets a CellRange object that represents the intersection of this range and a specified range.
        /// </summary>
		/// <returns>
		///		<para>A CellRange object that represents the intersection of this range and a specified range.</para>
		///	</returns>
        public CellRange IntersectWith(CellRange newCellRange)
        {
            return IntersectWithBounds(
                newCellRange.Row,
                newCellRange.Column,
                newCellRange.RowCount,
                newCellRange.ColumnCount);
        }

        /// <summary>
        /// Returns the overlap as a new range, or null when they do not overlap. The second row and
        /// column values are exclusive ends, so the new count is end minus start.
        /// </summary>
        internal CellRange IntersectWithBounds(int row, int col, int rowCount, int colCount)
        {
            int intersectRow, intersectRow2;
            if (_row < 0)
            {
                intersectRow = row;
                // When both starts are -1 the end is -1 too, which yields a -1 count and keeps the
                // whole-axis marker.
                intersectRow2 = (row < 0) ? -1 : row + rowCount;
            }
            else if (row < 0)
            {
                intersectRow = _row;
                intersectRow2 = (_row < 0) ? -1 : _row + _rowCount;
            }
            else
            {
                intersectRow = Math.Max(_row, row);
                intersectRow2 = Math.Min(_row + _rowCount, row + rowCount);
            }

            int intersectCol, intersectCol2;
            if (_col < 0)
            {
                intersectCol = col;
                intersectCol2 = (col < 0) ? -1 : col + colCount;
            }
            else if (col < 0)
            {
                intersectCol = _col;
                intersectCol2 = (_col < 0) ? -1 : _col + _colCount;
            }
            else
            {
                intersectCol = Math.Max(_col, col);
                intersectCol2 = Math.Min(_col + _colCount, col + colCount);
            }

            // An empty overlap is only rejected along axes with a real start; a -1 start skips the
            // check.
            if ((intersectRow >= intersectRow2 && intersectRow >= 0)
                || (intersectCol >= intersectCol2 && intersectCol >= 0))
            {
                return null;
            }
            return new CellRange(intersectRow, intersectCol, intersectRow2 - intersectRow, intersectCol2 - intersectCol);
        }

        /// <summary>
        /// Splits this range into the parts outside the given bounds. rcMax and ccMax stand in for
        /// the far edge of a -1 axis. Returns false with null outputs when there is no overlap;
        /// returns true with a null list when nothing is left over.
        /// </summary>
        internal bool GetDifference(int row, int col, int rowCount, int colCount, int rcMax, int ccMax, out List<CellRange> outRanges, out CellRange intersect)
        {
            intersect = IntersectWithBounds(row, col, rowCount, colCount);
            if (intersect == null)
            {
                outRanges = null;
                return false;
            }
            List<CellRange> ranges = new List<CellRange>();

            // The names ending in 2 hold start indexes and the others hold exclusive ends.
            int curRow2 = (_row == -1) ? 0 : _row;
            int curRow = (_row == -1) ? rcMax : _row + _rowCount;
            int curCol2 = (_col == -1) ? 0 : _col;
            int curCol = (_col == -1) ? ccMax : _col + _colCount;
            int newRow2 = (row == -1) ? 0 : row;
            int newRow = (row == -1) ? rcMax : row + rowCount;
            int newCol2 = (col == -1) ? 0 : col;
            int newCol = (col == -1) ? ccMax : col + colCount;

            // Bounds covering the whole sheet leave nothing over.
            if (row == -1 && col == -1)
            {
                outRanges = null;
                return true;
            }
            else if (row == -1)
            {
                if (newCol2 > curCol2)
                {
                    ranges.Add(new CellRange(_row, curCol2, _rowCount, newCol2 - curCol2));
                }
                if (curCol > newCol)
                {
                    ranges.Add(new CellRange(_row, newCol, _rowCount, curCol - newCol));
                }
            }
            else if (col == -1)
            {
                if (newRow2 > curRow2)
                {
                    ranges.Add(new CellRange(curRow2, _col, newRow2 - curRow2, _colCount));
                }
                if (curRow > newRow)
                {
                    ranges.Add(new CellRange(newRow, _col, curRow - newRow, _colCount));
                }
            }
            else
            {
                // Bands above and below use this range's full column span. The row band is then
                // clamped so the side pieces fill only the rows between them and do not overlap
                // those bands.
                if (newRow2 > curRow2)
                {
                    ranges.Add(new CellRange(curRow2, _col, newRow2 - curRow2, _colCount));
                }
                else
                {
                    newRow2 = curRow2;
                }
                if (curRow > newRow)
                {
                    ranges.Add(new CellRange(newRow, _col, curRow - newRow, _colCount));
                }
                else
                {
                    newRow = curRow;
                }
                if (newCol2 > curCol2)
                {
                    // The side pieces start at this range's row, or at the clamped start of the
                    // other bounds.
                    ranges.Add(new CellRange(newRow2, curCol2, newRow - newRow2, newCol2 - curCol2));
                }
                if (curCol > newCol)
                {
                    ranges.Add(new CellRange(newRow2, newCol, newRow - newRow2, curCol - newCol));
                }
            }

            outRanges = ranges.Count == 0 ? null : ranges;
            return true;
        }

        /// <summary>
        /// Runs GetDifference with rows and columns swapped, and transposes this range back
        /// afterwards so it is left as it was. The pieces are normalized by CellRangeListOps, and
        /// the intersection is transposed back to row-major form.
        /// </summary>
        internal bool GetDifferenceTransposed(int row, int col, int rowCount, int colCount, int rcMax, int ccMax, out List<CellRange> outRanges, out CellRange intersect)
        {
            Transpose();
            bool ret = GetDifference(col, row, colCount, rowCount, ccMax, rcMax, out outRanges, out intersect);
            Transpose();
            if (outRanges != null)
                CellRangeListOps.NormalizeRanges(outRanges);
            if (intersect != null)
                intersect.Transpose();
            return ret;
        }

        /// <summary>
        /// Works out where this range's cells end up when a block of the given size moves from
        /// row1,col1 to row2,col2. Returns false when no change is needed: the range holds both
        /// source and target, or touches neither.
        /// </summary>
        internal bool GetRemainderAfterMove(int row1, int col1, int row2, int col2, int rowCount, int colCount, int rcMax, int ccMax, out List<CellRange> outRanges)
        {
            if (Contains(row1, col1, rowCount, colCount) && Contains(row2, col2, rowCount, colCount))
            {
                outRanges = null;
                return false;
            }
            int tmp;
            if (!Intersects(row1, col1, rowCount, colCount))
            {
                // If only the target overlaps, source and target are swapped, so the rest of the
                // method treats the overlapping side as the source.
                if (Intersects(row2, col2, rowCount, colCount))
                {
                    tmp = row1; row1 = row2; row2 = tmp;
                    tmp = col1; col1 = col2; col2 = tmp;
                }
                else
                {
                    outRanges = null;
                    return false;
                }
            }
            outRanges = new List<CellRange>();
            // When the source block covers this whole range, the range moves as a unit by the
            // offset between source and target.
            if ((row1 == -1 || (_row >= 0 && row1 <= _row && row1 + rowCount >= _row + _rowCount))
                && (col1 == -1 || (_col >= 0 && col1 <= _col && col1 + colCount >= _col + _colCount)))
            {
                outRanges.Add(new CellRange(_row + row2 - row1, _col + col2 - col1, _rowCount, _colCount));
                return true;
            }

            List<CellRange> exRanges;
            CellRange intersect;
            if (GetDifference(row1, col1, rowCount, colCount, rcMax, ccMax, out exRanges, out intersect))
            {
                // The overlap with the source moves along with the block.
                intersect.Column += col2 - col1;
                intersect.Row += row2 - row1;
                outRanges.Add(intersect);

                if (exRanges != null)
                {
                    List<CellRange> ranges2; 
                    CellRange intersect2;
                    foreach (CellRange r in exRanges)
                    {
                        // Leftover pieces that overlap the target block are shifted back by the
                        // reverse offset; the rest is kept as it is.
                        if (r.GetDifference(row2, col2, rowCount, colCount, rcMax, ccMax, out ranges2, out intersect2))
                        {
                            intersect2.Row += row1 - row2;
                            intersect2.Column += col1 - col2;
                            outRanges.Add(intersect2);
                            if (ranges2 != null)
                                outRanges.AddRange(ranges2);
                        }
                        else
                        {
                            outRanges.Add(r);
                        }
                    }
                }
                return true;
            }
            
            outRanges = null;
            return false;
        }

        /// <summary>
        /// Swaps the roles of rows and columns in place; applying it twice gives back the original
        /// range.
        /// </summary>
        internal void Transpose()
        {
            int tmp = _row;
            _row = _col;
            _col = tmp;
            tmp = _rowCount;
            _rowCount = _colCount;
            _colCount = tmp;
        }

        /// <summary>
        /// Determines whether this range overlaps with the specified instance.
        /// </summary>
		/// <returns>
		///		<para>true if this range overlaps with the specified instance; otherwise, false.</para>
		///	</returns>
        public bool Intersects(CellRange cellRange)
        {
            if (cellRange == null)
                return false;
            return Intersects(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
        }

		/// <summary>
		/// Indicates whether the values of two specified CellRange objects are equal.
        /// </summary>
        /// <param name="obj1">The first CellRange object.</param>
        /// <param name="obj2">The second CellRange object.</param>
		/// <returns>
		///		<para>true if the first CellRange object is equal to the second CellRange object; otherwise, false.</para>
		///	</returns>  
        public static bool operator ==(CellRange obj1, CellRange obj2)
        {
            // Reference checks avoid calling the overloaded == recursively. Two nulls are equal,
            // and null is never equal to a range.
            bool bNull1 = Object.ReferenceEquals(obj1, null);
            bool bNull2 = Object.ReferenceEquals(obj2, null);
            if (bNull1 && bNull2)
            {
                return true;
            }
            else if ((bNull1 && !bNull2) || (!bNull1 && bNull2))
            {
                return false;
            }
            return obj1.Equals(obj2);
        }

		/// <summary>
		/// Indicates whether the values of two specified CellRange objects are unequal.
        /// </summary>
        /// <param name="obj1">The first CellRange object.</param>
        /// <param name="obj2">The second CellRange object.</param>
		/// <returns>
		///		<para>true if the first CellRange object is unequal to the second CellRange object; otherwise, false.</para>
		///	</returns>  
        public static bool operator !=(CellRange obj1, CellRange obj2)
        {
            return !(obj1 == obj2);
        }

        /// <summary>
		/// Indicates whether the values of a specified object and this CellRange are equal.
        /// </summary>
        /// <param name="item">The object to compare with this CellRange.</param>
		/// <returns>
		///		<para>true if the specified object is a CellRange and its value is equal to this CellRange; otherwise, false.</para>
		///	</returns>
        public override bool Equals(object item)
        {
            CellRange r = item as CellRange;
            if (r == null)
                return false;
            // All four fields must match. Two whole-axis ranges with the same -1 start are equal
            // only if their counts also agree.
            if (_row != r._row || _col != r._col || _rowCount != r._rowCount || _colCount != r._colCount)
                return false;
            return true;
        }

        /// <summary>
        /// Checks if the specified initial properties have set.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="rowCount">The number of rows in this range.</param>
        /// <param name="columnCount">The number of columns in this range.</param>
		/// <returns>
        ///		<para>If the initial properties are set, return true.</para>
        ///	</returns>
        public bool Equals(int row, int column, int rowCount, int columnCount)
        {
            if (_row != row || _col != column || _rowCount != rowCount || _colCount != columnCount)
                return false;
            return true;
        }

		/// <summary>
		/// Returns the hash code for this CellRange.
		/// </summary>
		/// <returns>
		///		<para>A 32-bit signed integer hash code.</para>
		///	</returns>
        public override int GetHashCode()
        {
	        // The hash comes from object identity, so two equal ranges may give different hashes.
	        // Hashed collections therefore find ranges by reference, not by value.
	        return base.GetHashCode();
        }

        /// <summary>
        /// Returns a string that represents this CellRange.
        /// </summary>
		/// <returns>
		///		<para>A string that represents this CellRange.</para>
		///	</returns>
        public override string ToString()
        {
            return "CellRange: " + this.Row.ToString() + ", " + this.Column.ToString() + ", " + RowCount.ToString() + ", " + ColumnCount.ToString();
        }

        /// <summary>
        /// Reads the exact output of ToString: the 11-character prefix, then values separated by a
        /// comma and a space. Any other text returns null. A bad number throws from int.Parse and
        /// is not turned into null.
        /// </summary>
        internal static CellRange ParseLiteral(string value)
        {
            if (value.StartsWith("CellRange: "))
            {
                int index = 11;
                int end = value.IndexOf(',', index);
                if (end < index)
                    return null;
                int row01 = int.Parse(value.Substring(index, end - index));

                index = end + 2;
                end = value.IndexOf(',', index);
                if (end < index)
                    return null;
                int col01 = int.Parse(value.Substring(index, end - index));

                index = end + 2;
                end = value.IndexOf(',', index);
                if (end < index)
                    return null;
                int rowCount01 = int.Parse(value.Substring(index, end - index));

                index = end + 2;
                int colCount01 = int.Parse(value.Substring(index, value.Length - index));
                return new CellRange(row01, col01, rowCount01, colCount01);
            }
            return null;
        }

        /// <summary>
        /// The formula form leaves out the prefix.
        /// </summary>
        internal string FormatValues(bool isFormula)
        {
            if (isFormula)
                return this.Row.ToString() + ", " + this.Column.ToString() + ", " + RowCount.ToString() + ", " + ColumnCount.ToString();
            return ToString();
        }

        /// <summary>
        /// Converts the string representation of a cell range  to the equivalent CellRange structure.
        /// </summary>
        /// <param name="s">A string containing a cell range to convert.</param>
        /// <returns> 
        /// Returns a CellRange structure that is equivalent to the cell range contained in s.
        /// </returns>
        public static CellRange Parse(string s)
        {
            CellRange result = null;
            if (s == null)
            {
                throw new ArgumentNullException();
            }
            if (!TryParse(s, out result))
            {
                throw new FormatException();
            }
            return (result);
        }
        /// <summary>
        /// Converts the string representation of a cell range to its CellRange equivalent. A return value indicates whether the operation succeeded.
        /// </summary>
        /// <param name="s">A string containing a cell range to convert.</param>
        /// <param name="result">When this method returns, contains the CellRange value equivalent to the cell range contained in s, 
        /// if the conversion succeeded, or null if the conversion failed. 
        /// The conversion fails if the s parameter is null or is not in a valid format. 
        /// This parameter is passed uninitialized; any value originally supplied in result will be overwritten.
        /// </param>
        /// <returns>true if s was converted successfully; otherwise, false.</returns>
        public static bool TryParse(string s, out CellRange result)
        {
            if (s == null)
            {
                result = null;
                return false;
            }

            if (s.StartsWith("CellRange: "))
            {
                // The prefix form allows spaces around values. Anything other than four numbers
                // falls through and is tried as A1 text below.
                s = s.Replace("CellRange: ", "");
                string[] vals = s.Split(',');
                if (vals != null && vals.Length == 4)
                {
                    try
                    {
                        int row = int.Parse(vals[0].Trim());
                        int col = int.Parse(vals[1].Trim());
                        int rowCount = int.Parse(vals[2].Trim());
                        int colCount = int.Parse(vals[3].Trim());
                        result = new CellRange(row, col, rowCount, colCount);
                        return true;
                    }
                    catch
                    {
                        result = null;
                        return false;
                    }
                }
            }

            int x = s.IndexOf(':');
            if (x >= 0)
            {
                string tlText = s.Substring(0, x);
                string brText = s.Substring(x + 1, s.Length - x - 1);

                CellRange tlIndex = null;
                CellRange brIndex = null;
                if (TryParseCell(tlText, out tlIndex) && TryParseCell(brText, out brIndex))
                {
                    // A1 corners may come in either order; for example "C5:A1" gives row 0, column
                    // 0, 5 rows and 3 columns.
                    int minRow = Math.Min(tlIndex.Row, brIndex.Row);
                    int minCol = Math.Min(tlIndex.Column, brIndex.Column);
                    int rowCount = Math.Max(tlIndex.Row, brIndex.Row) - minRow + 1;
                    int colCount = Math.Max(tlIndex.Column, brIndex.Column) - minCol + 1;
                    result = new CellRange(minRow, minCol, rowCount, colCount);
                    return true;
                }
                else
                {
                    result = null;
                    return false;
                }
            }
            else
            {
                return TryParseCell(s, out result);
            }
        }

        /// <summary>
        /// Parses one A1 cell such as "AB12" into zero-based indexes. Letters are case-insensitive
        /// and the row may not start with 0. Failure is gathered in bSuccess rather than returning
        /// early, so the parse runs to the end and then returns null.
        /// </summary>
        static private bool TryParseCell(string s, out CellRange result)
        {
            int i = 0;
            int col = 0;
            int row = 0;
            bool bSuccess = true;
            bSuccess &= (i < s.Length && ('A' <= char.ToUpper(s[i], System.Globalization.CultureInfo.InvariantCulture) && char.ToUpper(s[i], System.Globalization.CultureInfo.InvariantCulture) <= 'Z'));
            while (i < s.Length && ('A' <= char.ToUpper(s[i], System.Globalization.CultureInfo.InvariantCulture) && char.ToUpper(s[i], System.Globalization.CultureInfo.InvariantCulture) <= 'Z'))
            {
                // Guards against overflow before multiplying by 26: for any larger value, the next
                // step would go past int.MaxValue.
                bSuccess &= (col <= 82595524);
                col = col * 26 + (char.ToUpper(s[i], System.Globalization.CultureInfo.InvariantCulture) - 'A' + 1);
                bSuccess &= (0 <= col && col <= int.MaxValue);
                ++i;
            }
            bSuccess &= (col >= 1);
            --col;
            bSuccess &= (i < s.Length && ('1' <= s[i] && s[i] <= '9'));
            while (i < s.Length && ('0' <= s[i] && s[i] <= '9'))
            {
                // Same overflow guard for base 10 before the next digit is appended.
                bSuccess &= (row <= 214748364);
                row = row * 10 + (s[i] - '0');
                bSuccess &= (0 <= row && row <= int.MaxValue);
                ++i;
            }
            bSuccess &= (row >= 1);
            --row;
            // Any trailing text, such as a '$' or a space, makes the cell invalid.
            bSuccess &= (i == s.Length);
            result = bSuccess ? new CellRange(row, col, 1, 1) : null;
            return bSuccess;
        }

        /// <summary>
        /// Determines whether the specified range is within the valid range of the specified SheetView.
        /// </summary>
        /// <param name="sheetView">The specified SheetView.</param>
        /// <returns>true if the range is valid; otherwise, false.</returns>
        public bool IsValidRange(FarPoint.Win.Spread.SheetView sheetView)
        {
            return IsValidRange(sheetView, false);
        }

        /// <summary>
        /// Determines whether the specified range is within the valid range of the specified SheetView.
        /// </summary>
        /// <param name="sheetView">The specified SheetView.</param>
        /// <param name="isSpan">Whether or not to use SpanModel.</param>
        /// <returns>true if the range is valid; otherwise, false.</returns>
        public bool IsValidRange(FarPoint.Win.Spread.SheetView sheetView, bool isSpan)
        {
            // In span mode only the top-left cell is checked and -1 is rejected. Otherwise a -1
            // start is allowed and the end is checked only along axes with a real count.
            bool isValidRange = false;
            if (sheetView != null)
            {
                int rowCount = sheetView.RowCount;
                int columnCount = sheetView.ColumnCount;
                if (isSpan)
                {
                    if ((0 <= _row && _row < rowCount) && (0 <= _col && _col < columnCount))
                        isValidRange = true;
                }
                else if ((-1 <= _row && _row < rowCount) && (-1 <= _col && _col < columnCount))
                {
                    if (_rowCount == -1)
                    {
                        if (_colCount == -1)
                        {
                            isValidRange = true;
                        }
                        else
                        {
                            isValidRange = _col + _colCount <= columnCount;
                        }
                    }
                    else if (_colCount == -1)
                    {
                        isValidRange = _row + _rowCount <= rowCount;
                    }
                    else
                    {
                        isValidRange = (_col + _colCount <= columnCount) && (_row + _rowCount <= rowCount);
                    }
                }
            }
            return isValidRange;
        }

        internal CellRange Clone2()
        {
            return new CellRange(_row, _col, _rowCount, _colCount);
        }

        /// <summary>
        /// Cuts the columns at pos. A -1 column is treated as 0 up to length, so whole-row pieces
        /// come back with real columns. Either output is null when pos falls outside the range.
        /// </summary>
        internal void SplitAtColumn(int pos, int length, out CellRange left, out CellRange right)
        {
            int start = (_col == -1) ? 0 : _col;
            int end = (_col == -1) ? length : _col + _colCount;

            if (pos <= start)
            {
                left = null;
                right = Clone2();
            }
            else if (pos < end)
            {
                left = new CellRange(_row, start, _rowCount, pos - start);
                right = new CellRange(_row, pos, _rowCount, end - pos);
            }
            else
            {
                left = Clone2();
                right = null;
            }
        }

        /// <summary>
        /// Splits by rows using the column logic, and restores this range afterwards.
        /// </summary>
        internal void SplitAtColumnTransposed(int pos, int length, out CellRange left, out CellRange right)
        {
            Transpose();
            SplitAtColumn(pos, length, out left, out right);
            if (left != null)
                left.Transpose();
            if (right != null)
                right.Transpose();
            Transpose();
        }

        #region ISerializeSupport Interface
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            writer.WriteAttributeString("r", _row.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("c", _col.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("rc", _rowCount.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("cc", _colCount.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
            return true;
        }

        /// <summary>
        /// Attributes not listed here are skipped, and fields with no attribute keep their current
        /// values. The reader is moved back to the element so the caller can go on from there.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.Name)
                    {
                        case "r":
                            _row = int.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
                            break;
                        case "c":
                            _col = int.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
                            break;
                        case "rc":
                            _rowCount = int.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
                            break;
                        case "cc":
                            _colCount = int.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }
            reader.MoveToElement();
            return true;
        }
        #endregion

        #region IEquatable<CellRange> Members

        /// <summary>
        /// Delegates to Equals(object), so null gives false.
        /// </summary>
        bool IEquatable<CellRange>.Equals(CellRange other)
        {
            return this.Equals((object)other);
        }

        #endregion
    }
}
