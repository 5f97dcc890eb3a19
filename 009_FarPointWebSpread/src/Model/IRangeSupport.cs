/*
 * Block operations on a sheet: insert or remove rows and columns at an index, and clear, copy,
 * move or swap cell blocks given by their start corners plus row and column counts.
 */
namespace FarPoint.Web.Spread.Model
{
    public interface IRangeSupport
    {
        void AddRows(int row, int rowCount);
        void AddColumns(int column, int columnCount);
        void RemoveRows(int row, int rowCount);
        void RemoveColumns(int column, int columnCount);
        void Clear(int row, int column, int rowCount, int columnCount);

        void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount);
        void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount);
        void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount);
    }
}
