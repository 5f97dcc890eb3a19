/*
 * Both equals 3, which is the bitwise OR of SelectionColors and SelectionRenderer.
 */
namespace FarPoint.Win.Spread
{
    public enum SelectionStyles
    {
        None = 0,
        SelectionColors = 1,
        SelectionRenderer = 2,
        Both = 3
    }
}
