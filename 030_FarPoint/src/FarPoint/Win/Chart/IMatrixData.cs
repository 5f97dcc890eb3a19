/*
 * Row-and-column grid of object values, with row and column counts.
 */
namespace FarPoint.Win.Chart
{
    public interface IMatrixData
    {
        int ColumnCount { get; }
        int RowCount { get; }
        object GetValue(int row, int column);

    }
}
