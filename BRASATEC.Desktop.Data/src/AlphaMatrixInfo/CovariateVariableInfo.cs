namespace BRASATEC.Desktop.Data.AlphaMatrixInfo
{
    using BRASATEC.Data.Abstractions;

    /// <summary>
    /// Describes one covariate of an HB model: a demographic variable, whether the model uses it,
    /// and how it is coded (a categorical one by its number of categories).
    /// </summary>
    public class CovariateVariableInfo
    {
        public string Label { get; set; }

        public bool Include { get; set; }

        public VariableType Type { get; set; }

        public int CategoryCount { get; set; }
    }
}
