namespace FarPoint.Win
{
	/// <summary>
	/// A border that can paint its colors in gray.
	/// </summary>
	public interface IBorderGrayscaleSupport
	{
		/// <summary>
		/// Sets whether the border paints in gray (a bool) and returns the previous setting.
		/// </summary>
		object GrayscaleSetting(object grayscale);
	}
}
