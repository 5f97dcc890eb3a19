namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Holds the active cell to use when a table is converted to a range.
    /// </summary>
    public class ConvertTableToRangeEventArgs
    {
        /// <summary>
        /// Row and column of the active cell once the table is a plain range; the values are not
        /// checked.
        /// </summary>
        int _activeRowIndex;
        int _activeColumnIndex;

        /// <summary>
        /// Initializes an instance of ConvertTableToRangeEventArgs.
        /// </summary>
        public ConvertTableToRangeEventArgs(int activeRowIndex, int activeColumnIndex)
        {
            this._activeRowIndex = activeRowIndex;
            this._activeColumnIndex = activeColumnIndex;
        }

        /// <summary>
        /// Returns the active row index.
        /// </summary>
        public int ActiveRowIndex { get { return this._activeRowIndex; } }

        /// <summary>
        /// Returns the active column index.
        /// </summary>
        public int ActiveColumnIndex { get { return this._activeColumnIndex; } }
    }
}
