/*
 * Immutable pair of first and last column indexes; the constructor does not check that first is
 * not greater than last.
 */
namespace FarPoint.Win.Spread;

public class ColumnWidthChangeExtents
{
	private int _firstColumn;

	private int _lastColumn;

	public int FirstColumn => _firstColumn;

	public int LastColumn => _lastColumn;

	public ColumnWidthChangeExtents(int firstColumn, int lastColumn)
	{
		_firstColumn = firstColumn;
		_lastColumn = lastColumn;
	}
}
