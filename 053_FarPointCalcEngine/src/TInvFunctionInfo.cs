/*
 * Works out TINV: it reads a two-tailed probability and the degrees of freedom. It checks them,
 * turns the probability into a one-sided cumulative level and searches for the t at which
 * StatHelper.TCdf reaches that level.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the t value at which the two-tailed Student t distribution reaches a probability.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("TInv")]
    public class TInvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TINV";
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
            // The probability must lie in (0, 1], and the truncated degrees of freedom must be at
            // least 1.
            if (v[0] <= 0 || v[0] > 1 || df < 1)
            {
                return CalcError.Number;
            }
            // This turns the two-tailed probability into the one-sided cumulative level. Example:
            // 0.05 becomes 0.975.
            double p = 1 - v[0] / 2;
            // StatHelper.Inverse gets the t cumulative function for this df and the target level
            // p, and CalcHelper.Result wraps what it returns.
            return CalcHelper.Result(StatHelper.Inverse(t => StatHelper.TCdf(t, df), p, 0, 1));
        }
    }
}
