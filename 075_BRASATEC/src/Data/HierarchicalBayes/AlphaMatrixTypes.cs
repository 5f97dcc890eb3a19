namespace BRASATEC.Data.HierarchicalBayes
{
    /// <summary>
    /// How the upper level (alpha) of a hierarchical Bayes estimation is formed: the default prior,
    /// a custom prior of means and variances, covariates, or none of these.
    /// </summary>
    public enum AlphaMatrixTypes
    {
        Default,
        CustomPrior,
        Covariates,
        None
    }
}
