/*
 * Binds a model to a data source, data member and key field. Maps rows and columns both ways
 * between model and data source, reports whether a column is bound and its data column name, and
 * returns a DataView.
 */
namespace FarPoint.Web.Spread.Model
{
    using System.Data;

    public interface IDataSourceSupport
    {
        object DataSource { get; set; }
        string DataMember { get; set; }
        object DataKeyField { get; set; }

        string GetDataColumnName(int column);
        DataView GetDataView(bool create);
        
        void SetModelDataColumn(int column, string columnName);
        int GetDataRowFromModelRow(int row);
        int GetModelRowFromDataRow(int row);
        int GetDataColumnFromModelColumn(int column);
        int GetModelColumnFromDataColumn(int column);
        bool IsColumnBound(int column);
        bool AutoGenerateColumns { get; set; }
    }
}
