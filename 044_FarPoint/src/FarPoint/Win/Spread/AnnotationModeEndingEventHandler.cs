/*
 * Ending-side delegate that takes the same AnnotationModeEventArgs as the starting delegate.
 */
namespace FarPoint.Win.Spread
{
	public delegate void AnnotationModeEndingEventHandler(object sender, AnnotationModeEventArgs e);
}
