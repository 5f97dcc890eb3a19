namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Order in which the pages of a sheet are printed.
	/// </summary>
	public enum PrintPageOrder
	{
		Auto
	}
}
