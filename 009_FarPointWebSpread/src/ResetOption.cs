namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Which sheets a reset applies to.
	/// </summary>
	public enum ResetOption
	{
		None,
		Current,
		All
	}
}
