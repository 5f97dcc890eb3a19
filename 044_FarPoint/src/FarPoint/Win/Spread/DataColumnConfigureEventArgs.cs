using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Allows the option to retain the data set for encapsulation
    /// in cells in the spreadsheet.
    /// </summary>
    public class DataColumnConfigureEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are fixed by the constructor. The column index is stored with no range check
        /// against the sheet, and the sheet is not checked for null.
        /// </summary>
        SheetView _sheetView;
        int _column;

        /// <summary>
        /// Returns the sheetView attached to the event
        /// </summary>
        public SheetView Sheet
        {
            get { return _sheetView; }
        }

        /// <summary>
        /// Returns the column attached to the event
        /// </summary>
        public int Column
        {
            get { return _column; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataColumnConfigureEventArgs"/>class.
        /// </summary>
        /// <param name="sheetView">The sheetView.</param>
        /// <param name="column">The column index.</param>
        public DataColumnConfigureEventArgs(SheetView sheetView, int column)
        {
            _sheetView = sheetView;
            _column = column;
        }
    }
}
