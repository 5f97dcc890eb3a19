namespace FarPoint.Win
{
	/// <summary>Makes a two-line border around a cell.</summary>
	public class DoubleLineBorderFactory
	{
		/// <summary>Creates a two-line border without right or left borders.</summary>
		/// <param name="color">Color of the two-line border.</param>
		public DoubleLineBorder CreateDoubleLineBorder(System.Drawing.Color color)
		{
			// The border starts with only the color set and uses the base class defaults for which
			// sides are shown.
			return new DoubleLineBorder(color);
		}

		/// <summary>Creates a two-line border with specified left, top, right, and bottom borders.</summary>
		/// <param name="color">Color of the two-line border.</param>
		/// <param name="right">true to show the right border; otherwise, false.</param>
		/// <param name="left">true to show the left border; otherwise, false.</param>
		/// <param name="bottom">true to show the bottom border; otherwise, false.</param>
		/// <param name="top">true to show the top border; otherwise, false.</param>
		public DoubleLineBorder CreateDoubleLineBorder(System.Drawing.Color color, bool left, bool top, bool right, bool bottom)
		{
			// The four flags are passed to the border as given; the right-to-left mirroring
			// happens only when the border is painted.
			return new DoubleLineBorder(color, left, top, right, bottom);
		}
	}
}
