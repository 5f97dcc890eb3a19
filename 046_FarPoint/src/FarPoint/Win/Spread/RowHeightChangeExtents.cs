/*
 * Immutable first and last row indexes for a span, stored without any ordering or range checks.
 */
namespace FarPoint.Win.Spread;

public class RowHeightChangeExtents
{
	private int _firstRow;

	private int _lastRow;

	public int FirstRow => _firstRow;

	public int LastRow => _lastRow;

	public RowHeightChangeExtents(int firstRow, int lastRow)
	{
		_firstRow = firstRow;
		_lastRow = lastRow;
	}
}
