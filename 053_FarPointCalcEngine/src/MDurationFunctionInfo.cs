/*
 * Implements MDURATION by reading two dates and four numbers and checking their ranges. The
 * duration from FinanceHelper.Duration is then divided by one plus the yield per period. The dates
 * are converted first, so a date error is returned ahead of any number error.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the modified duration of a security paying periodic interest.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("MDuration")]
    public class MDurationFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MDURATION";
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
            // maturity is preset because the ?? chain skips its TryDate call when settlement
            // fails, and C# requires it to be definitely assigned.
            DateTime settlement, maturity = DateTime.MinValue;
            CalcError error = DateHelper.TryDate(args[0], out settlement) ?? DateHelper.TryDate(args[1], out maturity);
            if (error != null)
            {
                return error;
            }
            double[] v = { 0, 0, 0, 0 };
            // Absent trailing positions are filled with CalcMissingArgument.Value, so GetNumbers
            // always sees four entries, and a left-out basis reaches it as a missing value.
            error = CalcHelper.GetNumbers(new object[] { args.Length > 2 ? args[2] : CalcMissingArgument.Value, args.Length > 3 ? args[3] : CalcMissingArgument.Value, args.Length > 4 ? args[4] : CalcMissingArgument.Value, args.Length > 5 ? args[5] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            double coupon = v[0], yld = v[1];
            // Frequency and basis are truncated toward zero, so 2.9 counts as 2.
            int frequency = (int)v[2], basis = (int)v[3];
            // Settlement must come before maturity, coupon and yield must be non-negative,
            // frequency must be 1, 2 or 4, and basis must lie from 0 to 4; anything else gives
            // #NUM!.
            if (settlement >= maturity || coupon < 0 || yld < 0 || frequency != 1 && frequency != 2 && frequency != 4 || basis < 0 || basis > 4)
            {
                return CalcError.Number;
            }
            // The duration is divided by 1 + yld / frequency: a duration of 4 at yield 0.08 with
            // frequency 2 gives 4 / 1.04, about 3.846.
            return FinanceHelper.Duration(settlement, maturity, coupon, yld, frequency, basis) / (1 + yld / frequency);
        }
    }
}
