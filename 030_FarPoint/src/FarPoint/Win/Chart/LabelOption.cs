/*
 * Label options None, Overlapping and Banner, numbered zero through two.
 */
namespace FarPoint.Win.Chart
{
    public enum LabelOption
    {
        None = 0,
        Overlapping = 1,
        Banner = 2
    }
}
