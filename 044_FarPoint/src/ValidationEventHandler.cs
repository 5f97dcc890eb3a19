/*
 * Delegate in the global namespace whose handlers take the sender and a TooltipRequest.
 */
using FarPoint.Excel;
using FarPoint.Win.Spread;

internal delegate void ValidationEventHandler(object sender, TooltipRequest e);
