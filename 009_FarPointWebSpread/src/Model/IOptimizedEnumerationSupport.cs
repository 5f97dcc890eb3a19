/*
 * Speeds up enumeration by testing whether a row is used and jumping to the next non-empty column.
 * The second interface also jumps rows.
 */
namespace FarPoint.Web.Spread.Model
{
	public interface IOptimizedEnumerationSupport
	{
		bool IsRowUsed(int row);
		int NextNonEmptyColumnInRow(int row, int column);
	}

    public interface IOptimizedEnumerationSupport2 : IOptimizedEnumerationSupport
    {
        int NextNonEmptyRow(int row);
    }
}
