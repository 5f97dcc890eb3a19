namespace BRASATEC.Analysis.LegacyHb
{
    /// <summary>
    /// The state of each respondent during an HB run: the log-likelihood of its current betas,
    /// its covariate row and the betas themselves.
    /// </summary>
    public interface ICurrentBetas
    {
        /// <summary>
        /// Copies the respondent's covariates and betas into the arrays given.
        /// </summary>
        void Get(int resp, ref double[] adZ, ref double[] adBeta);

        void Get(int resp, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta);

        /// <summary>
        /// Stores copies of the arrays, so the caller may reuse them.
        /// </summary>
        void Set(int resp, double dLogLikelihood, double[] adZ, double[] adBeta);
    }
}
