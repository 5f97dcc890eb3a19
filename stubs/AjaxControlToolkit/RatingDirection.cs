// Stand-in for AjaxControlToolkit.RatingDirection.
namespace AjaxControlToolkit
{
    public enum RatingDirection
    {
        LeftToRightTopToBottom,
        RightToLeftBottomToTop
    }
}
