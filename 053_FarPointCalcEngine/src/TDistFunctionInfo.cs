/*
 * Works out TDIST: it reads x, the degrees of freedom and the tail count as numbers, and returns
 * the first conversion error. Bad values give #NUM!. The result is the upper tail area from
 * StatHelper.TCdf, doubled for two tails.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the Student t distribution: the probability beyond x in one or both tails.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("TDist")]
    public class TDistFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TDIST";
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
            // Degrees of freedom are truncated, so 2.9 counts as 2. The tail count is truncated by
            // the int cast.
            double df = Math.Truncate(v[1]);
            int tails = (int)v[2];
            if (v[0] < 0 || df < 1 || tails != 1 && tails != 2)
            {
                return CalcError.Number;
            }
            // Example: if TCdf gives 0.95, one tail returns 0.05 and two tails return 0.10.
            // Negative x is rejected above, so the upper tail is always the one measured.
            double upper = 1 - StatHelper.TCdf(v[0], df);
            return tails == 1 ? upper : 2 * upper;
        }
    }
}
