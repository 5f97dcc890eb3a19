/*
 * Drawing style for rose classes: wedges, lines, sectors or points.
 */
namespace Rose.Net
{
    public enum enumRoseStyle
    {
        Wedges,
        Lines,
        Sectors,
        Points
    }
}
