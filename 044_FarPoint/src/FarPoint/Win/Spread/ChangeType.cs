/*
 * Change kinds: None, small or large steps, and moves to home or end.
 */
namespace FarPoint.Win.Spread
{
	public enum ChangeType
	{
		None = 0,
		SmallChange = 1,
		LargeChange = 2,
		MoveToHome = 3,
		MoveToEnd = 4
	}
}
