/*
 * Provides the NORMSDIST worksheet function. Its one argument goes through CalcHelper.Number,
 * which applies StatHelper.NormSDist to the numeric value. The result is the probability that a
 * standard normal variable is at most that value.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the cumulative standard normal distribution.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("NormSDist")]
    public class NormSDistFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "NORMSDIST";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 1;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 1;
            }
        }

        public override object Evaluate(object[] args)
        {
            // The lambda only ever sees a number, because CalcHelper.Number handles converting the
            // argument before the lambda is called.
            return CalcHelper.Number(args[0], z => StatHelper.NormSDist(z));
        }
    }
}
