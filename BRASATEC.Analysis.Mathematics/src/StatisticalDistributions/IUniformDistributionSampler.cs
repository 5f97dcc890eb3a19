namespace BRASATEC.Analysis.Mathematics.StatisticalDistributions
{
    /// <summary>
    /// Source of uniformly distributed random numbers.
    /// </summary>
    public interface IUniformDistributionSampler
    {
        /// <summary>
        /// Restarts the sequence; the same seed gives the same numbers.
        /// </summary>
        void Seed(int seed);

        /// <summary>
        /// A number drawn uniformly from [0, max).
        /// </summary>
        double NextDouble(double max);
    }
}
