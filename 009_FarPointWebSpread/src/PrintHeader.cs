namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Whether headers are printed.
	/// </summary>
	public enum PrintHeader
	{
		Inherit,
		Show,
		Hide
	}
}
