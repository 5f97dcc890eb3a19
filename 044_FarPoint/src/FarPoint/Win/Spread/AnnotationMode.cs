/*
 * Annotation modes from Auto (0, the default) through ColorPicker (5).
 */
namespace FarPoint.Win.Spread
{
	public enum AnnotationMode
	{
		Auto = 0,
		Legacy = 1,
		Freeform = 2,
		Scribble = 3,
		Curve = 4,
		ColorPicker = 5
	}
}
