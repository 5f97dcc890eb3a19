namespace BRASATEC.Desktop.WinForms.Application
{
    /// <summary>
    /// The state of the project error check shown in the status bar.
    /// </summary>
    public enum ErrorDisplayStatus
    {
        /// <summary>
        /// No result yet: a project is being loaded or closed.
        /// </summary>
        StartTrapping,

        /// <summary>
        /// The check is running.
        /// </summary>
        Working,

        /// <summary>
        /// The errors shown are those of the last check.
        /// </summary>
        Current
    }
}
