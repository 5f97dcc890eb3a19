namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Handles the printing of a sheet.
	/// </summary>
	public delegate void PrintEventHandler(object sender, PrintEventArgs e);
}
