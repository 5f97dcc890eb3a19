namespace FarPoint.Win.Spread
{
    using System;

    /// <summary>
    /// Represents the event data for the RowErrorTextChanged event.
    /// </summary>
    public class RowErrorTextChangedEventArgs : EventArgs
    {
        int _rowIndex;
        SheetView _sheetview;

        /// <summary>
        /// Creates a new instance of the RowErrorTextChangedEventArgs class.
        /// </summary>
        public RowErrorTextChangedEventArgs(int rowIndex, SheetView sheetview)
        {
            this._rowIndex = rowIndex;
            this._sheetview = sheetview;
        }

         /// <summary>
        /// Returns the index associate with the row containing error text that changed.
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
