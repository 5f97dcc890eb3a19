/*
 * Index axis kinds Automatic, Text and Date, numbered zero through two.
 */
namespace FarPoint.Win.Chart
{
    public enum IndexAxisType
    {
        Automatic = 0,
        Text = 1,
        Date = 2
    }
}
