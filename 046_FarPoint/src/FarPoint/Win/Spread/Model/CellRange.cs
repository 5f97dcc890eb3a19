/*
 * Stores a rectangular block of sheet cells as a start row, start column, row count and column
 * count, where a start of -1 stands for every row or every column on that axis. The class converts
 * these four values to and from calc-engine and spreadsheet references with inclusive end
 * coordinates, the "CellRange: r, c, rc, cc" text form, A1 notation, binary serialization fields
 * and XML attributes. Its geometry methods test containment and overlap, compute intersections and
 * bounding boxes, and cut a range into the pieces left after removing another block. Several of
 * them, such as TryMerge, Union, Inset, Offset and Transpose, change the instance in place. The
 * row-oriented variants transpose this range, reuse the column-oriented logic, and then transpose
 * back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Describes the cell range.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(FarPoint.Win.Spread.Model.CellRangeConverter))]
    public class CellRange : System.Runtime.Serialization.ISerializable, ISerializeSupport, IEquatable<CellRange>
    {
        /// <summary>
        /// Start row, or -1 when the range covers all rows. The public constructor then forces
        /// m_rowCount to -1, but the Row setter does not.
        /// </summary>
        private int m_row;
        private int m_column;
        /// <summary>
        /// Row count; -1 goes with a whole-row span. Most arithmetic below treats start and count
        /// as a half-open interval [m_row, m_row + m_rowCount).
        /// </summary>
        private int m_rowCount;
        private int m_columnCount;
        /// <summary>
        /// Written by GetObjectData under the "CellRange_saveVersion" key.
        /// </summary>
        private const int CURRENT_VERSION = 0;

        /// <summary>
        /// Leaves all four fields at zero, which IsEmpty reports as empty.
        /// </summary>
        internal CellRange()
        {
        }

        /// <summary>
        /// Copies the four fields as they are, without the -1 count normalization that the public
        /// constructor applies.
        /// </summary>
        internal CellRange( CellRange rhs )
        {
            m_row = rhs.m_row ;
            m_column = rhs.m_column ;
            m_rowCount = rhs.m_rowCount ;
            m_columnCount = rhs.m_columnCount ;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.Model.CellRange"/> class.
        /// </summary>
        /// <param name="row">The row position.</param>
        /// <param name="column">The column position.</param>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        public CellRange(int row, int column, int rowCount, int columnCount)
        {
            // A -1 start forces that axis's count to -1 whatever was passed, so (-1, 2, 5, 3) is
            // stored as (-1, 2, -1, 3).
            if ( row == -1 )
                rowCount = -1 ;
            if ( column == -1 )
                columnCount = -1 ;
            m_row = row ;
            m_column = column ;
            m_rowCount = rowCount ;
            m_columnCount = columnCount ;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellRange"/> class.
        /// </summary>
        /// <param name="range">The range.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CellRange(GrapeCity.CalcEngine.RangeReference range)
            : this(range.Row, range.Column, range.Row == -1 ? -1 : range.Row2 - range.Row + 1, range.Column == -1 ? -1 : range.Column2 - range.Column + 1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellRange"/> class over the cells of a
        /// worksheet range.
        /// </summary>
        internal CellRange(GrapeCity.Spreadsheet.IRange range)
            : this(range.Row, range.Column, range.RowCount, range.ColumnCount)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellRange"/> class over the range a formula
        /// reference points at.
        /// </summary>
        internal CellRange(global::FormulaReference reference)
            : this(reference.Range)
        {
        }

        /// <summary>
        /// Turns inclusive end coordinates into counts. Row 2 with Row2 5 gives a count of 4, and a
        /// -1 start gives a -1 count.
        /// </summary>
        internal CellRange(GrapeCity.Spreadsheet.Reference range)
            : this(range.Row, range.Column, range.Row == -1 ? -1 : range.Row2 - range.Row + 1, range.Column == -1 ? -1 : range.Column2 - range.Column + 1)
        {
        }

        /// <summary>
        /// Inverse of the count conversion: end = start + count - 1, so row 2 with count 4 gives
        /// end row 5. A -1 start keeps a -1 end, so whole-row and whole-column spans survive the
        /// round trip.
        /// </summary>
        internal GrapeCity.CalcEngine.RangeReference ToRangeReference()
        {
            return new GrapeCity.CalcEngine.RangeReference(m_row, m_column, m_row == -1 ? -1 : m_row + m_rowCount - 1, m_column == -1 ? -1 : m_column + m_columnCount - 1);
        }

        /// <summary>
        /// Same end-coordinate conversion as ToRangeReference, producing a spreadsheet Reference
        /// instead.
        /// </summary>
        internal GrapeCity.Spreadsheet.Reference ToReference()
        {
            return new GrapeCity.Spreadsheet.Reference(m_row, m_column, m_row == -1 ? -1 : m_row + m_rowCount - 1, m_column == -1 ? -1 : m_column + m_columnCount - 1);
        }

        /// <summary>
        /// The result array has the same length and order as the input, one Reference per range.
        /// </summary>
        static internal GrapeCity.Spreadsheet.Reference[] ToReferences( CellRange[] range )
        {
            GrapeCity.Spreadsheet.Reference[] retVal = new GrapeCity.Spreadsheet.Reference[range.Length] ; 
            for (int i = 0; i < range.Length; i++)
            {
                retVal[i] = range[i].ToReference();
            }
            return retVal;
        }

        /// <summary>
        /// Empty only when both counts are zero, as after the internal parameterless constructor. A
        /// range with zero rows but some columns is not empty by this test.
        /// </summary>
        internal bool IsEmpty()
        {
            return m_rowCount == 0 && m_columnCount == 0 ;
        }

        #region ISerializable Members
        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.Model.CellRange"/> class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="c">The streaming context.</param>
        protected CellRange( SerializationInfo info, StreamingContext c )
        {
            int saveVersion = info.GetInt32("CellRange_saveVersion");
            // Key names must match the ones GetObjectData writes.
            m_row = info.GetInt32("row");
            m_column = info.GetInt32("col");
            m_rowCount = info.GetInt32("rowcount");
            m_columnCount = info.GetInt32("colcount");
        }
        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the same five keys the serialization constructor reads. Renaming any of them
            // makes previously serialized ranges fail to load.
            info.AddValue( "CellRange_saveVersion", CellRange.CURRENT_VERSION );
            info.AddValue( "row", m_row );
            info.AddValue( "col", m_column );
            info.AddValue( "rowcount", m_rowCount );
            info.AddValue( "colcount", m_columnCount );
        }
        #endregion

        #region Public Variables

        /// <summary>
        /// Gets or sets the start row position.
        /// -1 represents all rows.
        /// </summary>
        public int Row
        {
            get
            {
                return m_row;
            }
            set
            {
                // Does not touch RowCount, so setting -1 here skips the count normalization the
                // public constructor performs.
                m_row = value;
            }
        }

        /// <summary>
        /// Inclusive last row. Row 3 with count 2 gives 4. For a -1 start with a -1 count it yields
        /// -3, which is why ToWorksheetReference checks Row before reading it.
        /// </summary>
        internal int Row2
        {
            get
            {
                return m_row + m_rowCount - 1;
            }
        }

        /// <summary>
        /// Inclusive last column, computed like Row2. A whole-column span (-1, -1) yields -3.
        /// </summary>
        internal int Column2
        {
            get
            {
                return m_column + m_columnCount - 1;
            }
        }
        /// <summary>
        /// Gets or sets the start column position.
        /// -1 represents all columns
        /// </summary>
        public int Column
        {
            get
            {
                return m_column;
            }
            set
            {
                m_column = value;
            }
        }
        /// <summary>
        /// Gets or sets the number of rows in the cell range.
        /// </summary>
        public int RowCount
        {
            get
            {
                return m_rowCount;
            }
            set
            {
                // No validation is done, so any value, including a count that disagrees with a -1
                // start, is stored as given.
                m_rowCount = value;
            }
        }
        /// <summary>
        /// Gets or sets the number of columns in the cell range.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                return m_columnCount;
            }
            set
            {
                m_columnCount = value;
            }
        }

        #endregion
    
        #region Method

        /// <summary>
        /// Checks whether the cell range has the specified position.
        /// </summary>
        /// <param name="row">The row number.</param>
        /// <param name="column">The column number.</param>
        /// <returns>True, if this range has the specified position. Otherwise, False.</returns>
        public bool Contains( int row, int column )
        {
            // Treats the position as a 1x1 block.
            return Contains( row, column, 1, 1 );
        }

        /// <summary>
        /// Checks whether the cell range has the specified index.
        /// </summary>
        public bool Contains(int row, int column, int rowCount, int columnCount)
        {
            // A -1 start on this range makes that axis contain anything. Otherwise the queried
            // block [row, row + rowCount) must lie inside [m_row, m_row + m_rowCount). Example:
            // (2,2,3,3) contains (3,3,2,2) because 3+2 = 5 <= 5, but not (3,3,3,1) because 6 > 5.
            // A -1 query start against a bounded range fails, since m_row <= -1 is false.
            return ((m_row == -1) || (m_row <= row && row + rowCount <= m_row + m_rowCount)) &&
                ((m_column == -1) || (m_column <= column && !(column + columnCount > m_column + m_columnCount)));
        }

        /// <summary>
        /// Checks whether the cell range has the specified cell range.
        /// </summary>
        /// <param name="range"> The cell range.</param>
        /// <returns>True, if this range has the specified range. Otherwise, False.</returns>
        public bool Contains( CellRange range )
        {
            // Passes the other range's raw fields, so a -1 start in range is compared as the
            // number -1.
            return Contains(range.Row, range.Column, range.RowCount, range.ColumnCount);
        }

        /// <summary>
        /// Converts the reference's inclusive ends into counts, then applies the same overlap test
        /// as Intersects. A -1 start on either side counts as overlapping on that axis.
        /// </summary>
        internal bool IntersectsReference(GrapeCity.CalcEngine.RangeReference range)
        {
            int row = range.Row;
            int rowCount = range.Row2 - row + 1;
            int column = range.Column;
            int columnCount = range.Column2 - column + 1;
            return ((row == -1) || (m_row == -1) || (m_row < row + rowCount && row < m_row + m_rowCount)) &&
                ((column == -1) || (m_column == -1) || (m_column < column + columnCount && column < m_column + m_columnCount));
        }

        /// <summary>
        /// Checks whether the specified row has a common element.
        /// </summary>
        /// <param name="row"> The row number.</param>
        /// <returns>True, if the row has a common element. Otherwise, False.</returns>
        public bool IntersectRow( int row )
        {
            // The -1 column makes the column test pass, so only rows are compared. The test
            // reduces to m_row <= row < m_row + m_rowCount, or true when this range spans all
            // rows.
            return Intersects( row, -1, 1, -1 );
        }

        /// <summary>
        /// Check whether the specified column has a common element.
        /// </summary>
        /// <param name="column"> The column number.</param>
        /// <returns>True, if the column has a common element. Otherwise, False.</returns>
        public bool IntersectColumn( int column )
        {
            // Mirror of IntersectRow: the -1 row disables the row test, so only this range's
            // columns are compared with the given column.
            return Intersects( -1, column, -1, 1 );
        }

        /// <summary>
        /// Widens the range by rows on both top and bottom and by columns on both sides; negative
        /// values shrink it. A start pushed below zero is clipped to zero. Example: (1,5,2,2) inset
        /// by (3,0) first becomes row -2 with count 8, then is clipped to row 0 with count 6.
        /// </summary>
        internal void Inset(int rows, int columns)
        {
            m_row -= rows;
            m_column -= columns;
            // Shifting left by one doubles the amount, because both edges move outward.
            m_rowCount += rows << 1;
            m_columnCount += columns << 1;

            // Adding the negative start to the count trims the part above row 0 while keeping the
            // bottom edge where it was.
            if ( m_row < 0 )
            {
                m_rowCount += m_row;
                m_row = 0;
            }
            if ( m_column < 0 )
            {
                m_columnCount += m_column;
                m_column = 0;
            }
        }

        /// <summary>
        /// Walks backward so RemoveAt does not shift entries that are still to be visited. Each
        /// entry TryMerge accepts is removed. Because TryMerge can enlarge this range, entries
        /// visited later are tested against the grown range.
        /// </summary>
        internal void RemoveContained(List<CellRange> list)
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (TryMerge(list[i]))
                {
                    list.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Absorbs range and returns true in three cases: range lies inside this one; both share
        /// the same row band and their columns overlap; or both share the same column band and
        /// their rows overlap. The result is the bounding box. Strict &gt; means ranges that only
        /// touch edge to edge are rejected. Example: (0,2,3,4) and (0,5,3,4) overlap at column 5,
        /// so this becomes (0,2,3,7).
        /// </summary>
        internal bool TryMerge( CellRange range )
        {
            if ( Contains( range ) )
            {
                return true;
            }

            // When the row bands match exactly, the column-band case below is never tried. If the
            // columns do not overlap, the method falls through to false.
            if ( m_row == range.Row && m_rowCount == range.RowCount )
            {
                if ( ( m_column + m_columnCount > range.Column ) && ( range.Column + range.ColumnCount > m_column ) )
                {
                    // Extends the left edge first, so num below is measured from the new start.
                    if ( range.Column < m_column )
                    {
                        m_columnCount += ( m_column - range.Column );
                        m_column = range.Column;
                    }
                    // How far range's right edge extends past this range's right edge. Only a
                    // positive value widens the range.
                    int num = (range.Column + range.ColumnCount) - m_column - m_columnCount;
                    if ( num > 0 )
                    {
                        m_columnCount += num;
                    }
                    return true;
                }
            }
            
            else if ( ( m_column == range.Column ) && ( m_columnCount == range.ColumnCount ) &&
                ( ( m_row + m_rowCount > range.Row ) && ( range.Row + range.RowCount > m_row ) ) )
            {
                // Same order as the column case: move the top edge first, then measure how far
                // range's bottom edge extends past it.
                if ( range.Row < m_row )
                {
                    m_rowCount += ( m_row - range.Row );
                    m_row = range.Row;
                }
                int num1 = ( range.Row + range.RowCount ) - m_row - m_rowCount;
                if ( num1 > 0 )
                {
                    m_rowCount += num1;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces this range with the bounding box of both. When either start is -1, Math.Min
        /// gives -1 and that axis becomes a full span with count -1. Example: (2,1,3,2) and
        /// (4,0,5,1) give rows 2 to max(5,9) = count 7, and columns 0 to max(3,1) = count 3.
        /// </summary>
        internal void Union(CellRange range)
        {
            int row = Math.Min(m_row, range.m_row);
            if (row == -1)
            {
                m_rowCount = -1;
            }
            else
            {
                m_rowCount = Math.Max(m_row + m_rowCount, range.m_row + range.m_rowCount) - row;
            }
            // m_row is assigned only after the count is computed, because that computation reads
            // the old start.
            m_row = row;

            int column = Math.Min(m_column, range.m_column);
            if (column == -1)
            {
                m_columnCount = -1;
            }
            else
            {
                m_columnCount = Math.Max(m_column + m_columnCount, range.m_column + range.m_columnCount) - column;
            }
            m_column = column;
        }

        /// <summary>
        /// Moves the start only on bounded axes, so whole-row and whole-column spans stay spans.
        /// Counts never change.
        /// </summary>
        internal void Offset(int rows, int columns)
        {
            if (m_row != -1)
            {
                m_row += rows;
            }
            if (m_column != -1)
            {
                m_column += columns;
            }
        }

        /// <summary>
        /// Returns a value that indicates whether the specified position has a common element in this cell range.
        /// </summary>
        /// <param name="row">The row position.</param>
        /// <param name="column">The column position.</param>
        /// <param name="rowCount">The number of rows in the cell range.</param>
        /// <param name="columnCount">The number of columns in the cell range.</param>
        /// <returns>Returns true if the specified position is a common element; otherwise, returns false.</returns>
        public bool Intersects(int row, int column, int rowCount, int columnCount)
        {
            // Half-open overlap test on each axis. Strict comparisons mean rows [0,3) and [3,5) do
            // not intersect. A -1 start on either side makes that axis pass.
            return ((row == -1) || (m_row == -1) || (m_row < row + rowCount && row < m_row + m_rowCount)) &&
                ((column == -1) || (m_column == -1) || (m_column < column + columnCount && column < m_column + m_columnCount));
        }

        /// <summary>
        /// Returns a value that indicates whether the specified cell range has a common element.
        /// </summary>
        /// <param name="newCellRange"> The cell range to check.</param>
        /// <returns>Returns the common cell range.</returns>
        public CellRange IntersectWith(CellRange newCellRange)
        {
            // Returns the overlap as a new range, or null when there is none.
            return Intersect( newCellRange.m_row, newCellRange.m_column, newCellRange.m_rowCount, newCellRange.m_columnCount );
        }

        /// <summary>
        /// On each axis, a negative start on one side takes the other side's interval; two bounded
        /// sides take the larger start and the smaller end. Example: (1,1,4,4) with (3,0,5,2) gives
        /// rows max(1,3)=3 to min(5,8)=5, and columns max(1,0)=1 to min(5,2)=2, so the result is
        /// (3,1,2,1).
        /// </summary>
        internal CellRange Intersect(int row, int column, int rowCount, int columnCount)
        {
            int rowStart;
            int rowEnd;
            if ( this.m_row < 0 )
            {
                rowStart = row;
                rowEnd = (row < 0) ? -1 : row + rowCount;
            }
            else if ( row < 0 )
            {
                rowStart = this.m_row;
                rowEnd = (this.m_row < 0) ? -1 : this.m_row + this.m_rowCount;
            }
            else
            {
                rowStart = Math.Max( this.m_row, row );
                rowEnd = Math.Min( this.m_row + this.m_rowCount, row + rowCount );
            }

            int columnStart;
            int columnEnd;
            if (this.m_column < 0)
            {
                columnStart = column;
                columnEnd = (column < 0) ? -1 : column + columnCount;
            }
            else if (column < 0)
            {
                columnStart = this.m_column;
                columnEnd = (this.m_column < 0) ? -1 : this.m_column + this.m_columnCount;
            }
            else
            {
                columnStart = Math.Max( this.m_column, column );
                columnEnd = Math.Min( this.m_column + this.m_columnCount, column + columnCount );
            }

            // Returns null when a bounded axis has no positive extent. The rowStart >= 0 guard
            // lets an axis where both sides are unbounded (start -1, end -1) through, and the
            // constructor then stores its count as -1.
            if ( ( rowStart >= rowEnd && rowStart >= 0 ) || ( columnStart >= columnEnd && columnStart >= 0 ) )
                return null ;
            return new CellRange( rowStart, columnStart, rowEnd - rowStart, columnEnd - columnStart );
        }

        /// <summary>
        /// Removes the given block from this range. When they do not overlap, it returns false and
        /// both outputs are null. Otherwise retCommonCellRange is the overlap and retList holds the
        /// leftover pieces, or null when nothing is left. A -1 start is expanded to 0 through
        /// sheetRowCount or sheetColumnCount for the arithmetic.
        /// </summary>
        internal bool Subtract(int startRow, int startColumn, int rowCount, int columnCount, int sheetRowCount, int sheetColumnCount, out List<CellRange> retList, out CellRange retCommonCellRange)
        {
            retCommonCellRange = Intersect( startRow, startColumn, rowCount, columnCount );

            if (retCommonCellRange == null)
            {
                retList = null;
                return false;
            }

            List<CellRange> list = new List<CellRange>();
            int thisRowStart = (m_row == -1) ? 0 : m_row;
            int thisRowEnd = (m_row == -1) ? sheetRowCount : m_row + m_rowCount;
            int thisColumnStart = (m_column == -1) ? 0 : m_column;
            int thisColumnEnd = (m_column == -1) ? sheetColumnCount : m_column + m_columnCount;

            int startRowStart = (startRow == -1) ? 0 : startRow;
            int startRowEnd = (startRow == -1) ? sheetRowCount : startRow + rowCount;
            int startColumnStart = (startColumn == -1) ? 0 : startColumn;
            int startColumnEnd = (startColumn == -1) ? sheetColumnCount : startColumn + columnCount;

            // A block spanning every row and column removes everything, so there is no remainder.
            if (startRow == -1 && startColumn == -1)
            {
                retList = null;
                return true;
            }
            // A block covering all rows leaves at most a left strip and a right strip, each
            // keeping this range's own row start and count.
            if (startRow == -1)
            {
                if (startColumnStart > thisColumnStart)
                {
                    list.Add(new CellRange(m_row, thisColumnStart, m_rowCount, startColumnStart - thisColumnStart));
                }
                if (thisColumnEnd > startColumnEnd)
                {
                    list.Add(new CellRange(m_row, startColumnEnd, m_rowCount, thisColumnEnd - startColumnEnd));
                }
            }
            else if (startColumn == -1)
            {
                // A block covering all columns leaves at most a top strip and a bottom strip, each
                // keeping this range's column start and count.
                if (startRowStart > thisRowStart)
                {
                    list.Add(new CellRange(thisRowStart, m_column, startRowStart - thisRowStart, m_columnCount));
                }
                if (thisRowEnd > startRowEnd)
                {
                    list.Add(new CellRange(startRowEnd, m_column, thisRowEnd - startRowEnd, m_columnCount));
                }
            }
            else
            {
                // Top and bottom strips take this range's full width. The row bounds are then
                // clamped so the left and right strips only cover the rows between them, and no
                // two pieces overlap. Example: (0,0,5,5) minus (1,1,2,2) gives top (0,0,1,5),
                // bottom (3,0,2,5), left (1,0,2,1) and right (1,3,2,2).
                if (startRowStart > thisRowStart)
                {
                    list.Add(new CellRange(thisRowStart, m_column, startRowStart - thisRowStart, m_columnCount));
                }
                else
                {
                    // A block starting above this range is clamped to this range's top, so the
                    // side strips do not reach past it.
                    startRowStart = thisRowStart;
                }
                if (thisRowEnd > startRowEnd)
                {
                    list.Add(new CellRange(startRowEnd, m_column, thisRowEnd - startRowEnd, m_columnCount));
                }
                else
                {
                    // A block ending below this range is clamped to this range's bottom for the
                    // side strips.
                    startRowEnd = thisRowEnd;
                }
                if (startColumnStart > thisColumnStart)
                {
                    list.Add(new CellRange(startRowStart, thisColumnStart, startRowEnd - startRowStart, startColumnStart - thisColumnStart));
                }
                if (thisColumnEnd > startColumnEnd)
                {
                    list.Add(new CellRange(startRowStart, startColumnEnd, startRowEnd - startRowStart, thisColumnEnd - startColumnEnd));
                }
            }
            // An empty remainder is reported as null rather than as an empty list.
            retList = (list.Count == 0) ? null : list;

            return true;
        }

        /// <summary>
        /// Performs Subtract with rows and columns swapped. This range is transposed in place,
        /// Subtract runs with swapped arguments and sheet sizes, and then the range is restored.
        /// The common range is transposed back. The remainder list is passed to
        /// CellRangeConverter2.NormalizeRanges instead of being transposed item by item here.
        /// </summary>
        internal bool SubtractTransposed(int startRow, int startColumn, int rowCount, int columnCount, int sheetRowCount, int sheetColumnCount, out List<CellRange> retList, out CellRange retCommonCellRange)
        {
            Transpose();
            bool result = Subtract( startColumn, startRow, columnCount, rowCount, sheetColumnCount, sheetRowCount, out retList, out retCommonCellRange );
            // Restores this instance before the outputs are examined, so callers see their range
            // unchanged.
            Transpose();
            if (retList != null)
            {
                global::CellRangeConverter2.NormalizeRanges( retList );
            }
            if ( retCommonCellRange != null )
                retCommonCellRange.Transpose() ;

            return result;
        }

        /// <summary>
        /// Returns false with a null list when this range contains both the block at (row, column)
        /// and the block at (diffRow, diffColumn), or when it intersects neither. Otherwise the
        /// list holds this range with the overlapping part shifted by the offset between the two
        /// blocks, and with any part overlapping the second block shifted back by the opposite
        /// offset.
        /// </summary>
        internal bool ExcludeRange(int row, int column, int diffRow, int diffColumn, int rowCount, int columnCount, int sheetRowCount, int sheetColumnCount, out List<CellRange> retList)
        {
            // Both blocks lie inside this range, so nothing is produced.
            if ( Contains( row, column, rowCount, columnCount ) && Contains( diffRow, diffColumn, rowCount, columnCount ) )
            {
                retList = null;
                return false;
            }

            // Makes sure (row, column) names a block that overlaps this range, swapping the two
            // positions when only the second one does.
            if ( !Intersects( row, column, rowCount, columnCount ) )
            {
                if ( Intersects( diffRow, diffColumn, rowCount, columnCount ) )
                {
                    // swap
                    int tmp = row; row = diffRow;   diffRow = tmp;
                    tmp = column;  column = diffColumn; diffColumn = tmp;
                }
                else
                {
                    retList = null;
                    return false ;
                }
            }

            retList = new List<CellRange>();

            // Checks whether the block covers this range on both axes. On each axis the block is
            // either unbounded (-1) or spans this range's bounded extent. The m_row >= 0 test
            // means a full-span axis here only qualifies when the block is also -1 on it.
            if ( ( row == -1 || ( ( m_row >= 0 ) && ( row <= m_row ) && ( row + rowCount >= m_row + m_rowCount ) ) ) &&
                ( column == -1 || ( ( m_column >= 0 ) && ( column <= m_column ) && ( column + columnCount >= m_column + m_columnCount ) ) ) )

            {
                // Full cover: the whole range moves by the offset. This (2,2,1,1) with a block at
                // (0,0) moving to (10,0) gives (12,2,1,1).
                retList.Add( new CellRange( m_row+(diffRow-row), m_column+(diffColumn-column), m_rowCount, m_columnCount )) ;
            }

            else
            {
                List<CellRange> list;
                CellRange commonRange;
                
                if ( Subtract( row, column, rowCount, columnCount, sheetRowCount, sheetColumnCount, out list, out commonRange ) )
                {
                    // The overlap with the first block is moved by the same offset the whole range
                    // would have moved.
                    commonRange.m_column += (diffColumn-column) ;
                    commonRange.m_row += (diffRow-row) ;
                    retList.Add( commonRange );

                    if (list != null)
                    {
                        foreach (CellRange range in list)
                        {
                            List<CellRange> innerList;
                            CellRange commonRange2;
                            // Each leftover piece is tested against the second block. The part it
                            // overlaps is moved by the opposite offset, and its own remainder is
                            // added unchanged.
                            if ( range.Subtract( diffRow, diffColumn, rowCount, columnCount, sheetRowCount, sheetColumnCount, out innerList, out commonRange2 ) )
                            {
                                commonRange2.m_column += ( column - diffColumn ) ;
                                commonRange2.m_row += ( row - diffRow ) ;
                                retList.Add( commonRange2 );
                                if ( innerList != null )
                                {
                                    retList.AddRange( innerList );
                                }
                            }
                            else
                            {
                                // A leftover that does not touch the second block is kept where it
                                // is.
                                retList.Add( range );
                            }
                        }
                    }
                }
                else
                {
                    retList = null;
                    return false ;
                }
            }

            return true ;
        }

        /// <summary>
        /// Swaps start row with start column and row count with column count in place. Applying it
        /// twice restores the range, which SubtractTransposed and SplitByRow rely on.
        /// </summary>
        internal void Transpose()
        {
            int row = m_row ;
            m_row = m_column;
            m_column = row ;
            row = m_rowCount ;
            m_rowCount = m_columnCount ;
            m_columnCount = row ;
        }

        /// <summary>
        /// Returns a value that indicates whether the specified cell range has a common element.
        /// </summary>
        /// <param name="cellRange"> The cell range to check.</param>
        /// <returns>Returns true if the cell range has a common element; otherwise, returns false.</returns>
        public bool Intersects( CellRange cellRange )
        {
            // A null range gives false instead of throwing.
            if ( cellRange == null )
                return false;

            return Intersects( cellRange.m_row, cellRange.m_column, cellRange.m_rowCount, cellRange.m_columnCount );
        }

        #endregion

        #region override

        /// <summary>
        /// Compares the values of the two <see cref="CellRange"/> instances,
        /// </summary>
        /// <param name="obj1">The first cell range to be compared.</param>
        /// <param name="obj2">The second cell range to compare.</param>
        /// <returns>True, if the values are the same. Otherwise, False.</returns>
        public static bool operator ==( CellRange obj1, CellRange obj2 )
        {
            // The casts to object make these reference null checks, so they do not recurse into
            // this operator.
            bool obj1Null = (object)obj1 == null;
            bool obj2Null = (object)obj2 == null;
            if ( obj1Null && obj2Null )
                return true;
            if ((obj1Null && !obj2Null) || ( !obj1Null && obj2Null) )
                return false ;
            // Both operands are non-null here, so field-by-field Equals decides.
            return obj1.Equals( obj2 );
        }

        /// <summary>
        /// Compares the values of the two <see cref="CellRange"/> instances,
        /// </summary>
        /// <param name="obj1">The first cell range to be compared.</param>
        /// <param name="obj2">The second cell range to compare.</param>
        /// <returns>True, if the values are different. Otherwise, False.</returns>
        public static bool operator !=( CellRange obj1, CellRange obj2 )
        {
            return ! (obj1 == obj2) ;
        }

        /// <summary>
        /// Compares the values of the <see cref="CellRange"/> instance,
        /// </summary>
        /// <param name="item">The operand.</param>
        /// <returns>True, if the specified object is equal to the instance. Otherwise, False.</returns>
        public override bool Equals( object item )
        {
            // as gives null for anything that is not a CellRange, so the result is false. Raw
            // fields are compared, so (-1,0,5,2) and (-1,0,-1,2) are not equal.
            CellRange rhs = item as CellRange ;
            return (rhs != null) && ( m_row == rhs.m_row ) && ( m_column == rhs.m_column ) && ( m_rowCount == rhs.m_rowCount ) && ( m_columnCount == rhs.m_columnCount ) ;
        }

        /// <summary>
        /// Compares the cell range with the specified position.
        /// </summary>
        /// <returns>True, if the specified object is equal to the instance. Otherwise, False.</returns>
        public bool Equals(int row, int column, int rowCount, int columnCount)
        {
            // Same four-field comparison as Equals(object), against loose values.
            return (m_row == row) && (m_column == column) && (m_rowCount == rowCount) && (m_columnCount == columnCount);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the string that represents the <see cref="CellRange"/>.
        /// </summary>
        public override string ToString()
        {
            // Produces "CellRange: r, c, rc, cc", e.g. "CellRange: 1, 2, 3, 4", which FromString
            // and TryParse read back.
            return "CellRange: " + Row.ToString() + ", " + Column.ToString() + ", " + RowCount.ToString() + ", " + ColumnCount.ToString();
        }

        /// <summary>
        /// Accepts only the exact ToString layout. After the prefix, each field ends at a comma,
        /// and the next one starts two characters later to skip ", ". It returns null when the
        /// prefix or a comma is missing. A malformed number makes int.Parse throw.
        /// </summary>
        internal static CellRange FromString(string str)
        {
            if (str.StartsWith("CellRange: "))
            {
                // 11 is the length of "CellRange: ".
                int start = 11;
                int end = str.IndexOf(',', start);
                // IndexOf returns -1 when no comma follows, which is less than start.
                if (end < start)
                {
                    return null;
                }
                int row = int.Parse(str.Substring(start, end - start));

                // Adding 2 skips the comma and the single space after it.
                start = end + 2;
                end = str.IndexOf(',', start);
                if (end < start)
                {
                    return null;
                }
                int column = int.Parse(str.Substring(start, end - start));

                start = end + 2;
                end = str.IndexOf(',', start);
                if (end < start)
                {
                    return null;
                }
                int rowCount = int.Parse(str.Substring(start, end - start));

                start = end + 2;
                // The last field runs to the end of the string, since no comma follows it.
                int columnCount = int.Parse(str.Substring(start, str.Length - start));

                return new CellRange(row, column, rowCount, columnCount);
            }
            return null;
        }


        /// <summary>
        /// When defaultValue is true, returns the bare numbers without the prefix, e.g. "1, 2, 3,
        /// 4". FromString returns null for that form.
        /// </summary>
        internal string ToValueString(bool defaultValue)
        {
            if (defaultValue)
            {
                return Row.ToString() + ", " + Column.ToString() + ", " + RowCount.ToString() + ", " + ColumnCount.ToString();
            }
            return ToString();
        }

        /// <summary>
        /// Converts to specified string to a <see cref="CellRange"/> instance.
        /// </summary>
        /// <param name="s">The string to convert.</param>
        /// <returns>The cell range instance.</returns>
        public static CellRange Parse(string s)
        {
            // Null throws ArgumentNullException, and any text TryParse rejects throws
            // FormatException.
            CellRange retVal = null;
            if (s == null)
            {
                throw new ArgumentNullException();
            }
            // With conversion: "CellRange: 1, 1, 1, 1" or "B4", "B4:D10:"
            if (!TryParse(s, out retVal))
            {
                throw new FormatException();
            }
            return retVal;
        }

        /// <summary>
        /// Converts to specified string to a <see cref="CellRange"/> instance.
        /// </summary>
        /// <param name="s">The string to convert.</param>
        /// <param name="result">The cell range instance.</param>
        /// <returns>True, if the conversion is success; otherwise, False.</returns>
        public static bool TryParse(string s, out CellRange result)
        {
            if (s == null)
            {
                result = null;
                return false;
            }
            // With conversion: "CellRange: 1, 1, 1, 1"
            if (s.StartsWith("CellRange: "))
            {
                // Replace removes every occurrence of the prefix, not only the leading one.
                // Splitting on commas and trimming each part makes the spacing flexible here,
                // unlike FromString.
                s = s.Replace("CellRange: ", "");
                string[] items = s.Split(new char[] { ',' }, System.StringSplitOptions.None);
                // When there are not exactly four parts, control falls through to the A1 parsing
                // below with the prefix-stripped string.
                if((items != null) && (items.Length == 4))
                {
                    // Any parse failure, such as a non-numeric or overflowing field, is turned
                    // into a false return.
                    try
                    {
                        int row = int.Parse(items[0].Trim());
                        int column = int.Parse(items[1].Trim());
                        int rowCount = int.Parse(items[2].Trim());
                        int columnCount = int.Parse(items[3].Trim());
                        result = new CellRange(row, column, rowCount, columnCount);
                        return true;
                    }
                    catch
                    {
                        result = null;
                        return false;
                    }
                }
            }

            // With conversion: "B4" , "B4:D10"
            int index = s.IndexOf(':');
            // Only the first colon splits the text. Anything after it, including another colon,
            // goes to the second reference, which then fails to parse. The result is the bounding
            // box of the two cells in either order: "D10:B4" gives row 3, column 1, 7 rows and 3
            // columns.
            if (index >= 0)
            {
                string firstRangeString = s.Substring(0, index);
                string secondRangeString = s.Substring(index + 1, s.Length - index - 1);

                CellRange firstTempRange = null;
                CellRange secondTempRange = null;

                if (ParseCellReference(firstRangeString, out firstTempRange) && ParseCellReference(secondRangeString, out secondTempRange))
                {
                    int row = Math.Min(firstTempRange.Row, secondTempRange.Row);
                    int column = Math.Min(firstTempRange.Column, secondTempRange.Column);
                    int rowCount = Math.Max(firstTempRange.Row, secondTempRange.Row) - row + 1;
                    int columnCount = Math.Max(firstTempRange.Column, secondTempRange.Column) - column + 1;
                    result = new CellRange(row, column, rowCount, columnCount);
                    return true;
                }
                result = null;
                return false;
            }

            // Without a colon, the text must be a single cell reference, which gives a 1x1 range.
            return ParseCellReference(s, out result);
        }

        /// <summary>
        /// Reads letters as a column where A=1 through Z=26 and AA=27, then reads a decimal row,
        /// and converts both to zero-based indexes. Example: "AB12" gives column 1*26+2 = 28,
        /// stored as 27, and row 12, stored as 11. Each check is ANDed into the flag and parsing
        /// continues, so the result only counts if every check held. Letters are matched
        /// case-insensitively with the invariant culture.
        /// </summary>
        static bool ParseCellReference( string target, out CellRange range)
        {
            int i = 0;
            int column = 0;
            int row = 0;
            bool flag1 = true;
            // The first character must be a letter.
            flag1 &= i < target.Length && 'A' <= char.ToUpper(target[i], CultureInfo.InvariantCulture) && !(char.ToUpper(target[i], CultureInfo.InvariantCulture) > 'Z');
            for (; i < target.Length && ('A' <= char.ToUpper(target[i], CultureInfo.InvariantCulture) && char.ToUpper(target[i], CultureInfo.InvariantCulture) <= 'Z'); i++)
            {
                flag1 &= column <= 82595524;
                column = 26 * column + char.ToUpper(target[i], CultureInfo.InvariantCulture) - 65 + 1;
                flag1 &= 0 <= column && !(column > int.MaxValue);
            }
            // At least one letter is required, then the column becomes zero-based.
            flag1 &= column > 0;
            column--;
            // The row must start with a digit from 1 to 9, so "A0" and "A01" are rejected. Later
            // digits may be 0.
            flag1 &= i < target.Length && '1' <= target[i] && !(target[i] > '9');
            for (; i < target.Length && ('0' <= target[i] && target[i] <= '9'); i++)
            {
                flag1 &= row <= 214748364;
                row = 10 * row + (target[i] - 48);
                flag1 &= 0 <= row && !(row > int.MaxValue);
            }
            flag1 &= row > 0;
            row--;
            // Any leftover characters, such as "B4x" or a second colon, reject the reference.
            flag1 &= i == target.Length;
            // On failure range is null, matching the false return.
            range = flag1 ? new CellRange(row, column, 1, 1) : null;
            return flag1;
        }

        /// <summary>
        /// Checks whether the valid range in the <see cref="SheetView"/>.
        /// </summary>
        /// <param name="sheetView"> The sheetview.</param>
        /// <returns>True if the cell range is valid; otherwise, False.</returns>
        public bool IsValidRange(SheetView sheetView)
        {
            // Checks as an ordinary range, not a span.
            return IsValidRange(sheetView, false);
        }

        /// <summary>
        /// Checks whether the valid range in the <see cref="SheetView"/>.
        /// </summary>
        /// <param name="sheetView"> The sheetview.</param>
        /// <param name="isSpan">Indicate whether it's an span range.</param>
        /// <returns>True if the cell range is valid; otherwise, False.</returns>
        public bool IsValidRange(SheetView sheetView, bool isSpan)
        {
            // A null sheetView gives false. In span mode only a concrete start inside the sheet is
            // required. Otherwise a -1 start is allowed, a -1 count skips the end check on that
            // axis, and a bounded end must not exceed the sheet size. On a 10x5 sheet, (8,0,2,5)
            // is valid because 8+2 = 10, but (8,0,3,5) is not.
            bool ret = false;
            if ( sheetView != null )
            {
                int rowCount = sheetView.RowCount;
                int colCount = sheetView.ColumnCount;
                if (isSpan)
                {
                    if (0 <= m_row && m_row < rowCount && 0 <= m_column && m_column < colCount)
                        ret = true;
                }
                else
                {
                    if (-1 <= m_row && m_row < rowCount && -1 <= m_column && m_column < colCount)
                    {
                        if (m_rowCount == -1)
                        {
                            if (m_columnCount == -1)
                                ret = true;
                            else
                                ret = (m_column + m_columnCount <= colCount);
                        }
                        else
                        {
                            if (m_columnCount == -1)
                                ret = (m_row + m_rowCount <= rowCount);
                            else
                                ret = ((m_column + m_columnCount <= colCount) && (m_row + m_rowCount <= rowCount));
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Goes through the public constructor, so a -1 start also makes the copy's count -1,
        /// unlike the copy constructor.
        /// </summary>
        internal CellRange Clone2()
        {
            return new CellRange( m_row, m_column, m_rowCount, m_columnCount );
        }

        /// <summary>
        /// The split position is the row argument. Column is used only as the right edge when this
        /// range spans all columns. former covers the columns before the split and latter covers
        /// the columns from the split on; either is null when it would be empty. Example: (0,2,4,6)
        /// split at 5 gives (0,2,4,3) and (0,5,4,3).
        /// </summary>
        internal void SplitByColumn(int row, int column, out CellRange former, out CellRange latter)
        {
            int thisColumnStart = (m_column == -1) ? 0 : m_column;
            int thisColumnEnd = (m_column == -1) ? column : m_column + m_columnCount;

            // A split at or before the start puts the whole range in latter.
            if (row <= thisColumnStart)
            {
                former = null;
                latter = Clone2();
            }
            else if (row < thisColumnEnd)
            {
                former = new CellRange( m_row, thisColumnStart, m_rowCount, row - thisColumnStart);
                latter = new CellRange( m_row, row, m_rowCount, thisColumnEnd - row);
            }
            else
            {
                // A split at or past the end puts the whole range in former.
                former = Clone2();
                latter = null;
            }
        }

        /// <summary>
        /// Transposes this range so SplitByColumn splits along rows, transposes both outputs back,
        /// and then restores this instance with the final Transpose.
        /// </summary>
        internal void SplitByRow(int row, int column, out CellRange retFormer, out CellRange retLatter)
        {
            Transpose() ;
            SplitByColumn( row, column, out retFormer, out retLatter );
            if ( retFormer != null )
                retFormer.Transpose() ;

            if ( retLatter != null )
                retLatter.Transpose() ;

            Transpose() ;
        }
        #endregion

        #region ISerializeSupport Members

        /// <summary>
        /// Writes the four fields as attributes r, c, rc and cc with invariant formatting, so the
        /// text does not depend on the current culture. Always returns true.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            writer.WriteAttributeString("r", m_row.ToString(NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("c", m_column.ToString(NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("rc", m_rowCount.ToString(NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("cc", m_columnCount.ToString(NumberFormatInfo.InvariantInfo));
            return true;
        }

        /// <summary>
        /// Walks every attribute and assigns the ones it recognises; unknown attributes are ignored
        /// and missing ones leave the current values. A malformed number makes Int32.Parse throw.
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
                            m_row = Int32.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
                            break;
                        case "c":
                            m_column = Int32.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
                            break;
                        case "rc":
                            m_rowCount = Int32.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
                            break;
                        case "cc":
                            m_columnCount = Int32.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
                            break;

                    }
                }
                while (reader.MoveToNextAttribute());
            }
            // Returns the reader from the attributes to the element node, so the caller continues
            // from the element.
            reader.MoveToElement();
            return true;
        }

        /// <summary>
        /// Uses the four-field Equals(object), so a null other gives false.
        /// </summary>
        bool IEquatable<CellRange>.Equals(CellRange other)
        {
            return this.Equals(other);
        }

        #endregion

        #region CellRange -> WorksheetReference conversion

        /// <summary>
        /// Chooses one of four WorksheetReference shapes by which starts are -1, so Row2 and
        /// Column2, which become negative for full spans, are only used on bounded axes. Example:
        /// (2,1,3,2) maps to rows 2 to 4 and columns 1 to 2.
        /// </summary>
        internal WorksheetReference ToWorksheetReference( Worksheet y )
        {
            if (Row == -1)
                return Column == -1 ? new WorksheetReference( y, -1, -1, -1, -1 ) : new WorksheetReference( y, -1, Column, -1, Column2 );
            return Column == -1 ? new WorksheetReference( y, Row, -1, Row2, -1 ) : new WorksheetReference( y, Row, Column, Row2, Column2 );
        }

        #endregion
	}
}
