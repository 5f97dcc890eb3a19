namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines an event that occurs when the model is about to change.
    /// </summary>
    public interface ISheetSpanModelChangingEventSupport : ISheetSpanModel
    {
        /// <summary>
        /// Occurs when the model is about to change.
        /// </summary>
        event SheetSpanModelChangingEventHandler Changing;
    }
}
