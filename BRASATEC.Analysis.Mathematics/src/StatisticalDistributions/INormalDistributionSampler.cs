namespace BRASATEC.Analysis.Mathematics.StatisticalDistributions
{
    /// <summary>
    /// Source of standard normal and multivariate normal draws.
    /// </summary>
    public interface INormalDistributionSampler
    {
        /// <summary>
        /// One draw from N(0, 1).
        /// </summary>
        double DrawNormal();

        /// <summary>
        /// Fills result with a draw from N(0, L * L'), L being the lower Cholesky factor given.
        /// </summary>
        void DrawNormalVector(double[,] cholesky, ref double[] result);

        /// <summary>
        /// Fills result with a draw from N(mean, L * L').
        /// </summary>
        void DrawNormalVector(double[] mean, double[,] cholesky, ref double[] result);

        /// <summary>
        /// As DrawNormalVector with the lower Cholesky factor held as a jagged array.
        /// </summary>
        void DrawNormalVector(double[][] cholesky, ref double[] result);

        void DrawNormalVector(double[] mean, double[][] cholesky, ref double[] result);
    }
}
