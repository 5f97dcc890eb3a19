/*
 * Inverts the normal distribution by shifting and scaling StatHelper's standard normal quantile by
 * the given mean and standard deviation.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the value at which the normal distribution with a mean and standard deviation reaches a probability.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("NormInv")]
    public class NormInvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "NORMINV";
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
            // The probability must lie strictly between 0 and 1 and the deviation must be
            // positive, else #NUM!.
            if (v[0] <= 0 || v[0] >= 1 || v[2] <= 0)
            {
                return CalcError.Number;
            }
            // The result is mean + sd·NormSInv(p), so mean 10, sd 2 and the probability where the
            // standard quantile is 1 give 12.
            return v[1] + v[2] * StatHelper.NormSInv(v[0]);
        }
    }
}
