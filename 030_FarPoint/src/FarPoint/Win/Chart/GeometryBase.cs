namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Base of the render information of one drawn 3D element (a box, a band, a quadrilateral).
	/// </summary>
	internal class GeometryBase
	{
	}
}
