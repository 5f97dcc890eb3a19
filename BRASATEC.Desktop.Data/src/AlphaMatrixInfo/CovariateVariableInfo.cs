namespace BRASATEC.Desktop.Data.AlphaMatrixInfo
{
    /// <summary>
    /// Describes one covariate of an HB model.
    /// </summary>
    public class CovariateVariableInfo
    {
    }
}
