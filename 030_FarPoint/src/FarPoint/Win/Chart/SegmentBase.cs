namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Base of one flat segment of render information.
	/// </summary>
	internal class SegmentBase : GeometryBase
	{
	}
}
