namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Base of the render information of a series drawn as 2D elements (boxes, area segments).
	/// </summary>
	internal class ElementContainerBase : PrimitiveBase
	{
	}
}
