namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Text shown automatically in row and column headers.
	/// </summary>
	public enum HeaderAutoText
	{
		Blank,
		Numbers,
		Letters
	}
}
