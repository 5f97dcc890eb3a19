namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Where the pager of a sheet is shown: above or below the grid, or in the command bar.
	/// </summary>
	public enum PagerPosition
	{
		Bottom,
		Top,
		TopBottom,
		CommandBar,
		TopCommandBar
	}
}
