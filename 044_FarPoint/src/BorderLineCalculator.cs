/*
 * Draws only the left and right edges of a cell. It lets the inherited gradient side-border logic
 * resolve the line, then replaces the vertical split points with the cell's own span, and exposes
 * one shared instance through GetInstance.
 */
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet;

internal class BorderLineCalculator : GradientSideBorderPainter
{
	/// <summary>
	/// Returns the single static instance, so every caller shares one stateless painter.
	/// </summary>
	internal static BorderPainter GetInstance()
	{
		return BorderLineCalculator.instance;
	}

	/// <summary>
	/// Top, bottom and diagonal edges, and side edges the base cannot resolve, return false with
	/// every out value cleared. The language requires each out parameter to be assigned on that
	/// path.
	/// </summary>
	protected override bool GetBorderData(SpreadCellPainter context, GrapeCity.Spreadsheet.Worksheet worksheet, int row, int column, BorderLayoutEngine layoutEngine, GrapeCity.Drawing.Rect cellRect, GrapeCity.Drawing.Rect clipRect, int viewRow, int viewColumn, int rowCount, int columnCount, BordersIndex bordersIndex, int startRow, int startColumn, int endRow, int endColumn, float offsetX, float offsetY, out GrapeCity.Spreadsheet.BorderLine borderLine, out object brushData, out double[] splitX, out double[] splitY, out double[] dashX, out double[] dashY, out double[] dashPattern)
	{
		if (bordersIndex == BordersIndex.EdgeLeft || bordersIndex == BordersIndex.EdgeRight)
		{
			bool resolved = base.ResolveBorderData(context, worksheet, row, column, layoutEngine, cellRect, clipRect, viewRow, viewColumn, rowCount, columnCount, bordersIndex, startRow, startColumn, endRow, endColumn, offsetX, offsetY, out borderLine, out brushData, out splitX, out splitY, out dashX, out dashY, out dashPattern);
			if (resolved)
			{
				// The vertical split becomes the cell's top and bottom moved up one unit; for
				// example, a cell with Y 20 and Bottom 40 gives {19, 39}.
				splitY = new double[] { cellRect.Y - 1, cellRect.Bottom - 1 };
				return true;
			}
		}
		borderLine = BorderLine.Empty;
		brushData = null;
		splitX = null;
		splitY = null;
		dashX = null;
		dashY = null;
		dashPattern = null;
		return false;
	}

	public BorderLineCalculator()
	{
	}

	private static BorderLineCalculator instance = new BorderLineCalculator();
}
