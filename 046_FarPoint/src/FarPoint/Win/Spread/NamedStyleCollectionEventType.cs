/*
 * Kinds of named style collection change; ItemAdded is 0, the default.
 */
namespace FarPoint.Win.Spread
{
    public enum NamedStyleCollectionEventType
    {
        ItemAdded,
        ItemRemoved,
        ItemChanged,
        ItemContentChanged
    }
}
