/*
 * Sums the principal repaid in each period from start through end. It computes the level payment
 * with FinanceHelper.Pmt and subtracts each period's interest from FinanceHelper.Ipmt, taking the
 * same arguments and range checks as CUMIPMT.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the principal repaid on a loan between two periods.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("CumPrinc")]
    public class CumPrincFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CUMPRINC";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 6;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 6;
            }
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0, 0, 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            double rate = v[0], nper = v[1], pv = v[2], start = v[3], end = v[4], type = v[5];
            // Out-of-range arguments give #NUM!: positive rate, nper and pv, 1 ≤ start ≤ end ≤
            // nper, and type 0 or 1.
            if (rate <= 0 || nper <= 0 || pv <= 0 || start < 1 || end < start || end > nper || type != 0 && type != 1)
            {
                return CalcError.Number;
            }
            // The payment is the same every period, so it is computed once outside the loop.
            double pmt = FinanceHelper.Pmt(rate, nper, pv, 0, type);
            double sum = 0;
            // Period numbers start at the ceiling of start, so start 2.2 with end 4 covers periods
            // 3 and 4.
            for (double p = Math.Ceiling(start); p <= end; p++)
            {
                sum += pmt - FinanceHelper.Ipmt(rate, p, nper, pv, 0, type);
            }
            return sum;
        }
    }
}
