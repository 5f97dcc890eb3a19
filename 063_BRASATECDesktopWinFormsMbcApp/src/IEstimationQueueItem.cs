namespace BRASATEC.Desktop.WinForms.Mbc.App
{
    /// <summary>
    /// An entry of the estimation queue: which dependent variable it estimates, how, and where it
    /// stands.
    /// </summary>
    public interface IEstimationQueueItem
    {
        int VariableIndex { get; }

        EstimationType Type { get; }

        EstimationStatus Status { get; set; }

        /// <summary>
        /// Set when the user cancelled the run.
        /// </summary>
        bool Canceled { get; set; }
    }
}
