/*
 * Returns the days from settlement to the next coupon date, using a method that depends on the
 * day-count basis.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the days from the settlement date to the next coupon date.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("CoupDaysNC")]
    public class CoupDaysNCFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COUPDAYSNC";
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
                return 4;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Only the fourth argument, basis, may be omitted.
            return argument == 3;
        }

        public override object Evaluate(object[] args)
        {
            DateTime settlement, maturity = DateTime.MinValue;
            int frequency, basis;
            CalcError error = DateHelper.TryCoupon(args, 0, out settlement, out maturity, out frequency, out basis);
            if (error != null)
            {
                return error;
            }
            // The next coupon date is used only on the actual-day path at the end.
            DateTime next = DateHelper.NextCoupon(settlement, maturity, frequency);
            if (basis == 0 || basis == 4)
            {
                // For bases 0 and 4 the result is the period length minus the days already
                // elapsed, so the two parts always add up to COUPDAYS. For example, 180 − 40 gives
                // 140.
                return DateHelper.CouponDays(settlement, maturity, frequency, basis) - DateHelper.Days(DateHelper.PreviousCoupon(settlement, maturity, frequency), settlement, basis);
            }
            // Other bases count the actual calendar days between settlement and the next coupon.
            return (next - settlement).TotalDays;
        }
    }
}
