using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the event data for the Sorted event.
    /// </summary>
    public class SortedEventArgs : EventArgs
    {
        #region Fields
        int _row;
        int _column;
        int _rowCount;
        int _columnCount;
        SheetView _sheetView;
        IEnumerable<SortArgs> _sortInfo;
        SortingMode _sortingMode;
        /// <summary>
        /// Holds the byRows flag passed to the constructor, which the parameter documents as the
        /// result of the IncludeHeaders property.
        /// </summary>
        bool _byRows;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SortedEventArgs class.
        /// </summary>
        /// <param name="sheetView">The SheetView containing the results of a sort.</param>
        /// <param name="row">The starting row of a range of cells expected to sort.</param>
        /// <param name="column">The starting column of a range of cells expected to sort.</param>
        /// <param name="rowCount">The number of rows expected to sort</param>
        /// <param name="columnCount">The number of columns expected to sort</param>
        /// <param name="sortInfo">An array of column and order information for the performed sort.</param>
        /// <param name="sortingMode">Represents the compare mode for the performed sort.</param>
        /// <param name="byRows">A bool containing the result of the IncludeHeaders property.</param>
        public SortedEventArgs(SheetView sheetView, int row, int column, int rowCount, int columnCount, SortArgs[] sortInfo, SortingMode sortingMode, bool byRows)
        {
            _sheetView = sheetView;
            // The array is kept as given, so a null sortInfo only fails when SortInfo is
            // enumerated.
            _sortInfo = sortInfo;
            _row = row;
            _column = column;
            _rowCount = rowCount;
            _columnCount = columnCount;
            _sortingMode = sortingMode;
            _byRows = byRows;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the sort form information for the sort.
        /// </summary>
        /// <value>The sort form information for the sort.</value>
        public IEnumerable<SortArgs> SortInfo
        {
            get
            {
                // Yielding each item hides the stored array, so callers cannot cast the result
                // back and change the sort information.
                foreach (var info in _sortInfo)
                    yield return info;
            }
        }

        /// <summary>
        /// Gets the starting row of the range of cells expected to sort.
        /// </summary>
        /// <value>The starting row of the range expected to sort.</value>
        public int Row
        {
            get
            {
                return this._row;
            }
        }

        /// <summary>
        /// Gets the starting column of the range of cells expected to sort.
        /// </summary>
        /// <value>The starting column of the range expected to sort.</value>
        public int Column
        {
            get
            {
                return this._column;
            }
        }

        /// <summary>
        /// Gets the cut off value for columns to include in the sort.
        /// </summary>
        /// <value>The cut off value for columns to include in the sort.</value>
        public int ColumnCount
        {
            get
            {
                return this._columnCount;
            }
        }

        /// <summary>
        /// Gets the SheetView containing the results of the sort.
        /// </summary>
        /// <value>The SheetView containing the results of the sort.</value>
        public SheetView SheetView
        {
            get
            {
                return this._sheetView;
            }
        }

        /// <summary>
        /// Gets the mode used by the sort to compare cells.
        /// </summary>
        /// <value>The mode used by the sort to compare cells.</value>
        public SortingMode SortingMode
        {
            get
            {
                return _sortingMode;
            }
        }

        /// <summary>
        /// Gets the cut off value for rows to include in the sort.
        /// </summary>
        /// <value>The cut off value for rows to include in the sort.</value>
        public int RowCount
        {
            get
            {
                return this._rowCount;
            }
        }

        /// <summary>
        /// Gets whether the sort performed operates on rows.
        /// </summary>
        /// <value>Whether the sort performed operates on rows.</value>
        public bool ByRows
        {
            get
            {
                return _byRows;
            }
        }
        #endregion
    }
}
