using System.Drawing;

namespace FarPoint.Win
{
	/// <summary>
	/// A border that can paint around the slanted outline of a cell whose text is rotated. The
	/// four points are the corners top-left, bottom-left, bottom-right and top-right.
	/// </summary>
	public interface IBorderRotationSupport
	{
		void Paint(Graphics graphics, Point p1, Point p2, Point p3, Point p4, bool rightToLeft, bool bCovered,
			bool bLeftBorder, bool bTopBorder, bool bRightBorder, bool bBottomBorder, int hCell, int vCell, int width, int height);
	}
}
