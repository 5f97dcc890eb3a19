/*
 * Computes the half-width z·σ/√n of a normal confidence interval, rejecting values outside the
 * allowed ranges with #NUM!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the half-width of the confidence interval for a population mean, from alpha, the standard deviation and the sample size.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Confidence")]
    public class ConfidenceFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CONFIDENCE";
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
            // The sample size is truncated, so 10.9 counts as 10.
            double n = Math.Truncate(v[2]);
            // alpha must lie strictly between 0 and 1, the standard deviation must be positive,
            // and the truncated size must be at least 1.
            if (v[0] <= 0 || v[0] >= 1 || v[1] <= 0 || n < 1)
            {
                return CalcError.Number;
            }
            // NormSInv(alpha/2) is negative for alpha below 1, so the minus sign makes the width
            // positive. With alpha 0.05, σ 2.5 and n 50 this gives 1.96·2.5/√50 ≈ 0.693.
            return -StatHelper.NormSInv(v[0] / 2) * v[1] / Math.Sqrt(n);
        }
    }
}
