namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Handles the saving and loading of a sheet's view state.
	/// </summary>
	public delegate void SheetViewStateEventHandler(object sender, SheetViewStateEventArgs e);
}
