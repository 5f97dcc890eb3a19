namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A focus indicator renderer that animates: the view's paint timer hands it the current frame
    /// before each repaint.
    /// </summary>
    public interface IAnimatedFocusIndicatorRenderer
    {
        int Position { set; }
    }
}
