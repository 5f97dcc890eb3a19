/*
 * Starting-side delegate that takes the same AnnotationModeEventArgs as the ending delegate.
 */
namespace FarPoint.Win.Spread
{
	public delegate void AnnotationModeStartingEventHandler(object sender, AnnotationModeEventArgs e);
}
