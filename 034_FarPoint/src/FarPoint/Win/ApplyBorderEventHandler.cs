/*
 * Declares the handler signature for events that carry ApplyBorderEventArgs.
 */
namespace FarPoint.Win
{
	public delegate void ApplyBorderEventHandler(object sender, ApplyBorderEventArgs e);
}
