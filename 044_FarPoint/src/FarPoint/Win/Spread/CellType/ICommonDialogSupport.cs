namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Common dialog support.
    /// </summary>
    public interface ICommonDialogSupport
    {
        /// <summary>
        /// Get a value indicating if the dialog is showing.
        /// </summary>
        bool DialogShowing { get; }

    }
}
