using System;
using System.Data;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides the support for binding a data model to a data source.
    /// </summary>
    public interface IDataSourceSupport
    {
        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        object DataSource { get; set; }

        /// <summary>
        /// Gets or sets the data member.
        /// </summary>
        string DataMember { get; set; }

        /// <summary>
        /// Gets the name of the data column bound to the specified column.
        /// </summary>
        string GetDataColumnName(int column);

        /// <summary>
        /// Gets the data view of the data source.
        /// </summary>
        /// <param name="create">Whether to create the view if there is none.</param>
        DataView GetDataView(bool create);

        /// <summary>
        /// Binds the specified column to the data column with the specified name.
        /// </summary>
        void SetModelDataColumn(int column, string columnName);

        /// <summary>
        /// Gets the data row index from the model row index.
        /// </summary>
        int GetDataRowFromModelRow(int row);

        /// <summary>
        /// Gets the model row index from the data row index.
        /// </summary>
        int GetModelRowFromDataRow(int row);

        /// <summary>
        /// Gets the data column index from the model column index.
        /// </summary>
        int GetDataColumnFromModelColumn(int column);

        /// <summary>
        /// Gets the model column index from the data column index.
        /// </summary>
        int GetModelColumnFromDataColumn(int column);

        /// <summary>
        /// Determines whether the specified column is bound.
        /// </summary>
        bool IsColumnBound(int column);

        /// <summary>
        /// Gets or sets whether columns are generated automatically from the data source.
        /// </summary>
        bool AutoGenerateColumns { get; set; }
    }

    /// <summary>
    /// Provides the support for ignoring position changes of the data source.
    /// </summary>
    public interface IDataSourceSupport1
    {
        /// <summary>
        /// Gets whether position changes are ignored.
        /// </summary>
        bool IgnorePositionChange { get; }
    }

    /// <summary>
    /// Provides the type of the items of a data model.
    /// </summary>
    public interface IItemTypeSupport
    {
        /// <summary>
        /// Gets or sets the type of the items.
        /// </summary>
        Type ItemType { get; set; }
    }

    /// <summary>
    /// Provides the support for child models in hierarchical data.
    /// </summary>
    public interface IChildModelSupport
    {
        /// <summary>
        /// Gets the row index in the parent model.
        /// </summary>
        int ParentRowIndex { get; }

        /// <summary>
        /// Gets the name of the relation to the parent model.
        /// </summary>
        string ParentRelationName { get; }

        /// <summary>
        /// Gets the count of the child relations.
        /// </summary>
        int ChildRelationCount { get; }

        /// <summary>
        /// Gets or sets the parent model.
        /// </summary>
        IChildModelSupport Parent { get; set; }

        /// <summary>
        /// Gets the name of the child relation at the specified index.
        /// </summary>
        string GetChildRelation(int index);

        /// <summary>
        /// Gets the child data model of the specified row and relation.
        /// </summary>
        ISheetDataModel GetChildDataModel(int row, string relation);
    }
}
