/*
 * Focus states in which input maps apply; WhenFocused is 0 and so is the default.
 */
namespace FarPoint.Win.Spread
{
    public enum InputMapMode
    {
        WhenFocused,

        WhenAncestorOfFocused
    }
}
