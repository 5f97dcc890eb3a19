using System.Drawing;

namespace FarPoint.Win
{
	/// <summary>
	/// A border that can swap its left and right sides for right-to-left layout.
	/// </summary>
	public interface IBorder2
	{
		void Paint(Graphics g, int x, int y, int width, int height, bool rightToLeft);
	}
}
