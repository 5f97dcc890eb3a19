/*
 * Creates in-memory state for each respondent of an HB run: a log-likelihood, a covariate vector
 * and a beta vector, all zero at the start. Set copies the caller's arrays into the stored rows
 * and Get copies them back out. This lets callers reuse their buffers, and the stored rows are
 * never exposed.
 */
namespace BRASATEC.Analysis.LegacyHb
{
    using System;

    public static class CurrentBetas
    {
        /// <summary>
        /// Current betas for iNumResps respondents with iNumCovariates covariates and iNumBetas
        /// betas each, all starting at zero.
        /// </summary>
        public static ICurrentBetas Create(int iNumResps, int iNumCovariates, int iNumBetas)
        {
            return new MemList(iNumResps, iNumCovariates, iNumBetas);
        }

        private class MemList : ICurrentBetas
        {
            private readonly double[] adLogLikelihood;
            private readonly double[][] aadZ;
            private readonly double[][] aadBeta;

            public MemList(int iNumResps, int iNumCovariates, int iNumBetas)
            {
                adLogLikelihood = new double[iNumResps];
                aadZ = new double[iNumResps][];
                aadBeta = new double[iNumResps][];
                for (int i = 0; i < iNumResps; i++)
                {
                    // Each row is sized once here, and Get and Set copy exactly this many
                    // elements. Caller arrays must be at least this long, and Get leaves any extra
                    // elements of a longer array untouched.
                    aadZ[i] = new double[iNumCovariates];
                    aadBeta[i] = new double[iNumBetas];
                }
            }

            public void Get(int resp, ref double[] adZ, ref double[] adBeta)
            {
                Array.Copy(aadZ[resp], adZ, aadZ[resp].Length);
                Array.Copy(aadBeta[resp], adBeta, aadBeta[resp].Length);
            }

            public void Get(int resp, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta)
            {
                // Fills the log-likelihood and then reuses the three-argument overload for the
                // arrays.
                dLogLikelihood = adLogLikelihood[resp];
                Get(resp, ref adZ, ref adBeta);
            }

            public void Set(int resp, double dLogLikelihood, double[] adZ, double[] adBeta)
            {
                adLogLikelihood[resp] = dLogLikelihood;
                Array.Copy(adZ, aadZ[resp], aadZ[resp].Length);
                Array.Copy(adBeta, aadBeta[resp], aadBeta[resp].Length);
            }
        }
    }
}
