namespace BRASATEC.Desktop.WinForms.Mbc.App
{
    using System.Drawing;

    /// <summary>
    /// What the estimation view shows of a queue entry while and after it runs: the logit report,
    /// or the HB statistics, current utilities and convergence graph.
    /// </summary>
    public interface IEstimationQueueReport
    {
        EstimationType Type { get; }

        /// <summary>
        /// The label of the model (its dependent variable).
        /// </summary>
        string Model { get; }

        string LogitReport { get; }

        string HBStatistics { get; }

        string[] HBUtilityLabels { get; }

        double[] HBUtilities { get; }

        /// <summary>
        /// True once after the utility labels changed, so the display is built anew.
        /// </summary>
        bool ResetDisplay { get; }

        /// <summary>
        /// The HB convergence graph drawn at the size; null when there is nothing new to draw.
        /// </summary>
        Bitmap GetHBGraph(Size size);
    }
}
