namespace FarPoint.Web.Spread
{
	/// <summary>
	/// When the sheet tabs are shown.
	/// </summary>
	public enum TabControlPolicy
	{
		AsNeeded,
		Always,
		Never
	}
}
