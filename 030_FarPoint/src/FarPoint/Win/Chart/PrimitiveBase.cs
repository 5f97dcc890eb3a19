namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Base of the render information the 3D renderer keeps for one series: its elements and the
	/// label boxes of its points, which the selection overlay reads back.
	/// </summary>
	internal class PrimitiveBase
	{
	}
}
