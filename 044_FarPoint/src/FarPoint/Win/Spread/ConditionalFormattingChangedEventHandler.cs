/*
 * Event delegate passing the sender and a ConditionalFormattingChangedEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ConditionalFormattingChangedEventHandler(object sender, ConditionalFormattingChangedEventArgs e);
}
