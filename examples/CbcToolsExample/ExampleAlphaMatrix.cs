/*
 * Keeps the example study's alpha matrix settings in fields and serves them through
 * IAlphaMatrixInfo. Getters return the stored array or list itself, and setters replace it and
 * always report success. NumCodedCovariates and CodeCovariates walk the covariate list in the same
 * order and skip the same unused entries, so a coded row is as long as the count says.
 */
using System.Collections.Generic;
using System.Linq;

using BRASATEC.Data.HierarchicalBayes;

namespace CbcToolsExample
{
    /// <summary>
    /// The example study's alpha matrix settings: the default prior, three parameters, and the
    /// covariates Age (continuous) and Region (three categories), neither used at first.
    /// </summary>
    public class ExampleAlphaMatrix : IAlphaMatrixInfo
    {
        private AlphaMatrixTypes enumType = AlphaMatrixTypes.Default;
        /// <summary>
        /// Three prior means, all zero, sized like the 3×3 identity variance matrix below for the
        /// three parameters.
        /// </summary>
        private double[] adMeans = new double[3];
        private double[,] aadVariances = { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
        private List<CovariateVariableInfo> lstCovariates = new List<CovariateVariableInfo>
        {
            new CovariateVariableInfo { Label = "Age", Type = CovariateTypes.Continuous },
            new CovariateVariableInfo { Label = "Region", Type = CovariateTypes.Categorical, NumCategories = 3 }
        };

        public AlphaMatrixTypes GetAlphaMatrixType() { return enumType; }
        public AlphaMatrixTypes GetAlphaMatrixType(ref AlphaMatrixTypes enumDefault) { return enumType; }
        public bool SetAlphaMatrixType(AlphaMatrixTypes enumType) { this.enumType = enumType; return true; }

        public double[] GetCustomPriorAlphaMeans() { return adMeans; }
        public bool SetCustomPriorAlphaMeans(double[] means) { adMeans = means; return true; }
        public double[,] GetCustomPriorAlphaVariances() { return aadVariances; }
        public bool SetCustomPriorAlphaVariances(double[,] variances) { aadVariances = variances; return true; }

        public int NumCovariates { get { return lstCovariates.Count; } }
        public IEnumerable<CovariateVariableInfo> GetCovariates() { return lstCovariates; }
        /// <summary>
        /// ToList copies the sequence into a new list, so later changes to the caller's collection
        /// are not seen here.
        /// </summary>
        public bool SetCovariates(IEnumerable<CovariateVariableInfo> covariates) { lstCovariates = covariates.ToList(); return true; }

        public bool SetCovariate(int iIdx, bool bInclude, string strLabel, CovariateTypes enumType, int iNumCategories)
        {
            // Replaces an existing entry only: an index outside the list throws from the List
            // indexer instead of adding one.
            lstCovariates[iIdx] = new CovariateVariableInfo { Include = bInclude, Label = strLabel, Type = enumType, NumCategories = iNumCategories };
            return true;
        }

        /// <summary>
        /// The intercept, then each used covariate: a continuous one as its value, a categorical
        /// one as indicators of categories 1 to k-1.
        /// </summary>
        public int NumCodedCovariates
        {
            // With Age and Region both used: 1 + 1 + (3 − 1) = 4 coded columns.
            get { return 1 + lstCovariates.Where(c => c.Include).Sum(c => c.Type == CovariateTypes.Categorical ? c.NumCategories - 1 : 1); }
        }

        /// <summary>
        /// adVariables holds one raw value per covariate in list order, unused ones included, and
        /// the output starts with the intercept 1. Age 35 and Region 2, both used, give [1, 35, 0,
        /// 1]; Region 0 gives [1, 35, 0, 0], so category 0 has no column of its own.
        /// </summary>
        public double[] CodeCovariates(double[] adVariables)
        {
            List<double> lstCoded = new List<double> { 1.0 };
            for (int i = 0; i < lstCovariates.Count; i++)
            {
                if (!lstCovariates[i].Include) continue;
                if (lstCovariates[i].Type == CovariateTypes.Categorical)
                    for (int iCategory = 1; iCategory < lstCovariates[i].NumCategories; iCategory++) lstCoded.Add(adVariables[i] == iCategory ? 1.0 : 0.0);
                else
                    lstCoded.Add(adVariables[i]);
            }
            return lstCoded.ToArray();
        }
    }
}
