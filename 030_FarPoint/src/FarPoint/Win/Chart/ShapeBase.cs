/*
 * Adds no members to GeometryBase; Tick and ErrorBar derive from it.
 */
namespace FarPoint.Win.Chart
{
	// Render information
	internal class ShapeBase : GeometryBase
	{
		public ShapeBase()
		{
		}
	}
}
