/*
 * Exposes an internal column index read-only as Column; it starts at zero, not -1.
 */
namespace FarPoint.Win.Spread;

public class FilterBarHitTestInformation
{
	internal int ColumnIndex;

	public int Column => ColumnIndex;

	public FilterBarHitTestInformation()
	{
	}
}
