using System.Drawing;

namespace FarPoint.Win
{
	/// <summary>
	/// A border that describes each of its lines as a worksheet border line, so it can be
	/// written to a workbook.
	/// </summary>
	public interface IEnhancedBorder
	{
		/// <summary>
		/// Gives the color, width and style of the line at index; width -1 and style -1 tell that
		/// the border has no line there.
		/// </summary>
		void GetBorderLine(GrapeCity.Spreadsheet.BordersIndex index, out Color color, out int width, out ComplexBorderSideStyle style);
	}
}
