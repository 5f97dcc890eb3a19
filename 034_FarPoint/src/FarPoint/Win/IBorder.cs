using System.Drawing;

namespace FarPoint.Win
{
	/// <summary>
	/// A border drawn around a rectangle, and the space it takes inside it.
	/// </summary>
	public interface IBorder
	{
		/// <summary>
		/// Space the border takes at each edge of the rectangle it is painted in.
		/// </summary>
		Inset Inset { get; }

		void Paint(Graphics g, int x, int y, int width, int height);
	}
}
