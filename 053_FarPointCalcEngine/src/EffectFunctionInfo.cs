/*
 * Computes EFFECT, the effective annual rate, from a nominal rate and a number of compounding
 * periods per year.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the effective annual interest rate from a nominal rate compounded a number of times a year.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Effect")]
    public class EffectFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "EFFECT";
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
            // Periods are truncated, so 4.8 counts as 4.
            double n = Math.Truncate(v[1]);
            // A rate of 0 or less, or fewer than one whole period, gives #NUM!.
            if (v[0] <= 0 || n < 1)
            {
                return CalcError.Number;
            }
            // For a rate of 0.05 and 4 periods: (1 + 0.0125)^4 - 1 ≈ 0.050945.
            return Math.Pow(1 + v[0] / n, n) - 1;
        }
    }
}
