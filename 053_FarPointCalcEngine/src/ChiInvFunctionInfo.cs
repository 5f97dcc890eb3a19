/*
 * Implements CHIINV by numeric inversion. After checking the probability and the degrees of
 * freedom, it asks StatHelper.Inverse for the x whose chi-squared CDF equals one minus the
 * probability, then passes that x through CalcHelper.Result.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the value at which the right-tailed chi-squared distribution reaches a probability.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("ChiInv")]
    public class ChiInvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CHIINV";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 2;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 2;
            }
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            double df = Math.Truncate(v[1]);
            // The probability must lie in (0, 1], so 0 and anything above 1 give a Number error.
            // Degrees of freedom are truncated first, as in CHIDIST.
            if (v[0] <= 0 || v[0] > 1 || df < 1)
            {
                return CalcError.Number;
            }
            // The lambda works out to ChiCdf(x, df), and the target 1 - p turns a right-tail
            // probability into a CDF value. For p = 0.05 the search looks for the x with a CDF of
            // 0.95. The last two arguments are 0 and the larger of 1 and df.
            return CalcHelper.Result(StatHelper.Inverse(x => 1 - (1 - StatHelper.ChiCdf(x, df)), 1 - v[0], 0, Math.Max(1.0, df)));
        }
    }
}
