namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Handles the command events of the grid (update, insert, delete, buttons...).
	/// </summary>
	public delegate void SpreadCommandEventHandler(object sender, SpreadCommandEventArgs e);
}
