/*
 * Row selector states; None is 0 and Editing, at 4, is the last.
 */
namespace FarPoint.Win.Spread
{
    public enum RowSelectorState
    {
        None,
        Unused,
        Active,
        Disabled,
        Editing
    }
}
