namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Tells which cells of a style model changed and how; -1 in a row or column means all of
    /// them. ChangedStyleInfo holds the property flags of the style properties that changed.
    /// </summary>
    public class SheetStyleModelEventArgs : System.EventArgs
    {
        private int _row;
        private int _column;
        private int _rowCount;
        private int _columnCount;
        private SheetStyleModelEventType _type;
        private int _changedStyleInfo;

        /// <summary>
        /// Any style property may have changed (all flags set).
        /// </summary>
        public SheetStyleModelEventArgs(int row, int column, int rowCount, int columnCount, SheetStyleModelEventType type)
            : this(row, column, rowCount, columnCount, type, -1)
        {
        }

        public SheetStyleModelEventArgs(int row, int column, int rowCount, int columnCount, SheetStyleModelEventType type, int changedStyleInfo)
        {
            this._row = row;
            this._column = column;
            this._rowCount = rowCount;
            this._columnCount = columnCount;
            this._type = type;
            this._changedStyleInfo = changedStyleInfo;
        }

        public int Row
        {
            get { return _row; }
        }

        public int Column
        {
            get { return _column; }
        }

        public int RowCount
        {
            get { return _rowCount; }
        }

        public int ColumnCount
        {
            get { return _columnCount; }
        }

        public SheetStyleModelEventType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// The property flags (as in StyleInfo) of the style properties that changed; -1 when any
        /// may have.
        /// </summary>
        internal int ChangedStyleInfo
        {
            get { return _changedStyleInfo; }
        }
    }
}
