/*
 * Values read by index and level, with a bool result and out value.
 */
namespace FarPoint.Win.Chart
{
    public interface IMultiLevelData
    {
        bool GetValue(int index, int level, out object value);

        int RowCount { get; }
        int ColumnCount { get; }

    }
}
