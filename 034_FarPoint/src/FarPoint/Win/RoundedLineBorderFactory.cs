namespace FarPoint.Win
{
  using global::System.Drawing;

  /// <summary>
  /// Creates a RoundedLineBorder object that can be used by any element.
  /// </summary>
  public class RoundedLineBorderFactory
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public RoundedLineBorderFactory()
    {
    }

		/// <summary>
    /// Creates a RoundedLineBorder object.
    /// </summary>
    /// <returns>RoundedLineBorder object.</returns>
    public RoundedLineBorder CreateRoundedLineBorder(Color color) => new RoundedLineBorder(color);

		/// <summary>
    /// Creates a RoundedLineBorder object.
    /// </summary>
    /// <param name="color">Border color.</param>
    /// <param name="thickness">Border's thickness.</param>
    /// <returns>RoundedLineBorder object.</returns>
    public RoundedLineBorder CreateRoundedLineBorder(Color color, int thickness) => new RoundedLineBorder(color, thickness);

		/// <summary>
    /// Creates a RoundedLineBorder object.
    /// </summary>
    /// <param name="color">Border color.</param>
    /// <param name="thickness">Border's thickness.</param>
    /// <param name="left">true to display a bevel along the "left" border edge. Otherwise, false.</param>
    /// <param name="top">true to display a bevel along the "top" border edge. Otherwise, false.</param>
    /// <param name="right">true to display a bevel along the "right" border edge. Otherwise, false.</param>
    /// <param name="bottom">true to display a bevel along the "bottom" border edge. Otherwise, false.</param>
    /// <returns>RoundedLineBorder object.</returns>
    public RoundedLineBorder CreateRoundedLineBorder(Color color, int thickness, bool left, bool top, bool right, bool bottom)
			=> new RoundedLineBorder(color, thickness, left, top, right, bottom);
	}
}
