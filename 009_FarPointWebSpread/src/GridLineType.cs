namespace FarPoint.Web.Spread
{
	/// <summary>
	/// How a grid line is drawn when a sheet is printed: not at all, as a flat line, or as a
	/// raised or lowered 3D line.
	/// </summary>
	public enum GridLineType
	{
		None,
		Flat,
		Raised,
		Lowered
	}
}
