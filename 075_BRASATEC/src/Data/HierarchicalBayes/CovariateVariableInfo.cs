namespace BRASATEC.Data.HierarchicalBayes
{
    /// <summary>
    /// One covariate of the alpha matrix: its label, whether it is used, its type and, for a
    /// categorical one, its number of categories.
    /// </summary>
    public class CovariateVariableInfo
    {
        public bool Include { get; set; }
        public string Label { get; set; }
        public CovariateTypes Type { get; set; }
        public int NumCategories { get; set; }
    }
}
