/*
 * Handler signature for user zooming events, which pass ZoomEventArgs.
 */
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread
{
	public delegate void UserZoomingEventHandler(object sender, ZoomEventArgs e);
}
