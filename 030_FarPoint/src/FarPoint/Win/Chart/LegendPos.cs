/*
 * Legend positions: the four sides plus TopRight, numbered zero through four.
 */
namespace FarPoint.Win.Chart
{
    public enum LegendPos
    {
        Top = 0,
        Left = 1,
        Right = 2,
        Bottom = 3,
        TopRight = 4,
    }
}
