/*
 * Signature of handlers that receive drop-down events with their arguments.
 */
namespace FarPoint.Win
{
	public delegate void DropDownEventHandler(object sender, DropDownEventArgs e);
}
