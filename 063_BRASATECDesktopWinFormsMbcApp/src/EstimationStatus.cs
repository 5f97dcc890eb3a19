namespace BRASATEC.Desktop.WinForms.Mbc.App
{
    /// <summary>
    /// Where an entry of the estimation queue stands.
    /// </summary>
    public enum EstimationStatus
    {
        /// <summary>
        /// Not queued; it can be started.
        /// </summary>
        Available,

        /// <summary>
        /// Waiting for its turn in the estimation thread pool.
        /// </summary>
        Queued,

        Estimating
    }
}
