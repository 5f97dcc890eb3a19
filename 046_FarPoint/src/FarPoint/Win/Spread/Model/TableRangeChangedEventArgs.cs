using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides data for the <see cref="WorkBook.TableModelRangeChanged">WorkBook.TableModelRangeChanged</see> event.
    /// </summary>
    /// <remarks>
    /// The WorkBook.TableModelRangeChanged event occurs after <see cref="FarPoint.Win.Spread.Model.Table"/> is modified.
    /// <br />
    /// <br />The following table shows the conditions upon which the TableModelRangeChanged event will occur after <see cref="FarPoint.Win.Spread.Model.Table"/> is modified.
    /// <table width="100%"><tr><td width="15%" ><b>Action </b></td><td width="25%" ><b>EventName </b></td><td width="15%" ><b>Row </b></td><td width="15%" ><b>Column </b></td><td width="10%" ><b>RowCount </b></td><td width="10%" ><b>ColumnCount </b></td><td width="10%" ><b>EventArgs.Type </b></td></tr><tr ><td width="15%" class="cell"  >Paste</td><td width="25%" class="cell"  >TableModelRangeChanged</td><td width="15%" class="cell"  >row of pasted cell</td><td width="15%" class="cell"  >column of pasted cell</td><td width="10%" class="cell"  >Table.RowCount</td><td width="10%" class="cell"  >Table.ColumnCount</td><td width="10%" class="cell"  >Value</td></tr><tr ><td width="15%" class="cell"  >Remove row</td><td width="25%" class="cell"  >TableModelRangeChanged</td><td width="15%" class="cell"  >row index</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >number of rows</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >RemoveRow</td></tr><tr ><td width="15%" class="cell"  >Insert Row</td><td width="25%" class="cell"  >TableModelRangeChanged</td><td width="15%" class="cell"  >row index</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >number of rows</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >AddRow</td></tr><tr ><td width="15%" class="cell"  >Remove total row</td><td width="25%" class="cell"  >TableModelRangeChanged</td><td width="15%" class="cell"  >-1</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >number of rows</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >ShowHideTotal</td></tr><tr ><td width="15%" class="cell"  >Insert total row</td><td width="25%" class="cell"  >TableModelRangeChanged</td><td width="15%" class="cell"  >-1</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >number of rows</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >ShowHideTotal</td></tr><tr ><td width="15%" class="cell"  >Remove column</td><td width="25%" class="cell"  >TableModelRangeChanged</td><td width="15%" class="cell"  >-1</td><td width="15%" class="cell"  >column index</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >number of columns</td><td width="10%" class="cell"  >RemoveColumn</td></tr><tr ><td width="15%" class="cell"  >Insert column</td><td width="25%" class="cell"  >TableModelRangeChanged</td><td width="15%" class="cell"  >-1</td><td width="15%" class="cell"  >column index</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >number of columns</td><td width="10%" class="cell"  >AddColumn</td></tr><tr ><td width="15%" class="cell"  >Show header</td><td width="25%" class="cell"  >TableModelRangeChanged</td><td width="15%" class="cell"  >-1</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >ShowHideHeader</td></tr><tr ><td width="15%" class="cell"  >Hide header</td><td width="25%" class="cell"  >TableModelRangeChanged</td><td width="15%" class="cell"  >-1</td><td width="15%" class="cell"  >-1</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >-1</td><td width="10%" class="cell"  >ShowHideHeader</td></tr><tr ><td width="15%" class="cell"  >Move table using outline</td><td width="25%" class="cell"  >TableModelRangeChanged</td><td width="15%" class="cell"  >left-upper cell row of changed range</td><td width="15%" class="cell"  >left-upper cell column of changed range</td><td width="10%" class="cell"  >0</td><td width="10%" class="cell"  >0</td><td width="10%" class="cell"  >Move</td></tr></table>
    /// </remarks>
    public class TableRangeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Values are stored once at construction and exposed read-only, so handlers see exactly
        /// what the raiser passed in.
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
            // Returns -1 when the action has no row position, such as a column insert or remove or
            // a header toggle.
            get { return _row; } 
        }
        /// <summary>
        /// Gets the zero-based column index of the upper-left corner of the table range.
        /// </summary>
        public int Column
        { 
            // Returns -1 when the action has no column position, such as a row insert or remove or
            // a total row toggle.
            get { return _column; } 
        }
        /// <summary>
        /// Gets the number of rows of the table range.
        /// </summary>
        public int RowCount 
        { 
            // Holds the number of rows added or removed, not the table's new height. It is 0 for a
            // move and -1 for column actions.
            get { return _rowCount; } 
        }
        /// <summary>
        /// Gets the number of columns of the table range.
        /// </summary>
        public int ColumnCount 
        { 
            // Holds the number of columns added or removed, not the table's new width. It is 0 for
            // a move and -1 for row actions.
            get { return _columnCount; } 
        }
        /// <summary>
        /// Gets the event type.
        /// </summary>
        public TableChangeEventType Type
        {
            // Tells which of the remarks table's cases applies, and so which of the other values
            // carry meaning.
            get { return _type; }
        }
        
        /// <summary>
        /// Instantiates a new instance of the TableRangeChangedEventArgs class with the specified parameters.
        /// </summary>
        /// <param name="row">The zero-based row index of the upper-left corner of the table range.</param>
        /// <param name="column">The zero-based column index of the upper-left corner of the table range.</param>
        /// <param name="rowCount">The number of rows of the table range.</param>
        /// <param name="columnCount">The number of columns of the table range.</param>
        /// <param name="type">The event type.</param>
        public TableRangeChangedEventArgs(int row, int column, int rowCount, int columnCount, TableChangeEventType type)
        {
            // No range checking is done here, so the -1 values pass straight through to handlers.
            _row = row;
            _column = column;
            _rowCount = rowCount;
            _columnCount = columnCount;
            _type = type;
        }
    }
}
