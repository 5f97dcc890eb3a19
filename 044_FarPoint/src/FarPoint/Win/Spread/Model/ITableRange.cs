using System.ComponentModel;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines the methods and properties of a table range.
    /// </summary>
    public interface ITableRange : ISerializeData, ISerializePresentation, ISerializable
    {
        /// <summary>
        /// Gets or sets the name of the specified range.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets composited cell range.
        /// </summary>
        CellRange DataRange { get; }
        /// <summary>
        /// Gets the index of the column from the column name.
        /// </summary>
        /// <param name="ColumnName">The name must has an index of a column.</param>
        /// <returns>The column index from a table or -1.</returns>
        int GetColumnIndex(string ColumnName);

        /// <summary>
        /// Builds a column name that does not collide with the table's existing column names,
        /// starting from the given name. baseTableColumnIndex names the column that the new one is
        /// based on.
        /// </summary>
        string GetUniqueColumnName(string name, int baseTableColumnIndex);

        /// <summary>
        /// Gets the name of the table column at the given index. The index is a table column index,
        /// not a sheet column index; GetColumnIndex performs the reverse lookup from name to index.
        /// </summary>
        string GetColumnName(int index);

        ///<summary>
        /// Gets the index of the absolute row of the header on the sheet.
        ///</summary>
        int HeaderRowIndex { get; }

        ///<summary>
        /// Gets the index of the absolute row of the total rows on the sheet.
        ///</summary>
        int TotalRowIndex { get; }

        ///<summary>
        /// Gets the index of the first row in the table.
        ///</summary>
        int FirstRowIndex { get; }

        ///<summary>
        /// Gets the index of the first column in the table.
        ///</summary>
        int FirstColumnIndex { get; }

        ///<summary>
        /// Gets the index of the last row on the sheet.
        ///</summary>
        int LastRowIndex { get; }

        ///<summary>
        /// Gets the index of the last column on the sheet.
        ///</summary>
        int LastColumnIndex { get; }

        /// <summary>
        /// Gets or sets whether the header row contents are visible.
        /// </summary>
        bool HeaderRowVisible { get; set; }

        /// <summary>
        /// Gets or sets whether the total rows contents are visible. 
        /// </summary>
        bool TotalRowVisible { get; set; }

        /// <summary>
        /// Occurs when columns are inserted.
        /// <para>The model will call this method before processing data.</para> 
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        void OnAddColumns(int sheetColumnIndex, int columnCount);

        /// <summary>
        /// Occurs when rows are inserted.
        /// <para>The model will call this method before processing data.</para> 
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        void OnAddRows(int sheetRowIndex, int rowCount);

        /// <summary>
        /// Occurs when columns are removed.
        /// <para>The model will call this method before processing data.</para> 
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        void OnRemoveColumns(int sheetColumnIndex, int columnCount);

        /// <summary>
        /// Occurs when the rows are removed.
        /// <para>The model will call this method before processing data.</para> 
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        void OnRemoveRows(int sheetRowIndex, int rowCount);

        /// <summary>
        /// Gets or sets the source of the data range.
        /// </summary>
        ISheetDataModel DataSource { get; }

        /// <summary>
        /// Event raised before the name is changed.
        /// </summary>
        event TableNameChangingEventHandler NameChanging;

        /// <summary>
        /// Event raised after the name is changed.
        /// </summary>
        event TableNameChangedEventHandler NameChanged;

        /// <summary>
        /// Raised after the table's cell range has changed, for example when rows or columns are
        /// added or removed or when the table moves. It pairs with TableRangeChanging, which is
        /// raised before the change. Handlers that cache DataRange or the row and column indexes
        /// above should refresh them here.
        /// </summary>
        event TableRangeChangedEventHandler TableRangeChanged;

        /// <summary>
        /// Raised before the table's cell range changes, while the old bounds are still in effect.
        /// Handlers that need the pre-change position should read it here, because by the time
        /// TableRangeChanged fires the indexes already reflect the new layout.
        /// </summary>
        event TableRangeChangingEventHandler TableRangeChanging;

        /// <summary>
        /// Synchronizes the table's data with the given region of the sheet. The region is a
        /// starting row and column plus row and column counts, in sheet coordinates.
        /// </summary>
        void SyncDataInRange(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Comment.
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// Sets data formula.
        /// </summary>
        void SetDataColumnFormula(int columnIndex, string formula);

        /// <summary>
        /// Gets data formula.
        /// </summary>
        string GetDataColumnFormula(int columnIndex);

        /// <summary>
        /// Gets the table columns contained in the table range.
        /// </summary>
        ITableColumnCollection Columns { get; }
    }
}
