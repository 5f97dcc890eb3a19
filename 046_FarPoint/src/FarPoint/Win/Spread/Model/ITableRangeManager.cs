using System.Collections.Generic;
using System.Collections;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the interface to hold ITableRange objects.
    /// </summary>
    public interface ITableRangeManager
    {
        #region Method
        /// <summary>
        /// Adds a range object to the ITableRangeManager object.
        /// </summary>
        /// <param name="obj">The range object to add.</param>
        void AddRangeObject(ITableRange obj);

        /// <summary>
        /// Removes a table range object from the manager.
        /// </summary>
        /// <param name="name">The name of the table range.</param>
        void RemoveRangeObject(string name);

        /// <summary>
        /// Clears the table range object from the manager.
        /// </summary>
        /// <param name="row">The start row to remove.</param>
        /// <param name="column">The start column to remove.</param>
        /// <param name="rowCount">The row count to remove.</param>
        /// <param name="columnCount">The column count to remove.</param>
        void ClearTableFromRange(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Finds a table range with the specified name.
        /// </summary>
        /// <param name="tableName">The name of the table to find.</param>
        /// <returns>Returns a table range that has been specified the name. Returns null if it is not found.</returns>
        ITableRange Find(string tableName);

        /// <summary>
        /// Finds a range object at the specified position, ranged by a cell row and column.
        /// </summary>
        /// <param name="row">The row to search.</param>
        /// <param name="column">The column to search.</param>
        /// <returns>Returns a range object that includes the specified cell.</returns>
        ITableRange Find(int row, int column);

        /// <summary>
        /// Finds the range objects at the specified position, ranged by a cell row and column.
        /// </summary>
        /// <param name="row">The row to search.</param>
        /// <param name="col">The column to search.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="colCount">The column count.</param>
        /// <returns>Returns a range object that includes the specified range.</returns>
        System.Collections.Generic.List<ITableRange> Find(int row, int col, int rowCount, int colCount);

        /// <summary>
        /// Determines if rows can be inserted in the range maintained by the manager.
        /// </summary>
        /// <param name="row">The row you want to insert.</param>
        /// <returns>Returns true if row adding succeeds.</returns>
        bool CanAddRows(int row);

        /// <summary>
        /// Determines if columns can be inserted in the range maintained by the manager.
        /// </summary>
        /// <param name="column">The column you want to insert.</param>
        /// <returns>Returns true if column adding succeeds.</returns>
        bool CanAddColumns(int column);

        /// <summary>
        /// Determines if columns can be removed in the range maintained by the manager.
        /// </summary>
        /// <param name="column">The first column you want to remove.</param>
        /// <param name="columnCount">The column count to remove.</param>
        /// <returns>Returns true if column removing succeeds.</returns>
        bool CanRemoveColumns(int column, int columnCount);

        /// <summary>
        /// Determines if rows can be removed in the range maintained by the manager.
        /// </summary>
        /// <param name="row">The first row you want to remove.</param>
        /// <param name="rowCount">The row count to remove.</param>
        /// <returns>Returns true if row removing succeeds.</returns>
        bool CanRemoveRows(int row, int rowCount);

        /// <summary>
        /// Gets tables in this model.
        /// </summary>
        /// <returns>Returns the hashtable of tables in this model.</returns>
        Hashtable GetTables();

        #endregion

        #region Events
        /// <summary>
        /// The event that is triggered after the item is changed.
        /// </summary>
        event TableItemChangedEventHandler ItemChanged;
        /// <summary>
        /// The event that is triggered before the item is changed.
        /// </summary>
        event TableItemChangingEventHandler ItemChanging;
        /// <summary>
        /// The event that is triggered after the name is changed.
        /// </summary>
        event TableItemNameChangedEventHandler ItemNameChanged;
        /// <summary>
        /// The event that is triggered before the name is changed.
        /// </summary>
        event TableItemNameChangingEventHandler ItemNameChanging;

        #endregion
    }
}
