/*
 * Returns the extended selection CellRange for a given cell.
 */
namespace FarPoint.Web.Spread.Model
{
	public interface IQuerySelection
	{
		CellRange GetExtendedSelection(int row, int column);
	}
}
