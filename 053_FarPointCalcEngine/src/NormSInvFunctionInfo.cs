/*
 * Provides the NORMSINV worksheet function, the inverse of NORMSDIST. One numeric argument, a
 * probability, is range-checked and then passed to StatHelper.NormSInv.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the value at which the standard normal distribution reaches a probability.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("NormSInv")]
    public class NormSInvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "NORMSINV";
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
            // Only probabilities strictly between 0 and 1 reach StatHelper.NormSInv. For example,
            // 0, 1 and 1.2 all return CalcError.Number, while 0.5 is passed on.
            return CalcHelper.Number(args[0], p => p <= 0 || p >= 1 ? CalcError.Number : StatHelper.NormSInv(p));
        }
    }
}
