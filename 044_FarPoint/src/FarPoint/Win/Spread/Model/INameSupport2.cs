namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Define the settings for cells inside the sheet model.
    /// </summary>
    public interface INameSupport2 : INameSupport
    {
        /// <summary>
        /// Occurs before the name of the sheet has been changed.
        /// </summary>
        event PropertyChangingEventHandler NameChanging;
    }
}
