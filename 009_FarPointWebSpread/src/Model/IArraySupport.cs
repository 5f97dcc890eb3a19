/*
 * Reads and writes a rectangular block of cell values as a two-dimensional array.
 */
namespace FarPoint.Web.Spread.Model
{
	public interface IArraySupport
	{
		object[,] GetArray(int row, int column, int rowCount, int columnCount);
		void SetArray(int row, int column, object[,] value);
	}
}
