/*
 * Drag directions: four edges, four corners, Move and None, numbered zero through nine.
 */
namespace FarPoint.Win.Chart
{
    public enum DragDirection
    {
        None = 0,
        Left = 1,
        Right = 2,
        Top = 3,
        Bottom = 4,
        TopLeft = 5,
        TopRight = 6,
        BottomLeft = 7,
        BottomRight = 8,
        Move = 9,
    }
}
