// Stand-in for the vendor's GrapeCity.Win.Bars.ProgressStyle: how the bar is drawn.
namespace GrapeCity.Win.Bars
{
    public enum ProgressStyle
    {
        Block
    }
}
