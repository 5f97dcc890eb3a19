/*
 * Handler signature for sub-editor opening events, taking SubEditorOpeningEventArgs.
 */
namespace FarPoint.Win.Spread
{
    public delegate void SubEditorOpeningEventHandler(object sender, SubEditorOpeningEventArgs e);
}
