namespace FarPoint.Web.Spread
{
	/// <summary>
	/// How cell notes are printed.
	/// </summary>
	public enum PrintNotes
	{
		None,
		AsDisplayed,
		AtEnd
	}
}
