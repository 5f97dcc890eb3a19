/*
 * Adds up binomial probabilities from zero successes upward and returns the first count at which
 * the running total reaches alpha.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the smallest number of successes for which the cumulative binomial distribution reaches alpha.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("CritBinom")]
    public class CritBinomFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CRITBINOM";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 3;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 3;
            }
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // The number of trials is truncated, so 6.7 counts as 6.
            double n = Math.Truncate(v[0]), p = v[1], alpha = v[2];
            // Any value outside the ranges n ≥ 0, 0 ≤ p ≤ 1 and 0 ≤ alpha ≤ 1 gives #NUM!.
            if (n < 0 || p < 0 || p > 1 || alpha < 0 || alpha > 1)
            {
                return CalcError.Number;
            }
            double sum = 0;
            for (int k = 0; k <= n; k++)
            {
                // BinomDistFunctionInfo.Probability supplies P(X = k), so sum is the cumulative
                // probability up to k.
                sum += BinomDistFunctionInfo.Probability(k, n, p);
                // The 1e-12 tolerance absorbs rounding in the sum. With n 6, p 0.5 and alpha 0.75
                // the totals are 1/64, 7/64, 22/64, 42/64 and then 57/64 ≈ 0.89, so the result is
                // 4.
                if (sum >= alpha - 1e-12)
                {
                    return (double)k;
                }
            }
            // If rounding keeps the total just below alpha after every k, the answer is n.
            return n;
        }
    }
}
