/*
 * Computes the ISPMT result from four numbers read by position with CalcHelper.GetNumbers, which
 * hands back its conversion error as the result if any argument fails.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the interest paid in a period of a loan repaid in equal principal parts.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Ispmt")]
    public class IspmtFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ISPMT";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 4;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 4;
            }
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // With v = {0.1, 1, 4, 1000} the result is 1000 * 0.1 * (1/4 - 1) = -75, which is the
            // rate in v[0] times the share of v[3] still owed after v[1] of v[2] periods, given as
            // a negative amount.
            return v[3] * v[0] * (v[1] / v[2] - 1);
        }
    }
}
