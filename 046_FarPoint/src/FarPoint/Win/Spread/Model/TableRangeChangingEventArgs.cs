using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides data for the <see cref="WorkBook.TableModelRangeChanging">WorkBook.TableModelRangeChanging</see> event.
    /// </summary>
    /// <remarks>
    /// The WorkBook.TableModelRangeChanging event occurs before <see cref="FarPoint.Win.Spread.Model.Table"/> is modified.
    /// <br />
    /// <br />The following table shows the conditions upon which the TableModelRangeChanging event will occur before <see cref="FarPoint.Win.Spread.Model.Table"/> is modified.
    /// <table width="100%"><tr><td width="15%" ><b>Action </b></td><td width="25%" ><b>EventName </b></td><td width="15%" ><b>Row </b></td><td width="15%" ><b>Column </b></td><td width="10%" ><b>RowCount </b></td><td width="10%" ><b>ColumnCount </b></td><td width="10%" ><b>EventArgs.Type </b></td></tr><tr ><td width="15%" class="cell"  >Paste</td><td width="25%" class="cell"  >TableModelRangeChanging</td><td width="15%" class="cell"  >row of pasted cell</td><td width="15%" class="cell"  >column of pasted cell</td><td width="10%" class="cell"  >Table.RowCount</td><td width="10%" class="cell"  >Table.ColumnCount</td><td width="10%" class="cell"  >Value</td></tr><tr ><td width="15%" class="cell"  >Remove Row</td><td width="25%" class="cell"  >TableModelRangeChanging</td><td width="15%" class="cell"  >row index</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >number of rows</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >RemoveRow</td></tr><tr ><td width="15%" class="cell"  >Insert Row</td><td width="25%" class="cell"  >TableModelRangeChanging</td><td width="10%" class="cell"  >row index</td><td width="15%" class="cell"  >-1</td><td width="15%" class="cell"  >number of rows</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >AddRow</td></tr><tr ><td width="15%" class="cell"  >Remove total row</td><td width="25%" class="cell"  >TableModelRangeChanging</td><td width="15%" class="cell"  >-1</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >number of rows</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >ShowHideTotal</td></tr><tr ><td width="15%" class="cell"  >Insert total row</td><td width="25%" class="cell"  >TableModelRangeChanging</td><td width="15%" class="cell"  >-1</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >number of rows</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >ShowHideTotal</td></tr><tr ><td width="15%" class="cell"  >Remove column</td><td width="25%" class="cell"  >TableModelRangeChanging</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >column index</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >number of columns</td><td width="10%" class="cell"  >RemoveColumn</td></tr><tr ><td width="15%" class="cell"  >Insert column</td><td width="25%" class="cell"  >TableModelRangeChanging</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >column index</td><td width="10%" class="cell"  >-1</td><td width="15%" class="cell"  >number of columns</td><td width="15%" class="cell"  >AddColumn</td></tr><tr ><td width="15%" class="cell"  >Show header</td><td width="25%" class="cell"  >TableModelRangeChanging</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >-1</td><td width="15%" class="cell"  >-1</td><td width="15%" class="cell"  >ShowHideHeader</td></tr><tr ><td width="15%" class="cell"  >Hide header</td><td width="25%" class="cell"  >TableModelRangeChanging</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >-1</td><td width="15%" class="cell"  >-1</td><td width="15%" class="cell"  >ShowHideHeader</td></tr><tr ><td width="15%" class="cell"  >Move table using outline</td><td width="25%" class="cell"  >TableModelRangeChanging</td><td width="15%" class="cell"  >left-upper cell row of changed range</td><td width="15%" class="cell"  >left-upper cell column of changed range</td><td width="10%" class="cell"  >0</td><td width="15%" class="cell"  >0</td><td width="15%" class="cell"  >Move</td></tr></table>
    /// </remarks>
    public class TableRangeChangingEventArgs : EventArgs
    {
        /// <summary>
        /// This has the same shape as TableRangeChangedEventArgs but carries no cancel flag, so a
        /// handler can observe a pending change but cannot stop it.
        /// </summary>
        private int _row;
        private int _column;
        private int _rowCount;
        private int _columnCount;
        private TableChangeEventType _type;

        /// <summary>
        /// Gets the zero-based row index of the upper-left corner of the table range.
        /// </summary>
        public int Row
        {
            // For a move this is already the target row, not the current one, because the raiser
            // passes the new position before applying it.
            get { return _row; }
        }
        /// <summary>
        /// Gets the zero-based column index of the upper-left corner of the table range.
        /// </summary>
        public int Column
        {
            // For a move this is already the target column. It is -1 for row and header actions.
            get { return _column; }
        }
        /// <summary>
        /// Gets the number of rows of the table range.
        /// </summary>
        public int RowCount
        {
            // Holds the count of rows about to be added or removed, or -1 when rows are not
            // affected.
            get { return _rowCount; }
        }
        /// <summary>
        /// Gets the number of columns of the table range.
        /// </summary>
        public int ColumnCount
        {
            // Holds the count of columns about to be added or removed, or -1 when columns are not
            // affected.
            get { return _columnCount; }
        }
        /// <summary>
        /// Gets the event type.
        /// </summary>
        public TableChangeEventType Type
        {
            // Handlers should read Type first, because it decides which coordinates are real and
            // which are -1.
            get { return _type; }
        }
        
        /// <summary>
        /// Instantiates a new instance of the TableRangeChangingEventArgs class with the specified parameters.
        /// </summary>
        /// <param name="row">The zero-based row index of the upper-left corner of the table range.</param>
        /// <param name="column">The zero-based column index of the upper-left corner of the table range.</param>
        /// <param name="rowCount">The number of rows of the table range.</param>
        /// <param name="columnCount">The number of columns of the table range.</param>
        /// <param name="type">The event type.</param>
        public TableRangeChangingEventArgs(int row, int column, int rowCount, int columnCount, TableChangeEventType type)
        {
            // The values are copied as given; the table's own fields still hold the old state
            // while this event runs.
            _row = row;
            _column = column;
            _rowCount = rowCount;
            _columnCount = columnCount;
            _type = type;
        }
    }
}
