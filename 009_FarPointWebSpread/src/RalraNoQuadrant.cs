namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The parts of the grid a viewport shows when rows or columns are frozen.
	/// </summary>
	internal enum RalraNoQuadrant
	{
		TopLeft = 0,
		TopRight = 1,
		BottomLeft = 2
	}
}
