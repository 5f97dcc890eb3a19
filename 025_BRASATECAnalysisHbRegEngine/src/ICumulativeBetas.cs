/*
 * Disposable per-index accumulator: Add takes a fit and a beta vector, with an optional initialize
 * flag, and GetAverage fills a fit and two arrays by ref.
 */
using System;

namespace BRASATEC.Analysis.HbReg.Engine
{
    internal interface ICumulativeBetas : IDisposable
    {
        void GetAverage(int idx, ref double dFit, ref double[] adBeta, ref double[] adBetaSquared);

        void Add(int idx, double dFit, double[] adBeta, bool bInitialize = false);
    }
}
