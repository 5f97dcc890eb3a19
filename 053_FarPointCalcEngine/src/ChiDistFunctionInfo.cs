/*
 * Implements CHIDIST. It reads two numeric arguments, checks them, and returns the right tail as
 * one minus the chi-squared cumulative probability from StatHelper.ChiCdf.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the right-tailed probability of the chi-squared distribution.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("ChiDist")]
    public class ChiDistFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CHIDIST";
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
            // When an argument can't be read as a number, GetNumbers returns a CalcError, and that
            // error becomes the function's result.
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // Degrees of freedom are truncated, so 2.9 counts as 2. A negative x, or a df below 1
            // after truncation, gives a Number error.
            double df = Math.Truncate(v[1]);
            if (v[0] < 0 || df < 1)
            {
                return CalcError.Number;
            }
            // The right tail is the complement of the cumulative value: a CDF of 0.95 gives 0.05.
            return 1 - StatHelper.ChiCdf(v[0], df);
        }
    }
}
