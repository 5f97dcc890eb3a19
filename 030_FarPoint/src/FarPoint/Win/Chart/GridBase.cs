namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Base of the render information of a series drawn as a grid of boxes (arrows, groups).
	/// </summary>
	internal class GridBase : PrimitiveBase
	{
	}
}
