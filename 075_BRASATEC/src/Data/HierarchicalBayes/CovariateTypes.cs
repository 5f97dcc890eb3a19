namespace BRASATEC.Data.HierarchicalBayes
{
    /// <summary>
    /// How a covariate is coded: a continuous one as its value, a categorical one by its categories.
    /// </summary>
    public enum CovariateTypes
    {
        Continuous,
        Categorical
    }
}
