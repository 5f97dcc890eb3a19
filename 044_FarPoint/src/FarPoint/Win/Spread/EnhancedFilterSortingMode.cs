/*
 * Filter sorting choice between Default (0) and Text (1).
 */
namespace FarPoint.Win.Spread
{
	public enum EnhancedFilterSortingMode
	{
		Default = 0,
		Text = 1
	}
}
