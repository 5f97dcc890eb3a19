using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Event data for sheet view changes.
    /// </summary>
    public class SheetViewEventArgs : EventArgs
    {
        // private data
        private int _row;
        private int _column;
        private int _rowCount;
        private int _columnCount;

        /// <summary>
        /// Intializes the base class
        /// </summary>
        public SheetViewEventArgs() : base()
        {
            _row = 0;
            _column = 0;
            _rowCount = 1;
            _columnCount = 1;
        }

        /// <summary>
        /// Initializes the SheetViewEventArgs with a row and a column.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        public SheetViewEventArgs(int row, int column)
            : base()
        {
            _row = row;
            _column = column;
            _rowCount = 1;
            _columnCount = 1;
        }

        /// <summary>
        ///  Initializes SheetViewEventArgs with a row, a column, number of rows and a columns.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="rowCount">Number of rows.</param>
        /// <param name="columnCount">Number of columns.</param>
        public SheetViewEventArgs(int row, int column, int rowCount, int columnCount)
            : base()
        {
            _row = row;
            _column = column;
            _rowCount = rowCount;
            _columnCount = columnCount;
        }

        /// <summary>
        /// Gets the row index.
        /// </summary>
        /// <value>An integer.</value>
        public int Row { get { return _row; } }

        /// <summary>
        /// Gets the column index.
        /// </summary>
        /// <value>An integer.</value>
        public int Column { get { return _column; } }

        /// <summary>
        /// Gets the row count.
        /// </summary>
        /// <value>An integer.</value>
        public int RowCount { get { return _rowCount; } }

        /// <summary>
        /// Gets the column count.
        /// </summary>
        /// <value>An integer.</value>
        public int ColumnCount { get { return _columnCount; } }

    }

    /// <summary>
    /// Is raised when tag name change action is completed.
    /// </summary>
    public class CustomNameChangedEventArgs : EventArgs
    {
        private CustomNameChangeAction _action;

        /// <summary>
        /// Intializes the CustomNameChangedEventArgs with the action type.
        /// </summary>
        /// <param name="actionType">Tag change name action type</param>
        public CustomNameChangedEventArgs(CustomNameChangeAction actionType)
            : base()
        {
            _action = actionType;
        }

        /// <summary>
        /// Gets the the action type.
        /// </summary>
        public CustomNameChangeAction ActionType { get { return _action; } }

    }

    /// <summary>
    /// Is raised when number of propery changes are completed.
    /// </summary>
    public class SheetViewPropertyChangeEventArgs : EventArgs
    {
        private string _propertyName;

        /// <summary>
        /// Intializes the SheetViewPropertyChangeEventArgs with the property name.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        public SheetViewPropertyChangeEventArgs(string propertyName) : base()
        {
            _propertyName = propertyName;
        }

        /// <summary>
        /// Gets the the property name.
        /// </summary>
        public string PropertyName { get { return _propertyName; } }

    }

}
