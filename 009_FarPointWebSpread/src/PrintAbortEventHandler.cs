namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Handles the abort check while printing.
	/// </summary>
	public delegate void PrintAbortEventHandler(object sender, PrintAbortEventArgs e);
}
