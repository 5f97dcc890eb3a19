/*
 * Adds no members to PrimitiveBase; the arrow-list, tick and error-bar collections derive from it.
 */
namespace FarPoint.Win.Chart
{
	// Render information
	internal class ShapeListBase : PrimitiveBase
	{
		public ShapeListBase()
		{
		}
	}
}
