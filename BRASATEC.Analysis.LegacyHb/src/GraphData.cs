namespace BRASATEC.Analysis.LegacyHb
{
    using System.ComponentModel;

    /// <summary>
    /// What the HB progress graph plots at each graphed iteration.
    /// </summary>
    public enum GraphData
    {
        /// <summary>
        /// The mean of the respondents' current (constrained) betas.
        /// </summary>
        [Description("Population mean")]
        PopulationMean,

        /// <summary>
        /// An exponential moving average (0.99 / 0.01) of that mean, which is smoother.
        /// </summary>
        [Description("Moving average of the population mean")]
        PopulationEMA
    }
}
