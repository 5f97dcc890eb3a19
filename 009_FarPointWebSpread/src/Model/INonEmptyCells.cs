/*
 * Reports how many rows and columns hold non-empty cells.
 */
namespace FarPoint.Web.Spread.Model
{
    public interface INonEmptyCells
    {
        int NonEmptyRowCount { get; }
        int NonEmptyColumnCount { get; }
    }
}
