/*
 * Corner for a note indicator; TopLeft is 0 and so is the default.
 */
namespace FarPoint.Win.Spread
{
    public enum NoteIndicatorPosition
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
