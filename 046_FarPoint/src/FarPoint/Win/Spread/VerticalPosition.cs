/*
 * Vertical positions; Top is 0 and the default, and Nearest is 3.
 */
namespace FarPoint.Win.Spread
{
    public enum VerticalPosition
    {
        Top,
        Center,
        Bottom,
        Nearest
    }
}
