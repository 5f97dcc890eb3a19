/*
 * Adds no members to GeometryBase; Band and Range derive from it.
 */
namespace FarPoint.Win.Chart
{
	// Render information
	internal class CurveBase : GeometryBase
	{
		public CurveBase()
		{
		}
	}
}
