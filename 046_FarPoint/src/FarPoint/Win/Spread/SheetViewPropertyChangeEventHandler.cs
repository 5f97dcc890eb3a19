/*
 * Handler signature for sheet view property changes, taking SheetViewPropertyChangeEventArgs.
 */
namespace FarPoint.Win.Spread
{
    public delegate void SheetViewPropertyChangeEventHandler(object sender, SheetViewPropertyChangeEventArgs e);
}
