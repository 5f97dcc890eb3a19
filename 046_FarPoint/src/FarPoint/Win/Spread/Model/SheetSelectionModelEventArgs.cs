namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Tells which cells a change of the selection touched; -1 in a row or column means all of
    /// them.
    /// </summary>
    public class SheetSelectionModelEventArgs : System.EventArgs
    {
        private int _row;
        private int _column;
        private int _rowCount;
        private int _columnCount;

        public SheetSelectionModelEventArgs(int row, int column, int rowCount, int columnCount)
        {
            this._row = row;
            this._column = column;
            this._rowCount = rowCount;
            this._columnCount = columnCount;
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
    }
}
