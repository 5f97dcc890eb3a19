/*
 * Note printing choice; None is 0, followed by AtEnd and AsDisplayed.
 */
namespace FarPoint.Win.Spread
{
	public enum PrintNotes
	{
		None,
        AtEnd,
        AsDisplayed
	}
}
