/*
 * Split box placement; Leading is 0 and the default, and Trailing is 1.
 */
namespace FarPoint.Win.Spread
{
	public enum SplitBoxAlignment
	{
		Leading,
		Trailing
	}	
}
