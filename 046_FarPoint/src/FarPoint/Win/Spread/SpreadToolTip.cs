/*
 * Tab strip tooltip targets: TabStripNextSheet (0) and TabStripPreviousSheet (1).
 */
namespace FarPoint.Win.Spread
{
    public enum SpreadToolTip
    {
        TabStripNextSheet,
        TabStripPreviousSheet
    }
}
