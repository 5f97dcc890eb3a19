namespace BRASATEC.Desktop.Data.PriorCovarianceMatrixInfo
{
    /// <summary>
    /// Holds the prior covariance matrix, sized by the variable count.
    /// </summary>
    public interface IPriorCovarianceMatrixInfo
    {
        int GetNumVariables();
        bool SetNumVariables(int iNumVariables);

        // A symmetric positive semidefinite matrix with dimension equal to the number of variables.
        double[,] GetPriorCovarianceMatrix();
        /// <summary>
        /// Matrix dimensions are expected to equal GetNumVariables().
        /// </summary>
        bool SetPriorCovarianceMatrix(double[,] matrix);
    }
}
