namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Handles the printing of an external image.
	/// </summary>
	public delegate void PrintExternalImageEventHandler(object sender, PrintExternalImageEventArgs e);
}
