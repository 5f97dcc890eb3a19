namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Base of the render information of a series drawn as flat segments.
	/// </summary>
	internal class ElementSet : PrimitiveBase
	{
	}
}
