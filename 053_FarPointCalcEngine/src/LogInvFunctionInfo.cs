/*
 * Implements LOGINV by reading three numbers by position and checking them. The standard normal
 * quantile from StatHelper.NormSInv is then scaled and shifted and finally exponentiated.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the inverse of the cumulative lognormal distribution.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("LogInv")]
    public class LogInvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "LOGINV";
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
            // The probability in v[0] must lie strictly between 0 and 1, where the normal quantile
            // is finite, and the standard deviation in v[2] must be positive; otherwise #NUM! is
            // returned.
            if (v[0] <= 0 || v[0] >= 1 || v[2] <= 0)
            {
                return CalcError.Number;
            }
            // The result is exp(v[1] + v[2] * z): with v = {0.5, 0, 1}, z is 0 and the result is
            // e^0 = 1.
            return Math.Exp(v[1] + v[2] * StatHelper.NormSInv(v[0]));
        }
    }
}
