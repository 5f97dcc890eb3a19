/*
 * Handler signature for named style collection events, taking NamedStyleCollectionEventArgs.
 */
namespace FarPoint.Win.Spread
{
    public delegate void NamedStyleCollectionEventHandler(object sender, NamedStyleCollectionEventArgs e);
}
