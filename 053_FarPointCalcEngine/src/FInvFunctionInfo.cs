/*
 * Inverts the right-tailed F distribution for FINV. StatHelper.Inverse searches for the x whose
 * left-tail FCdf equals 1 minus the given probability.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the value at which the right-tailed F distribution reaches a probability.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("FInv")]
    public class FInvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FINV";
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
            // Degrees of freedom are truncated toward zero, as in FDIST.
            double d1 = Math.Truncate(v[1]), d2 = Math.Truncate(v[2]);
            // The probability must lie in (0, 1]; a probability of 1 targets a left-tail value of
            // 0.
            if (v[0] <= 0 || v[0] > 1 || d1 < 1 || d2 < 1)
            {
                return CalcError.Number;
            }
            // For a probability of 0.05 the search targets FCdf = 0.95. CalcHelper.Result turns
            // the raw answer into the returned value.
            return CalcHelper.Result(StatHelper.Inverse(x => StatHelper.FCdf(x, d1, d2), 1 - v[0], 0, 1));
        }
    }
}
