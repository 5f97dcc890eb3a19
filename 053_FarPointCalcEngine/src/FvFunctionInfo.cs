/*
 * Computes the FV worksheet function: it reads up to five numeric arguments and returns the first
 * conversion error if there is one. Otherwise it passes them to FinanceHelper.Fv, with the fifth
 * argument reduced to a 0/1 payment-timing flag.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the future value of an investment of equal payments at a fixed rate.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Fv")]
    public class FvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FV";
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
                return 5;
            }
        }

        /// <summary>
        /// Indexes above 1 may be left empty; the first two must be given.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 1;
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0, 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // Any nonzero fifth value counts as 1, so 2 or -1 give the same result as 1.
            return CalcHelper.Result(FinanceHelper.Fv(v[0], v[1], v[2], v[3], v[4] != 0 ? 1 : 0));
        }
    }
}
