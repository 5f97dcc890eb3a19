/*
 * Works out TBILLYIELD: it reads the settlement and maturity dates, then the price, and returns
 * the first error met. It rejects bad date order, terms over a year and prices that are not
 * positive. The yield is the discount over the price, scaled to a 360-day year over the actual
 * days held.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the yield of a Treasury bill from its price.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("TBillYield")]
    public class TBillYieldFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TBILLYIELD";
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
                return 3;
            }
        }

        public override object Evaluate(object[] args)
        {
            // maturity gets a value here because the second TryDate runs only when the first one
            // returns null.
            DateTime settlement, maturity = DateTime.MinValue;
            CalcError error = DateHelper.TryDate(args[0], out settlement) ?? DateHelper.TryDate(args[1], out maturity);
            if (error != null)
            {
                return error;
            }
            double[] v = { 0 };
            error = CalcHelper.GetNumbers(new object[] { args.Length > 2 ? args[2] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            // Settlement must come before maturity, and maturity may be at most one calendar year
            // after settlement.
            if (settlement >= maturity || maturity > settlement.AddYears(1) || v[0] <= 0)
            {
                return CalcError.Number;
            }
            double dsm = (maturity - settlement).TotalDays;
            // Example: price 98 held for 90 days gives (100 - 98) / 98 * 360 / 90, about 0.0816.
            return (100 - v[0]) / v[0] * 360 / dsm;
        }
    }
}
