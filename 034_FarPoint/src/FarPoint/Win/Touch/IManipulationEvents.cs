namespace FarPoint.Win.Touch
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Implements the <see cref="IManipulationEvents"/> interface to enable SpreadSheet touch handling for Manipulation events.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public interface IManipulationEvents : ITouchEvents
    {
        /// <summary>
        /// Gets the manipulation modes.
        /// </summary>
        /// <returns>Returns <see cref="ManipulationModes"/> for the given control.</returns>
        ManipulationModes GetManipulationMode(Control originalSource);

        /// <summary>
        /// Called when manipulation starting event.
        /// </summary>
        void OnManipulationStarting(ManipulationStartingEventArgs e);

        /// <summary>
        /// Called when manipulation beginning event.
        /// </summary>
        void OnManipulationStarted(ManipulationStartedEventArgs e);
        
        /// <summary>
        /// Called when manipulation deltas are generated while contact with touch device continues.
        /// </summary>
        void OnManipulationDelta(ManipulationDeltaEventArgs e);

        /// <summary>
        /// Called when touch device contact is removed and manipulation behaviors continue.
        /// </summary>
        void OnManipulationInertiaStarting(ManipulationInertiaStartingEventArgs e);

        /// <summary>
        /// Called after a manipulation and any inertia have ended.
        /// </summary>
        void OnManipulationCompleted(ManipulationCompletedEventArgs e);
    }
}
