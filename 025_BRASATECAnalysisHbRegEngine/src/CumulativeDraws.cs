/*
 * Keeps every saved draw of each respondent in memory, in arrays sized once at creation: one fit
 * per respondent and draw, plus a beta vector. Set copies betas in and Get copies them out, so
 * callers keep their own buffers.
 */
using System;

namespace BRASATEC.Analysis.HbReg.Engine
{
    /// <summary>
    /// Holds every saved draw (fit and betas) of each respondent.
    /// </summary>
    internal static class CumulativeDraws
    {
        public static ICumulativeDraws Create(int iNumResps, int iNumDraws, int iNumBetas)
        {
            return new MemList(iNumResps, iNumDraws, iNumBetas);
        }

        private class MemList : ICumulativeDraws
        {
            private readonly double[,] aadFit;
            private readonly double[][][] aaadBeta;

            public MemList(int iNumResps, int iNumDraws, int iNumBetas)
            {
                aadFit = new double[iNumResps, iNumDraws];
                aaadBeta = new double[iNumResps][][];
                for (int i = 0; i < iNumResps; i++)
                {
                    // All rows are allocated up front: 500 respondents × 1000 draws × 10 betas is
                    // 5,000,000 doubles, about 40 MB.
                    aaadBeta[i] = new double[iNumDraws][];
                    for (int j = 0; j < iNumDraws; j++)
                        aaadBeta[i][j] = new double[iNumBetas];
                }
            }

            public void Get(int resp, int draw, ref double dFit, ref double[] adBeta)
            {
                dFit = aadFit[resp, draw];
                // The caller's array is filled, not replaced, so adBeta must hold at least
                // iNumBetas values.
                Array.Copy(aaadBeta[resp][draw], adBeta, aaadBeta[resp][draw].Length);
            }

            public void Set(int resp, int draw, double dFit, double[] adBeta)
            {
                aadFit[resp, draw] = dFit;
                // Only iNumBetas values are taken; extra entries in adBeta are ignored.
                Array.Copy(adBeta, aaadBeta[resp][draw], aaadBeta[resp][draw].Length);
            }

            public void Dispose()
            {
            }
        }
    }
}
