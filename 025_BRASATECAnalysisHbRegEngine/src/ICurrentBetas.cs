/*
 * Disposable per-index store of a fit value and two arrays; the second Get overload returns only
 * the arrays and leaves out the fit.
 */
using System;

namespace BRASATEC.Analysis.HbReg.Engine
{
    internal interface ICurrentBetas : IDisposable
    {
        void Get(int idx, ref double dFit, ref double[] adZ, ref double[] adBeta);

        void Get(int idx, ref double[] adZ, ref double[] adBeta);

        void Set(int idx, double dFit, double[] adZ, double[] adBeta);
    }
}
