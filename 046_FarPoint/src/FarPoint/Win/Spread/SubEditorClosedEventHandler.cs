/*
 * Handler signature for sub-editor closed events, taking SubEditorClosedEventArgs.
 */
namespace FarPoint.Win.Spread
{
    public delegate void SubEditorClosedEventHandler(object sender, SubEditorClosedEventArgs e);
}
