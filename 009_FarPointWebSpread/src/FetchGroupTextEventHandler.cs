namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Handles the request for the text of a group header.
	/// </summary>
	public delegate void FetchGroupTextEventHandler(object sender, FetchGroupTextEventArgs e);
}
