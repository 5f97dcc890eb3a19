/*
 * Evaluates TBILLEQ from settlement date, maturity date and discount rate. The result is #NUM!
 * unless settlement comes before maturity, maturity falls within one year of settlement, and the
 * rate is positive. Terms of up to 182 days use a simple formula; longer terms solve a quadratic
 * built from the discounted price.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the bond-equivalent yield of a Treasury bill.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("TBillEq")]
    public class TBillEqFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TBILLEQ";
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
            DateTime settlement, maturity = DateTime.MinValue;
            CalcError error = DateHelper.TryDate(args[0], out settlement) ?? DateHelper.TryDate(args[1], out maturity);
            if (error != null)
            {
                return error;
            }
            double[] v = { 0 };
            // The rate goes to GetNumbers as a one-element array, and a missing third value is
            // passed as CalcMissingArgument.Value.
            error = CalcHelper.GetNumbers(new object[] { args.Length > 2 ? args[2] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            if (settlement >= maturity || maturity > settlement.AddYears(1) || v[0] <= 0)
            {
                return CalcError.Number;
            }
            double dsm = (maturity - settlement).TotalDays;
            if (dsm <= 182)
            {
                // For rate 0.05 over 90 days: 365 * 0.05 / (360 - 4.5) = 18.25 / 355.5, about
                // 0.0513.
                return 365 * v[0] / (360 - v[0] * dsm);
            }
            double price = 100 * (1 - v[0] * dsm / 360);
            double b = dsm / 365;
            return (-2 * b + 2 * Math.Sqrt(b * b - (2 * b - 1) * (1 - 100 / price))) / (2 * b - 1);
        }
    }
}
