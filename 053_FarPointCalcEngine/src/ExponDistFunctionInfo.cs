/*
 * Gives EXPONDIST from x, a rate lambda and a cumulative flag. The numbers and the flag are
 * converted separately, and range checks come only after both conversions.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the exponential distribution (cumulative, or its density) for a rate lambda.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("ExponDist")]
    public class ExponDistFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "EXPONDIST";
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
            // Holds x and lambda; the third argument is a boolean read by TryBool below.
            double[] v = { 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            bool cumulative = false;
            error = CalcHelper.TryBool(args[2], out cumulative);
            if (error != null)
            {
                return error;
            }
            // Checked after both conversions, so a conversion error takes precedence. An x of 0 is
            // allowed, but lambda must be positive.
            if (v[0] < 0 || v[1] <= 0)
            {
                return CalcError.Number;
            }
            // For x = 1 and lambda = 2, the cumulative result is 1 - e^-2 ≈ 0.8647 and the density
            // is 2e^-2 ≈ 0.2707.
            return cumulative ? 1 - Math.Exp(-v[1] * v[0]) : v[1] * Math.Exp(-v[1] * v[0]);
        }
    }
}
