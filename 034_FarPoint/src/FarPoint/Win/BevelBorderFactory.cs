using System.Drawing;

namespace FarPoint.Win
{
	/// <summary>
	/// This class is used to create <see cref="T:FarPoint.Win.BevelBorder" /> objects.
	/// </summary>
	/// <see cref="T:FarPoint.Win.BevelBorder" />
	public class BevelBorderFactory
	{
		/// <summary>
		/// Create a simple bevel with default highlight and shadow colors
		/// </summary>
		/// <param name="type">
		/// </param>
		public BevelBorder CreateBevelBorder(BevelBorderType type)
		{
			// Uses the system ControlLightLight and ControlDark colours with thickness 1.
			return new BevelBorder(type);
		}

		/// <summary>
		/// Create a simple bevel with the specified highlight and shadow colors
		/// </summary>
		/// <param name="type">
		/// </param>
		/// <param name="highlight">
		/// </param>
		/// <param name="shadow">
		/// </param>
		public BevelBorder CreateBevelBorder(BevelBorderType type, Color highlight, Color shadow)
		{
			return new BevelBorder(type, highlight, shadow);
		}

		/// <summary>
		/// Create a BevelBorder with the specified bevel type, highlight and shadow colors, and thickness
		/// </summary>
		/// <param name="type">
		/// </param>
		/// <param name="highlight">
		/// </param>
		/// <param name="shadow">
		/// </param>
		/// <param name="thickness">
		/// </param>
		public BevelBorder CreateBevelBorder(BevelBorderType type, Color highlight, Color shadow, int thickness)
		{
			// Throws ArgumentException when thickness is negative, because the constructor checks
			// it.
			return new BevelBorder(type, highlight, shadow, thickness);
		}

		/// <summary>
		/// Create a BevelBorder with the specified bevel type, highlight and shadow colors, thickness and sides
		/// </summary>
		/// <param name="type">
		/// </param>
		/// <param name="highlight">
		/// </param>
		/// <param name="shadow">
		/// </param>
		/// <param name="thickness">
		/// The width, in pixels.
		/// </param>
		/// <param name="left">
		/// Specifies whether a left border is specified.
		/// </param>
		/// <param name="top">
		/// Specifies whether a top border is specified.
		/// </param>
		/// <param name="right">
		/// Specifies whether a right border is specified.
		/// </param>
		/// <param name="bottom">
		/// </param>
		public BevelBorder CreateBevelBorder(BevelBorderType type, Color highlight, Color shadow, int thickness, bool left, bool top, bool right, bool bottom)
		{
			// Sides passed as false get a zero inset on that edge and are not drawn.
			return new BevelBorder(type, highlight, shadow, thickness, left, top, right, bottom);
		}
	}
}
