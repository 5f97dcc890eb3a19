namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines an event that occurs when a row/column is going to be changed.
    /// </summary>
    public interface INotifySheetAxisModelChanging
    {
        /// <summary>
        /// Occurs when a row/column is (about) to change.
        /// </summary>
        event SheetAxisModelChangingEventHandler Changing;
    }
}
