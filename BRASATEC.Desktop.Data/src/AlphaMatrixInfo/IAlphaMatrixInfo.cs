namespace BRASATEC.Desktop.Data.AlphaMatrixInfo
{
    /// <summary>
    /// The upper-level (alpha) settings of an HB model.
    /// </summary>
    public interface IAlphaMatrixInfo
    {
        AlphaMatrixType Type { get; }

        /// <summary>
        /// The covariate values of a respondent coded from its demographic values; a categorical
        /// covariate may give several coded values.
        /// </summary>
        double[] CodeCovariates(double[] demographics);
    }
}
