/*
 * Adds unbound rows, moves a row into the data source and reads unbound values.
 */
namespace FarPoint.Web.Spread.Model
{
    public interface IUnboundRowSupport
    {
        void AddUnboundRows(int row, int count);
        void AddRowToDataSource(int row, bool autoFillData);
        object GetUnboundValue(int row, int column);
        bool IsRowBound(int row);
    }
}
