/*
 * Delegate named CustomNameEventHandle, taking the sender and a CustomNameChangedEventArgs.
 */
namespace FarPoint.Win.Spread
{
	public delegate void CustomNameEventHandle(object sender, CustomNameChangedEventArgs e);
}
