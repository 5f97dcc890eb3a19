namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Collections.Generic;

    using BRASATEC.Desktop.Application.Abstractions;
    using BRASATEC.Desktop.Legacy.Progress;

    /// <summary>
    /// The status bar of the application: a message, the progress of a long run with its cancel
    /// button, and the result of the project error check. It may be used from any thread.
    /// </summary>
    public interface IAdvancedStatus : IStatus, IProgressMeter
    {
        void SetMessage(string message);

        /// <summary>
        /// Shows the idle message again.
        /// </summary>
        void RestoreDefaultMessage();

        void SetShowErrors(ErrorDisplayStatus status, IEnumerable<ErrorQueryResult> errors = null);
    }
}
