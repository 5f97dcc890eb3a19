namespace FarPoint.Win.Spread
{
    using System;

    /// <summary>
    /// Represents the event data for the CellErrorTextChanged event.
    /// </summary>
    public class CellErrorTextChangedEventArgs : EventArgs
    {
        int _columnIndex;
        int _rowIndex;
        SheetView _sheetview;

        /// <summary>
        /// Creates a new instance of the CellErrorTextChangedEventArgs class.
        /// </summary>
        public CellErrorTextChangedEventArgs(int rowIndex, int columnIndex, SheetView sheetview)
        {
            this._columnIndex = columnIndex;
            this._rowIndex = rowIndex;
            this._sheetview = sheetview;
        }

         /// <summary>
        /// Returns the column index associated with the error text that has changed.
        /// </summary>
        public int ColumnIndex
        {
            get
            {
                return this._columnIndex;
            }
        }

        /// <summary>
        /// Returns the row index associate with the error text that has changed.
        /// </summary>
        public int RowIndex
        {
            get
            {
                return this._rowIndex;
            }
        }

        /// <summary>
        /// Returns the SheetView associated with the error text that has changed.
        /// </summary>
        public SheetView SheetView
        {
            get
            {
                return this._sheetview;
            }
        }
    }
}
