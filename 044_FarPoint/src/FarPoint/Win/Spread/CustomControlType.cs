/*
 * Custom control kinds: RichValueInsert (0, the default) and RichValueDetails (1).
 */
namespace FarPoint.Win.Spread
{
	public enum CustomControlType
	{
		RichValueInsert = 0,
		RichValueDetails = 1
	}
}
