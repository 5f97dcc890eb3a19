using System;

namespace BRASATEC.Analysis.HbReg.Engine
{
    /// <summary>
    /// Keeps, per respondent, the running sums of the fit, the betas and their squares over the
    /// saved draws, so their means can be read without storing every draw.
    /// </summary>
    internal static class CumulativeBetas
    {
        public static ICumulativeBetas Create(int iNumResps, int iNumBetas)
        {
            return new MemList(iNumResps, iNumBetas);
        }

        private class MemList : ICumulativeBetas
        {
            private readonly double[] adSumFit;
            private readonly double[][] aadSumBeta;
            private readonly double[][] aadSumBetaSquared;
            private readonly int[] aiCount;
            private readonly bool[] abInitialOnly;

            public MemList(int iNumResps, int iNumBetas)
            {
                adSumFit = new double[iNumResps];
                aadSumBeta = new double[iNumResps][];
                aadSumBetaSquared = new double[iNumResps][];
                aiCount = new int[iNumResps];
                abInitialOnly = new bool[iNumResps];
                for (int i = 0; i < iNumResps; i++)
                {
                    aadSumBeta[i] = new double[iNumBetas];
                    aadSumBetaSquared[i] = new double[iNumBetas];
                }
            }

            /// <summary>
            /// The means so far; before any draw is added they are those of the starting value.
            /// </summary>
            public void GetAverage(int idx, ref double dFit, ref double[] adBeta, ref double[] adBetaSquared)
            {
                int count = Math.Max(1, aiCount[idx]);
                dFit = adSumFit[idx] / count;
                for (int i = 0; i < aadSumBeta[idx].Length; i++)
                {
                    adBeta[i] = aadSumBeta[idx][i] / count;
                    adBetaSquared[i] = aadSumBetaSquared[idx][i] / count;
                }
            }

            /// <summary>
            /// Adds a saved draw. With bInitialize the sums restart at this value, which stands
            /// only until the first saved draw replaces it.
            /// </summary>
            public void Add(int idx, double dFit, double[] adBeta, bool bInitialize = false)
            {
                if (bInitialize || abInitialOnly[idx])
                {
                    adSumFit[idx] = 0;
                    Array.Clear(aadSumBeta[idx], 0, aadSumBeta[idx].Length);
                    Array.Clear(aadSumBetaSquared[idx], 0, aadSumBetaSquared[idx].Length);
                    aiCount[idx] = 0;
                }

                abInitialOnly[idx] = bInitialize;
                adSumFit[idx] += dFit;
                for (int i = 0; i < adBeta.Length; i++)
                {
                    aadSumBeta[idx][i] += adBeta[i];
                    aadSumBetaSquared[idx][i] += adBeta[i] * adBeta[i];
                }

                aiCount[idx] = bInitialize ? 0 : aiCount[idx] + 1;
            }

            public void Dispose()
            {
            }
        }
    }
}
