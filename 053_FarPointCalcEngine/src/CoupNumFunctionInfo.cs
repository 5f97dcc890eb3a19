/*
 * Returns how many coupons fall due from settlement to maturity.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the number of coupons payable between the settlement and the maturity date.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("CoupNum")]
    public class CoupNumFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COUPNUM";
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
            // Only the fourth argument, basis, may be omitted; the coupon count does not use it.
            return argument == 3;
        }

        public override object Evaluate(object[] args)
        {
            DateTime settlement, maturity = DateTime.MinValue;
            int frequency, basis;
            // TryCoupon is still called with all four arguments so that bad input gives the same
            // errors as the other coupon functions.
            CalcError error = DateHelper.TryCoupon(args, 0, out settlement, out maturity, out frequency, out basis);
            if (error != null)
            {
                return error;
            }
            // The integer count is turned into a double, like other formula numbers.
            return (double)DateHelper.CouponCount(settlement, maturity, frequency);
        }
    }
}
