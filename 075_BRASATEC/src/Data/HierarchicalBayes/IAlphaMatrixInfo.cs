/*
 * Declares the settings an alpha matrix exposes: its type, custom prior means and variance matrix,
 * and the covariate list. It also declares a member that turns an array of raw variable values
 * into a coded double array.
 */
using System.Collections.Generic;

namespace BRASATEC.Data.HierarchicalBayes
{
    public interface IAlphaMatrixInfo
    {
        // Defines the type of the alpha matrix
        AlphaMatrixTypes GetAlphaMatrixType();
        AlphaMatrixTypes GetAlphaMatrixType(ref AlphaMatrixTypes enumDefault);
        /// <summary>
        /// Every setter here returns bool, which callers can check, but the interface itself does
        /// not say what a false result means.
        /// </summary>
        bool SetAlphaMatrixType(AlphaMatrixTypes enumType);

        // For custom prior mean prior and prior variances.
        double[] GetCustomPriorAlphaMeans();
        bool SetCustomPriorAlphaMeans(double[] means);
        double[,] GetCustomPriorAlphaVariances();
        bool SetCustomPriorAlphaVariances(double[,] variances);

        // Covariates
        int NumCovariates { get; }
        IEnumerable<CovariateVariableInfo> GetCovariates();
        bool SetCovariates(IEnumerable<CovariateVariableInfo> covariates);
        bool SetCovariate(int iIdx, bool bInclude, string strLabel, CovariateTypes enumType, int iNumCategories);

        int NumCodedCovariates { get; }
        double[] CodeCovariates( double[] adVariables );
    }
}
