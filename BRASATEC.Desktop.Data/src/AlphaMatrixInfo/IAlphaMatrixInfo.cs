namespace BRASATEC.Desktop.Data.AlphaMatrixInfo
{
    using System.Collections.Generic;

    /// <summary>
    /// The upper-level (alpha) settings of an HB model.
    /// </summary>
    public interface IAlphaMatrixInfo
    {
        AlphaMatrixType Type { get; set; }

        /// <summary>
        /// The type a new model starts with.
        /// </summary>
        AlphaMatrixType DefaultType { get; }

        /// <summary>
        /// One entry per demographic variable, in file order, each marked whether it is used.
        /// </summary>
        IEnumerable<CovariateVariableInfo> CovariateInfo { get; set; }

        int NumCovariates { get; }

        /// <summary>
        /// The number of coded covariate values, the intercept included.
        /// </summary>
        int NumCodedCovariates { get; }

        /// <summary>
        /// The covariate values of a respondent coded from its demographic values; a categorical
        /// covariate may give several coded values.
        /// </summary>
        double[] CodeCovariates(double[] demographics);
    }
}
