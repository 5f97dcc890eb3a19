/*
 * Computes PMT by converting the given arguments to numbers in one call. The formula itself is
 * left to FinanceHelper.Pmt, and its result goes through CalcHelper.Result.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the payment per period of a loan or annuity at a fixed rate.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Pmt")]
    public class PmtFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "PMT";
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
        /// Arguments from the third on may be empty; the first two may not.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 1;
        }

        public override object Evaluate(object[] args)
        {
            // Five slots, one per possible argument in order, all starting at 0.
            double[] v = { 0, 0, 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // Any nonzero type becomes 1, so a type of 2 or -1 acts like 1.
            return CalcHelper.Result(FinanceHelper.Pmt(v[0], v[1], v[2], v[3], v[4] != 0 ? 1 : 0));
        }
    }
}
