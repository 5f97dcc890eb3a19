/*
 * Scaling mode; ZoomDpiSupport is 0 and so is the default, and None is 1.
 */
namespace FarPoint.Win.Spread
{
    public enum ScaleMode
    {
        ZoomDpiSupport,
        None
    }
}
