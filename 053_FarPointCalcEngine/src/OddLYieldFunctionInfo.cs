/*
 * Provides the ODDLYIELD worksheet function. It takes the same dates and numbers as ODDLPRICE,
 * with a price in place of the yield. It computes the yield in closed form by inverting the
 * single-period discounting that ODDLPRICE uses, so no numeric search is needed.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the yield of a security with an odd last period, from its price.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("OddLYield")]
    public class OddLYieldFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ODDLYIELD";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 7;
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
            return argument == 7;
        }

        public override object Evaluate(object[] args)
        {
            // These dates start at DateTime.MinValue because the ?? chain may not run their
            // TryDate calls.
            DateTime settlement, maturity = DateTime.MinValue, lastInterest = DateTime.MinValue;
            CalcError error = DateHelper.TryDate(args[0], out settlement) ?? DateHelper.TryDate(args[1], out maturity) ?? DateHelper.TryDate(args[2], out lastInterest);
            if (error != null)
            {
                return error;
            }
            double[] v = { 0, 0, 0, 1, 0 };
            // The slots are rate, price, redemption, frequency and basis. When basis is not
            // supplied, the default 0 stays.
            error = CalcHelper.GetNumbers(new object[] { args[3], args[4], args[5], args[6], args.Length > 7 ? args[7] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            int frequency = (int)v[3], basis = (int)v[4];
            // The price must be strictly positive, so the dirty price below is above zero before
            // it is used as a divisor.
            if (!(lastInterest < settlement && settlement < maturity) || v[0] < 0 || v[1] <= 0 || v[2] <= 0 || frequency != 1 && frequency != 2 && frequency != 4 || basis < 0 || basis > 4)
            {
                return CalcError.Number;
            }
            double yearDays = DateHelper.YearDays(settlement, basis);
            double nc = DateHelper.Days(lastInterest, maturity, basis);
            double a = DateHelper.Days(lastInterest, settlement, basis);
            // dsc is the number of days from settlement to maturity, over which the yield is
            // earned.
            double dsc = nc - a;
            double coupon = 100 * v[0];
            double payment = v[2] + coupon * nc / yearDays;
            // The dirty price adds the interest accrued from the last interest date to settlement
            // onto the quoted price.
            double dirty = v[1] + coupon * a / yearDays;
            // This is the simple return on the dirty price, annualised. For example, with a
            // 360-day year, nc 180, a 60 and rate 0.06, a price of 100.3115 gives a dirty price of
            // 101.3115. The yield is then (103 − 101.3115) / 101.3115 × 360/120 = 0.05.
            return (payment - dirty) / dirty * yearDays / dsc;
        }
    }
}
