/*
 * Areas a touch strip can be shown for; Cell is 0 and ChildControl is 6.
 */
namespace FarPoint.Win.Spread
{
    public enum TouchStripShowingArea
    {
        Cell,
        Row,
        Column,
        Shape,
        Chart,
        Note,
        ChildControl,
    }
}
