/*
 * Works out the YIELDMAT spreadsheet function. It reads the settlement, maturity and issue dates,
 * then the rate, the price and an optional basis. It checks them and returns either the annual
 * yield or a calculation error.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the annual yield of a security paying interest at maturity, from its price.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("YieldMat")]
    public class YieldMatFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "YIELDMAT";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 5;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 6;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 5;
        }

        public override object Evaluate(object[] args)
        {
            // maturity and issue start at MinValue because the ?? chain stops at the first failing
            // date, which leaves the later dates unassigned.
            DateTime settlement, maturity = DateTime.MinValue, issue = DateTime.MinValue;
            CalcError error = DateHelper.TryDate(args[0], out settlement) ?? DateHelper.TryDate(args[1], out maturity) ?? DateHelper.TryDate(args[2], out issue);
            if (error != null)
            {
                return error;
            }
            double[] v = { 0, 0, 0 };
            error = CalcHelper.GetNumbers(new object[] { args[3], args[4], args.Length > 5 ? args[5] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            int basis = (int)v[2];
            // Settlement must lie on or after issue and strictly before maturity, and basis must
            // be 0 to 4.
            if (settlement >= maturity || issue > settlement || v[0] < 0 || v[1] < 0 || basis < 0 || basis > 4)
            {
                return CalcError.Number;
            }
            double b = DateHelper.YearDays(settlement, basis);
            double dim = DateHelper.Days(issue, maturity, basis);
            double a = DateHelper.Days(issue, settlement, basis);
            double dsm = dim - a;
            if (v[1] <= 0)
            {
                return CalcError.Number;
            }
            // Example: rate 0.06, price 100, issue equal to settlement, b 360 and dim 180 give a =
            // 0, so the result is (1.03 / 1 - 1) * 360 / 180 = 0.06.
            return ((1 + dim / b * v[0]) / (v[1] / 100 + a / b * v[0]) - 1) * b / dsm;
        }
    }
}
