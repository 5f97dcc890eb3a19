/*
 * Disposable store of one fit value and one beta vector for each respondent and draw index pair.
 */
using System;

namespace BRASATEC.Analysis.HbReg.Engine
{
    internal interface ICumulativeDraws : IDisposable
    {
        void Get(int resp, int draw, ref double dFit, ref double[] adBeta);

        void Set(int resp, int draw, double dFit, double[] adBeta);
    }
}
