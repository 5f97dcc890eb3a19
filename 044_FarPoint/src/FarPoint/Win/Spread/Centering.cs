/*
 * Centering choices. Both (3) equals the bit sum of Horizontal (1) and Vertical (2).
 */
namespace FarPoint.Win.Spread
{
	public enum Centering
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = 3
	}
}
