using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
    /// Represents the event data for the Change event.
	/// </summary>
	public class ChangeEventArgs : EventArgs
    {
        private SpreadView _view;
        private int _row;
        private int _column;

        /// <summary>
        /// Creates a new instance of the ChangeEventArgs class.
        /// </summary>
        public ChangeEventArgs(SpreadView view, int row, int column)
		{
			this._view = view;
            this._row = row;
            this._column = column;
        }

        /// <summary>
        /// Gets the view in which the change occurred.
        /// </summary>
        /// <value>The SpreadView object in which the change occurred.</value>
        public SpreadView View
        {
            get
            {
                return this._view;
            }
        }

        /// <summary>
        /// This is the row of the changed cell in the view.
        /// </summary>
        public int Row
        {
            get
            {
                return this._row;
            }
        }

        /// <summary>
        /// This is the column of the changed cell in the view.
        /// </summary>
        public int Column
        {
            get
            {
                return this._column;
            }
        }
    }
}
