using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
    /// Represents the event data for the UserFormulaEntered event. 
	/// </summary>
    public class UserFormulaEnteredEventArgs : EventArgs
	{
        private SpreadView _view;
        private int _row;
        private int _column;
        /// <summary>
        /// Row2 and Column2 are the far corner of the range. For a single cell they equal Row and
        /// Column.
        /// </summary>
        private int _row2;
        private int _column2;

		/// <summary>
        /// Creates a new instance of the UserFormulaEnteredEventArgs class.
		/// </summary>
        /// <param name="view">The view in which the formula was entered.</param>
        /// <param name="row">The row of the cell in which the formula was entered.</param>
        /// <param name="column">The column of the cell in which the formula was entered.</param>
        public UserFormulaEnteredEventArgs(SpreadView view, int row, int column) : this(view, row, column, row, column)
        {
        }

        /// <summary>
        /// Creates a new instance of the UserFormulaEnteredEventArgs class.
        /// </summary>
        /// <param name="view">The SpreadView object on which the user entered a formula.</param>
        /// <param name="row">The first row of the range of cells in which a formula was entered.</param>
        /// <param name="column">The first column of the range of cells in which a formula was entered.</param>
        /// <param name="row2">The last row of the range of cells in which a formula was entered.</param>
        /// <param name="column2">The last column of the range of cells in which a formula was entered.</param>
        public UserFormulaEnteredEventArgs(SpreadView view, int row, int column, int row2, int column2)
		{
            this._view = view;
            this._row = row;
            this._column = column;
            this._row2 = row2;
            this._column2 = column2;
		}

        /// <summary>
        /// Gets the view in which the formula was entered.
        /// </summary>
        /// <value>The SpreadView object in which the formula was entered.</value>
        public SpreadView View
        {
            get
            {
                return this._view;
            }
        }

        /// <summary>
        /// Gets the row in which the formula was entered.
        /// </summary>
        /// <value>The row in which the formula was entered.</value>
        public int Row
        {
            get
            {
                return this._row;
            }
        }

        /// <summary>
        /// Gets the column in which the formula was entered.
        /// </summary>
        /// <value>The column in which the formula was entered.</value>
        public int Column
        {
            get
            {
                return this._column;
            }
        }

        /// <summary>
        /// Gets the last row in the range of cells on which the formula was entered.
        /// </summary>
        /// <value>The last row in the range.</value>
        public int Row2
        {
            get
            {
                return this._row2;
            }
        }

        /// <summary>
        /// Gets the last column in the range of cells on which the formula was entered.
        /// </summary>
        /// <value>The last column in the range.</value>
        public int Column2
        {
            get
            {
                return this._column2;
            }
        }
    }
}
