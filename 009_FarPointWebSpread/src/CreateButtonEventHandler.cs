namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Handles the creation of a command bar button.
	/// </summary>
	public delegate void CreateButtonEventHandler(object sender, CreateButtonEventArgs e);
}
