namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Handles the grouping of rows by a column.
	/// </summary>
	public delegate void GroupingEventHandler(object sender, GroupingEventArgs e);
}
