using System.ComponentModel;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the interface of a table range in a sheet.
    /// </summary>
    public interface ITableRange : ISerializeData, ISerializePresentation, ISerializable
    {
        #region Properties
        /// <summary>
        /// Gets or sets the name of the table range.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the data range of the table.
        /// </summary>
        CellRange DataRange { get; }

        /// <summary>
        /// Gets the index of the header row.
        /// </summary>
        int HeaderRowIndex { get; }

        /// <summary>
        /// Gets the index of the total row.
        /// </summary>
        int TotalRowIndex { get; }

        /// <summary>
        /// Gets the index of the first row.
        /// </summary>
        int FirstRowIndex { get; }

        /// <summary>
        /// Gets the index of the first column.
        /// </summary>
        int FirstColumnIndex { get; }

        /// <summary>
        /// Gets the index of the last row.
        /// </summary>
        int LastRowIndex { get; }

        /// <summary>
        /// Gets the index of the last column.
        /// </summary>
        int LastColumnIndex { get; }

        /// <summary>
        /// Gets or sets whether the header row is visible.
        /// </summary>
        bool HeaderRowVisible { get; set; }

        /// <summary>
        /// Gets or sets whether the total row is visible.
        /// </summary>
        bool TotalRowVisible { get; set; }

        /// <summary>
        /// Gets the data source of the table range.
        /// </summary>
        ISheetDataModel DataSource { get; }

        /// <summary>
        /// Gets the columns of the table range.
        /// </summary>
        ITableColumnCollection Columns { get; }

        /// <summary>
        /// Gets or sets the comment of the table range.
        /// </summary>
        string Comment { get; set; }
        #endregion

        #region Method
        /// <summary>
        /// Gets the index of the column with the specified name.
        /// </summary>
        /// <param name="ColumnName">The name of the column.</param>
        /// <returns>Returns the column index.</returns>
        int GetColumnIndex(string ColumnName);

        /// <summary>
        /// Gets a unique column name based on the specified name.
        /// </summary>
        /// <param name="name">The base name.</param>
        /// <param name="baseTableColumnIndex">The table column index.</param>
        /// <returns>Returns a unique column name.</returns>
        string GetUniqueColumnName(string name, int baseTableColumnIndex);

        /// <summary>
        /// Gets the name of the column at the specified index.
        /// </summary>
        /// <param name="index">The column index.</param>
        /// <returns>Returns the column name.</returns>
        string GetColumnName(int index);

        /// <summary>
        /// Called when columns are added to the sheet.
        /// </summary>
        /// <param name="sheetColumnIndex">The sheet column index.</param>
        /// <param name="columnCount">The column count.</param>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void OnAddColumns(int sheetColumnIndex, int columnCount);

        /// <summary>
        /// Called when rows are added to the sheet.
        /// </summary>
        /// <param name="sheetRowIndex">The sheet row index.</param>
        /// <param name="rowCount">The row count.</param>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void OnAddRows(int sheetRowIndex, int rowCount);

        /// <summary>
        /// Called when columns are removed from the sheet.
        /// </summary>
        /// <param name="sheetColumnIndex">The sheet column index.</param>
        /// <param name="columnCount">The column count.</param>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void OnRemoveColumns(int sheetColumnIndex, int columnCount);

        /// <summary>
        /// Called when rows are removed from the sheet.
        /// </summary>
        /// <param name="sheetRowIndex">The sheet row index.</param>
        /// <param name="rowCount">The row count.</param>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void OnRemoveRows(int sheetRowIndex, int rowCount);

        /// <summary>
        /// Synchronizes the data in the specified range.
        /// </summary>
        /// <param name="row">The start row.</param>
        /// <param name="column">The start column.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        void SyncDataInRange(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Sets the formula of the specified data column.
        /// </summary>
        /// <param name="columnIndex">The column index.</param>
        /// <param name="formula">The formula.</param>
        void SetDataColumnFormula(int columnIndex, string formula);

        /// <summary>
        /// Gets the formula of the specified data column.
        /// </summary>
        /// <param name="columnIndex">The column index.</param>
        /// <returns>Returns the formula.</returns>
        string GetDataColumnFormula(int columnIndex);
        #endregion

        #region Events
        /// <summary>
        /// The event that is triggered before the name is changed.
        /// </summary>
        event TableNameChangingEventHandler NameChanging;
        /// <summary>
        /// The event that is triggered after the name is changed.
        /// </summary>
        event TableNameChangedEventHandler NameChanged;
        /// <summary>
        /// The event that is triggered after the table range is changed.
        /// </summary>
        event TableRangeChangedEventHandler TableRangeChanged;
        /// <summary>
        /// The event that is triggered before the table range is changed.
        /// </summary>
        event TableRangeChangingEventHandler TableRangeChanging;
        #endregion
    }
}
