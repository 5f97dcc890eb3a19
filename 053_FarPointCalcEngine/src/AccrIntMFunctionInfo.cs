/*
 * Implements the ACCRINTM worksheet function: Evaluate reads the issue and settlement dates, then
 * rate, par and basis as numbers. It checks their ranges and returns rate times par times the day
 * count between the dates, divided by the year length for the basis. Any error from reading an
 * argument is returned as the result, not thrown.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the interest accrued on a security paying interest at maturity (par 1000 when left out).
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("AccrIntM")]
    public class AccrIntMFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ACCRINTM";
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
                return 5;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Arguments from index 3 on (par and basis) may be missing; issue, settlement and rate
            // must be given.
            return argument > 2;
        }

        public override object Evaluate(object[] args)
        {
            DateTime issue, settlement = DateTime.MinValue;
            // The ?? chain stops at the first bad date, so settlement is read only when issue
            // parsed; settlement is preset so it is definitely assigned when the second call is
            // skipped.
            CalcError error = DateHelper.TryDate(args[0], out issue) ?? DateHelper.TryDate(args[1], out settlement);
            if (error != null)
            {
                return error;
            }
            // Slots for rate, par and basis; the 1000 and 0 are the values used when par or basis
            // is left out.
            double[] v = { 0, 1000, 0 };
            // A four-argument call has no args[4], so absent positions are padded with
            // CalcMissingArgument to keep the three values GetNumbers fills.
            error = CalcHelper.GetNumbers(new object[] { args[2], args.Length > 3 ? args[3] : CalcMissingArgument.Value, args.Length > 4 ? args[4] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            int basis = (int)v[2];
            // The int cast truncates basis before the range check, so 4.7 becomes 4 and passes.
            if (issue >= settlement || v[0] <= 0 || v[1] <= 0 || basis < 0 || basis > 4)
            {
                return CalcError.Number;
            }
            // Example: rate 0.1, par 1000 and a day count of 180 over a 360-day year give 1000 ×
            // 0.1 × 180 / 360 = 50.
            return v[1] * v[0] * DateHelper.Days(issue, settlement, basis) / DateHelper.YearDays(issue, basis);
        }
    }
}
