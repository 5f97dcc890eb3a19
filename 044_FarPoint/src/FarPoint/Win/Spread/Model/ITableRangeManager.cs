using System.Collections;
using System.Collections.Generic;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// This interface defines functions that manage a class of type ITableRange.
    /// </summary>
    public interface ITableRangeManager
    {

        /// <summary>
        /// Adds the table range object for the specified range.
        /// </summary>
        /// <param name="obj">ITableRange specified to add to.</param>
        void AddRangeObject(ITableRange obj);

        /// <summary>
        /// Remove the table range object for the specified range.
        /// </summary>
        /// <param name="name">The name of a table to remove</param>
        void RemoveRangeObject(string name);

        /// <summary>
        /// Clears tables out of a cell range specified by the column, row, column count, row count.
        /// </summary>
        /// <param name="row">The row of the model where begins clearing from.</param>
        /// <param name="column">The column of the model where begins clearing from.</param>
        /// <param name="rowCount">The number of the rows to include in the clearing range.</param>
        /// <param name="columnCount">The number of the columns to include in the clearing range.</param>
        void ClearTableFromRange(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Find a table with a given table name.
        /// </summary>
        /// <param name="tableName">The name of table to find.</param>
        /// <returns>Return a table that has a given table name.</returns>
        ITableRange Find(string tableName);

        /// <summary>
        /// Find a table with a given cell.
        /// </summary>
        /// <param name="row">The row of the cell included in a table.</param>
        /// <param name="column">The column of the cell included in a table.</param>
        /// <returns>Return a table that has a given cell.</returns>
        ITableRange Find(int row, int column);

        /// <summary>
        /// Find a table with a given cell range.
        /// </summary>
        /// <param name="row">The row of the range.</param>
        /// <param name="col">The column of the range.</param>
        /// <param name="rowCount">The number of the row to find.</param>
        /// <param name="colCount">The number of the colum to find.</param>
        /// <returns>List of an ITableRange with a given cell range.</returns>
        List<ITableRange> Find(int row, int col, int rowCount, int colCount);

        /// <summary>
        /// Determines whether rows can be added.
        /// </summary>
        /// <param name="row">Row to be inserted.</param>
        bool CanAddRows(int row);

        /// <summary>
        /// Determines whether columns can be added.
        /// </summary>
        /// <param name="column">Column to be inserted.</param>
        bool CanAddColumns(int column);

        /// <summary>
        /// Determines whether columns can be removed.
        /// </summary>
        /// <param name="column">Column to be removed.</param>
        /// <param name="columnCount">No. of columns to be removed.</param>
        bool CanRemoveColumns(int column, int columnCount);

        /// <summary>
        /// Determines whether rows can be removed.
        /// </summary>
        /// <param name="row">Row to be removed.</param>
        /// <param name="rowCount">No. of rows to be removed.</param>
        bool CanRemoveRows(int row, int rowCount);

        /// <summary>
        /// Gets hash table that contains all tables in a worksheet.
        /// </summary>
        /// <returns>Hash table.</returns>
        Hashtable GetTables();

        /// <summary>
        /// Event raised when table is changed.
        /// </summary>
        event TableItemChangedEventHandler ItemChanged;

        /// <summary>
        /// Event raised when table is changing.
        /// </summary>
        event TableItemChangingEventHandler ItemChanging;

        /// <summary>
        /// Event raised when table is name changed.
        /// </summary>
        event TableItemNameChangedEventHandler ItemNameChanged;

        /// <summary>
        /// Event raised when table is name changing.
        /// </summary>
        event TableItemNameChangingEventHandler ItemNameChanging;
    }
}
