/*
 * Rows, columns, both or neither; None is 0 and Both is 3.
 */
namespace FarPoint.Win.Spread
{
    public enum RowCol
    {
        None,
        Rows,
        Columns,
        Both
    }
}
