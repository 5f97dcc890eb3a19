/*
 * ACCRINT for the calc engine: it reads three dates and four numbers and returns par times rate
 * times the year fraction from issue to settlement under the basis, or the first error met.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the interest accrued on a security paying periodic interest, from the issue to the settlement date.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("AccrInt")]
    public class AccrIntFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ACCRINT";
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
                return 8;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 3;
        }

        public override object Evaluate(object[] args)
        {
            DateTime issue, first = DateTime.MinValue, settlement = DateTime.MinValue;
            // The ?? chain stops at the first bad date; the first-interest date is checked but
            // does not enter the result.
            CalcError error = DateHelper.TryDate(args[0], out issue) ?? DateHelper.TryDate(args[1], out first) ?? DateHelper.TryDate(args[2], out settlement);
            if (error != null)
            {
                return error;
            }
            // v holds rate, par, frequency and basis, starting at 0, 1000, 1 and 0.
            double[] v = { 0, 1000, 1, 0 };
            error = CalcHelper.GetNumbers(new object[] { args[3], args[4], args[5], args.Length > 6 ? args[6] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            // The casts drop fractions, so a frequency of 2.7 counts as 2.
            int frequency = (int)v[2], basis = (int)v[3];
            if (issue >= settlement || v[0] <= 0 || v[1] <= 0 || frequency != 1 && frequency != 2 && frequency != 4 || basis < 0 || basis > 4)
            {
                return CalcError.Number;
            }
            // Example: rate 0.08, par 1000 and a year fraction of 0.5 give 40.
            return v[1] * v[0] * DateHelper.YearFraction(issue, settlement, basis);
        }
    }
}
