/*
 * Adds no members to GeometryBase; Group and Quad3D derive from it.
 */
namespace FarPoint.Win.Chart
{
	// Render information
	internal class PlotBase : GeometryBase
	{
		public PlotBase()
		{
		}
	}
}
