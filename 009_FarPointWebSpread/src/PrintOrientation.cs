namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Page orientation of printed output.
	/// </summary>
	public enum PrintOrientation
	{
		Auto,
		Portrait,
		Landscape
	}
}
