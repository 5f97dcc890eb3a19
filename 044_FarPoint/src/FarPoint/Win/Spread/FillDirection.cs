/*
 * Fill directions Left, Right, Up and Down, numbered 0 to 3.
 */
namespace FarPoint.Win.Spread
{
	public enum FillDirection
	{
		Left = 0,
		Right = 1,
		Up = 2,
		Down = 3
	}
}
