/*
 * Reads the settlement and maturity dates, price, redemption and an optional basis, then
 * annualises the discount (redemption - price) / redemption over the day count between the dates.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the discount rate of a security from its price and redemption value.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Disc")]
    public class DiscFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DISC";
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
            return argument == 4;
        }

        public override object Evaluate(object[] args)
        {
            // maturity is initialised because the ?? below skips its TryDate when settlement
            // fails.
            DateTime settlement, maturity = DateTime.MinValue;
            CalcError error = DateHelper.TryDate(args[0], out settlement) ?? DateHelper.TryDate(args[1], out maturity);
            if (error != null)
            {
                return error;
            }
            double[] v = { 0, 0, 0 };
            // Absent trailing arguments are passed as CalcMissingArgument.Value, and the basis
            // slot then keeps its initial 0.
            error = CalcHelper.GetNumbers(new object[] { args.Length > 2 ? args[2] : CalcMissingArgument.Value, args.Length > 3 ? args[3] : CalcMissingArgument.Value, args.Length > 4 ? args[4] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            // The basis is truncated, so 1.9 is basis 1.
            int basis = (int)v[2];
            if (settlement >= maturity || basis < 0 || basis > 4)
            {
                return CalcError.Number;
            }
            // The year length follows the settlement year under basis 1, and the span uses the
            // same basis rules as DateHelper.Days.
            double yearDays = DateHelper.YearDays(settlement, basis);
            double dsm = DateHelper.Days(settlement, maturity, basis);
            if (v[0] <= 0 || v[1] <= 0)
            {
                return CalcError.Number;
            }
            // Example, basis 0 from 2024-01-15 to 2024-07-15 with price 97.975 and redemption 100:
            // 180 days, so 0.02025 * 360 / 180 = 0.0405.
            return (v[1] - v[0]) / v[1] * yearDays / dsm;
        }
    }
}
