/*
 * Computes ODDFPRICE: Evaluate reads four dates and five numbers, returns the first conversion
 * error or #NUM! for out-of-range values, and passes the rest to OddPrice. OddPrice sums the
 * discounted odd first coupon, the regular coupons and the redemption, then subtracts the interest
 * accrued before settlement.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the price per 100 face value of a security with an odd (short or long) first period.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("OddFPrice")]
    public class OddFPriceFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ODDFPRICE";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 8;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 9;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 8;
        }

        public override object Evaluate(object[] args)
        {
            // The three later dates start at MinValue because the ?? chain stops at the first
            // failing TryDate, so their out calls may never run.
            DateTime settlement, maturity = DateTime.MinValue, issue = DateTime.MinValue, firstCoupon = DateTime.MinValue;
            CalcError error = DateHelper.TryDate(args[0], out settlement) ?? DateHelper.TryDate(args[1], out maturity) ?? DateHelper.TryDate(args[2], out issue) ?? DateHelper.TryDate(args[3], out firstCoupon);
            if (error != null)
            {
                return error;
            }
            double[] v = { 0, 0, 0, 1, 0 };
            // With no ninth argument the basis slot gets the missing-argument marker, matching
            // AcceptsMissingArgument for index 8.
            error = CalcHelper.GetNumbers(new object[] { args[4], args[5], args[6], args[7], args.Length > 8 ? args[8] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            // The casts truncate: a frequency of 2.9 becomes 2 and passes the check.
            int frequency = (int)v[3], basis = (int)v[4];
            if (!(issue < settlement && settlement < firstCoupon && firstCoupon < maturity) || v[0] < 0 || v[1] < 0 || v[2] <= 0 || frequency != 1 && frequency != 2 && frequency != 4 || basis < 0 || basis > 4)
            {
                return CalcError.Number;
            }
            return CalcHelper.Result(OddPrice(settlement, maturity, issue, firstCoupon, v[0], v[1], v[2], frequency, basis));
        }

        /// <summary>
        /// Discounts the regular coupons from the first coupon date to maturity and the odd first
        /// coupon, prorated by the days from issue to the first coupon, back to the settlement date;
        /// less the interest accrued from issue to settlement.
        /// </summary>
        internal static double OddPrice(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double yld, double redemption, int frequency, int basis)
        {
            // Every day count below is divided by e, so dfc/e, t0 and a/e are fractions of one
            // coupon period.
            double e = DateHelper.CouponDays(firstCoupon, maturity, frequency, basis);
            // Coupon per period on 100 face: rate 0.08 with frequency 2 gives 4; yld 0.06 then
            // makes y 1.03.
            double coupon = 100 * rate / frequency;
            double y = 1 + yld / frequency;
            int n = DateHelper.CouponCount(firstCoupon, maturity, frequency);
            double dfc = DateHelper.Days(issue, firstCoupon, basis);
            double dsc = DateHelper.Days(settlement, firstCoupon, basis);
            double a = DateHelper.Days(issue, settlement, basis);
            double t0 = dsc / e;
            // The odd first coupon is the regular coupon scaled by dfc/e and discounted t0
            // periods; dsc 90 with e 180 makes t0 0.5.
            double price = coupon * dfc / e / Math.Pow(y, t0);
            for (int k = 1; k <= n; k++)
            {
                price += coupon / Math.Pow(y, t0 + k);
            }
            price += redemption / Math.Pow(y, t0 + n);
            // Interest accrued from issue to settlement at the same coupon is taken off the
            // discounted sum.
            return price - coupon * a / e;
        }
    }
}
