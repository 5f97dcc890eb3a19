/*
 * Computes PV by converting up to five arguments to numbers in one call. The formula is left to
 * FinanceHelper.Pv, and its result goes through CalcHelper.Result.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the present value of a series of equal payments at a fixed rate.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Pv")]
    public class PvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "PV";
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
            double[] v = { 0, 0, 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // Any nonzero type becomes 1, so 2 or -1 act like 1. An error from GetNumbers has
            // already returned before this call.
            return CalcHelper.Result(FinanceHelper.Pv(v[0], v[1], v[2], v[3], v[4] != 0 ? 1 : 0));
        }
    }
}
