/*
 * Element alignment: Left, which is the zero default, or Right.
 */
namespace FarPoint.Win.Spread
{
	public enum ElementAlign
	{
		Left = 0,
		Right = 1
	}
}
