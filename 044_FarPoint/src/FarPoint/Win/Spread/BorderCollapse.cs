/*
 * Border layout choices: Collapse (the zero default), Separate, and Enhanced.
 */
namespace FarPoint.Win.Spread
{
	public enum BorderCollapse
	{
		Collapse = 0,
		Separate = 1,
		Enhanced = 2
	}
}
