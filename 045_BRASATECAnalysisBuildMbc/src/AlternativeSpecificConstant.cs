namespace BRASATEC.Analysis.Build.Mbc
{
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using BRASATEC.Extensions.Core;

    /// <summary>
    /// Helper class for generating X matrix for alternative-specific constant variables
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class AlternativeSpecificConstant
    {
        /// <summary>
        /// Generates an X matrix that denotes which alternative is being tested
        /// </summary>
        /// <param name="iNumCategories">Total category count from the choice variable</param>
        /// <param name="iOffstate">Offstate index</param>
        /// <returns>X-data matrix</returns>
        public static double[][] Code(int iNumCategories, int iOffstate)
        {
            // One row per category, one column per non-baseline category; cells not set below stay
            // zero, so the baseline row is all zeros. Example: 3 categories with offstate 1 gives
            // rows [1,0], [0,0], [0,1].
            var adXMatrix = MatrixExtensions.AllocateMatrix<double>(iNumCategories, iNumCategories - 1);

            // An offstate of -1 makes category 0 the baseline. Any other value outside
            // 0..iNumCategories-1 matches no category, so the loop would write past the last
            // column.
            if (iOffstate != -1)
            {
                var iCol = 0;
                for (var iCat = 0; iCat < iNumCategories; iCat++)
                {
                    if (iCat != iOffstate)
                    {
                        // Columns are handed out in category order, skipping the offstate, so
                        // column order matches the titles from CreateVariableList.
                        adXMatrix[iCat][iCol++] = 1;
                    }
                }
            }
            else
            {
                for (var iCat = 1; iCat < iNumCategories; iCat++)
                {
                    adXMatrix[iCat][iCat - 1] = 1;
                }
            }

            return adXMatrix;
        }

        /// <summary>
        /// Generates the list of (ASC) variable titles that are needed to code aded alternative specific constants
        /// </summary>
        /// <param name="iNumCategories">Total category count from the choice variable</param>
        /// <param name="iOffstate">Offstate index</param>
        /// <param name="astrLabels">Label array for each unique category in the choice variable</param>
        /// <returns>An enumerable of string variable titles to use for new variables</returns>
        public static IEnumerable<string> CreateVariableList(int iNumCategories, int iOffstate, string[] astrLabels)
        {
            var varcoVariables = new List<string>();

            // Must skip the same category as Code so each title lines up with its matrix column.
            if (iOffstate != -1)
            {
                for (var iCat = 0; iCat < iNumCategories; iCat++)
                {
                    if (iCat != iOffstate)
                    {
                        // astrLabels needs at least iNumCategories entries, indexed by category.
                        varcoVariables.Add(string.Format("ASC ({0})", astrLabels[iCat]));
                    }
                }
            }
            else
            {
                for (var iCat = 1; iCat < iNumCategories; iCat++)
                {
                    varcoVariables.Add(string.Format("ASC ({0})", astrLabels[iCat]));
                }
            }

            return varcoVariables;
        }
    }
}
