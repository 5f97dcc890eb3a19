namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A side of a cell border; the value indexes the per-side arrays of a border.
	/// </summary>
	internal enum Side
	{
		left,
		top,
		right,
		bottom
	}
}
