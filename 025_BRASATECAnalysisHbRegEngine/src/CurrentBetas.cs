/*
 * Keeps one fit value, one covariate vector and one beta vector per respondent in memory, with
 * sizes fixed when Create is called. Set copies the caller's arrays into the stored rows, and Get
 * copies the stored rows back into arrays the caller supplies, so the store and its callers never
 * share an array. Dispose has nothing to release.
 */
using System;

namespace BRASATEC.Analysis.HbReg.Engine
{
    /// <summary>
    /// Holds each respondent's current fit, covariates and betas during a run.
    /// </summary>
    internal static class CurrentBetas
    {
        public static ICurrentBetas Create(int iNumResps, int iNumCovariates, int iNumBetas)
        {
            return new MemList(iNumResps, iNumCovariates, iNumBetas);
        }

        private class MemList : ICurrentBetas
        {
            private readonly double[] adFit;
            private readonly double[][] aadZ;
            private readonly double[][] aadBeta;

            public MemList(int iNumResps, int iNumCovariates, int iNumBetas)
            {
                adFit = new double[iNumResps];
                aadZ = new double[iNumResps][];
                aadBeta = new double[iNumResps][];
                // Every row is allocated up front and starts zero-filled, so Get on a respondent
                // never Set returns zeros.
                for (int i = 0; i < iNumResps; i++)
                {
                    aadZ[i] = new double[iNumCovariates];
                    aadBeta[i] = new double[iNumBetas];
                }
            }

            public void Get(int idx, ref double dFit, ref double[] adZ, ref double[] adBeta)
            {
                dFit = adFit[idx];
                Get(idx, ref adZ, ref adBeta);
            }

            /// <summary>
            /// The ref arrays are filled in place, not replaced. They must be at least as long as
            /// the stored rows, or Array.Copy throws ArgumentException.
            /// </summary>
            public void Get(int idx, ref double[] adZ, ref double[] adBeta)
            {
                Array.Copy(aadZ[idx], adZ, aadZ[idx].Length);
                Array.Copy(aadBeta[idx], adBeta, aadBeta[idx].Length);
            }

            /// <summary>
            /// Only the stored row length is copied, so longer source arrays are allowed and their
            /// extra elements are ignored.
            /// </summary>
            public void Set(int idx, double dFit, double[] adZ, double[] adBeta)
            {
                adFit[idx] = dFit;
                Array.Copy(adZ, aadZ[idx], aadZ[idx].Length);
                Array.Copy(adBeta, aadBeta[idx], aadBeta[idx].Length);
            }

            public void Dispose()
            {
            }
        }
    }
}
