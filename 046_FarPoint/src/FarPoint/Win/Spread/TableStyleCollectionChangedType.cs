/*
 * Kinds of table style collection change; Cleared is 0 and ItemChanged is 3.
 */
namespace FarPoint.Win.Spread
{
    public enum TableStyleCollectionChangedType
    {
        Cleared,
        ItemAdded,
        ItemRemoved,
        ItemChanged
    }
}
