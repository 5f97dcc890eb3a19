/*
 * Implements RATE by solving pv*(1+r)^nper + pmt*(1+r*type)*((1+r)^nper-1)/r + fv = 0 for r with
 * FinanceHelper.Solve, starting from the guess.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the interest rate per period of an annuity, found by iteration from a guess (10% when left out).
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Rate")]
    public class RateFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "RATE";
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
                return 6;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Arguments from index 3 on (fv, type, guess) may be left out.
            return argument > 2;
        }

        public override object Evaluate(object[] args)
        {
            // Defaults in argument order: nper, pmt, pv, fv, type, and then 0.1 as the guess.
            double[] v = { 0, 0, 0, 0, 0, 0.1 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // Any nonzero type counts as 1, which means payments at the start of each period.
            double nper = v[0], pmt = v[1], pv = v[2], fv = v[3], type = v[4] != 0 ? 1 : 0;
            // At r = 0 the factor ((1+r)^nper-1)/r is replaced by its limit nper, which avoids a
            // division by zero.
            double rate = FinanceHelper.Solve(r => r == 0 ? pv + pmt * nper + fv : pv * Math.Pow(1 + r, nper) + pmt * (1 + r * type) * (Math.Pow(1 + r, nper) - 1) / r + fv, v[5]);
            return CalcHelper.Result(rate);
        }
    }
}
