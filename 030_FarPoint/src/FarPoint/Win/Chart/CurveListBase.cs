/*
 * Adds no members to PrimitiveBase; the marker, band and range collections derive from it.
 */
namespace FarPoint.Win.Chart
{
	// Render information
	internal class CurveListBase : PrimitiveBase
	{
		public CurveListBase()
		{
		}
	}
}
