namespace FarPoint.Web.Spread
{
	/// <summary>
	/// When a scroll bar is shown.
	/// </summary>
	public enum ScrollBarPolicy
	{
		AsNeeded,
		Always,
		Never
	}
}
