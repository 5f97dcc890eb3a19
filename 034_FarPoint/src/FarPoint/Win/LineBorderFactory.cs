namespace FarPoint.Win
{
  using global::System.Drawing;

  /// <summary>
  /// Creates a LineBorder object that can be used by any element.
  /// </summary>
  public class LineBorderFactory
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public LineBorderFactory()
    {
    }

		/// <summary>
    /// Creates a LineBorder object.
    /// </summary>
    /// <returns>LineBorder object.</returns>
    public LineBorder CreateLineBorder(Color color) => new LineBorder(color);

		/// <summary>
    /// Creates a LineBorder object.
    /// </summary>
    /// <param name="color">Border color.</param>
    /// <param name="thickness">Border's thickness.</param>
    /// <returns>LineBorder object.</returns>
    public LineBorder CreateLineBorder(Color color, int thickness) => new LineBorder(color, thickness);

		/// <summary>
    /// Creates a LineBorder object.
    /// </summary>
    /// <param name="color">Border color.</param>
    /// <param name="thickness">Border's thickness.</param>
    /// <param name="left">true to display a bevel along the "left" border edge. Otherwise, false.</param>
    /// <param name="top">true to display a bevel along the "top" border edge. Otherwise, false.</param>
    /// <param name="right">true to display a bevel along the "right" border edge. Otherwise, false.</param>
    /// <param name="bottom">true to display a bevel along the "bottom" border edge. Otherwise, false.</param>
    /// <returns>LineBorder object.</returns>
    public LineBorder CreateLineBorder(Color color, int thickness, bool left, bool top, bool right, bool bottom)
			=> new LineBorder(color, thickness, left, top, right, bottom);
	}
}
