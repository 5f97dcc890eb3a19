/*
 * Returns the serial date number of the first coupon date after settlement.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the coupon date after the settlement date.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("CoupNCD")]
    public class CoupNCDFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COUPNCD";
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
            // Only the fourth argument, basis, may be omitted; the next coupon date does not
            // depend on it.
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
            // DateHelper.Serial turns the DateTime into the spreadsheet serial number that the
            // formula returns.
            return DateHelper.Serial(DateHelper.NextCoupon(settlement, maturity, frequency));
        }
    }
}
