namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Handles the printing of a page background.
	/// </summary>
	public delegate void PrintBackgroundEventHandler(object sender, PrintBackgroundEventArgs e);
}
