/*
 * Column sort marker: none, ascending or descending.
 */
namespace FarPoint.Web.Spread.Model
{
    public enum SortIndicator
    {
        None,
        Ascending,
        Descending
    }
}
