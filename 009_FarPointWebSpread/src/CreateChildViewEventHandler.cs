namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Handles the creation of a child view of a hierarchical sheet.
	/// </summary>
	public delegate void CreateChildViewEventHandler(object sender, CreateChildViewEventArgs e);
}
