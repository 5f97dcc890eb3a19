namespace BRASATEC.Desktop.Data.AlphaMatrixInfo
{
    /// <summary>
    /// How the upper level of an HB model is formed.
    /// </summary>
    public enum AlphaMatrixType
    {
        /// <summary>
        /// A single population mean.
        /// </summary>
        Default,

        /// <summary>
        /// The mean depends on the respondent's covariates.
        /// </summary>
        Covariates
    }
}
