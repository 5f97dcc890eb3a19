/*
 * Provides the ODDFYIELD worksheet function. It reads four dates (settlement, maturity, issue,
 * first coupon) and five numbers (rate, price, redemption, frequency and an optional basis), then
 * validates their order and ranges. It finds the yield numerically: FinanceHelper.Solve searches
 * for the yield at which OddFPriceFunctionInfo.OddPrice equals the given price.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the yield of a security with an odd first period, from its price.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("OddFYield")]
    public class OddFYieldFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ODDFYIELD";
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
            // The later dates get placeholder values because the ?? chain may skip their TryDate
            // calls. Without a value they would not be definitely assigned.
            DateTime settlement, maturity = DateTime.MinValue, issue = DateTime.MinValue, firstCoupon = DateTime.MinValue;
            // Dates are read left to right, and the first error stops the chain and is returned.
            CalcError error = DateHelper.TryDate(args[0], out settlement) ?? DateHelper.TryDate(args[1], out maturity) ?? DateHelper.TryDate(args[2], out issue) ?? DateHelper.TryDate(args[3], out firstCoupon);
            if (error != null)
            {
                return error;
            }
            // The slots are rate, price, redemption, frequency and basis. Basis defaults to 0 when
            // it is not supplied.
            double[] v = { 0, 0, 0, 1, 0 };
            // A missing basis is passed as CalcMissingArgument.Value, so GetNumbers keeps the
            // default in that slot.
            error = CalcHelper.GetNumbers(new object[] { args[4], args[5], args[6], args[7], args.Length > 8 ? args[8] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            int frequency = (int)v[3], basis = (int)v[4];
            // The dates must run strictly issue < settlement < firstCoupon < maturity. The rate
            // must be at least 0, price and redemption must be positive, frequency must be 1, 2 or
            // 4, and basis must be 0 to 4.
            if (!(issue < settlement && settlement < firstCoupon && firstCoupon < maturity) || v[0] < 0 || v[1] <= 0 || v[2] <= 0 || frequency != 1 && frequency != 2 && frequency != 4 || basis < 0 || basis > 4)
            {
                return CalcError.Number;
            }
            double price = v[1];
            // The lambda is zero when the computed price equals the given price. The search starts
            // from the coupon rate when that is positive, and from 0.05 otherwise.
            return CalcHelper.Result(FinanceHelper.Solve(y => OddFPriceFunctionInfo.OddPrice(settlement, maturity, issue, firstCoupon, v[0], y, v[2], frequency, basis) - price, v[0] > 0 ? v[0] : 0.05));
        }
    }
}
