/*
 * Computes PRICE by reading settlement and maturity as dates and converting rate, yield,
 * redemption, frequency and basis as numbers. All of them are validated in one test. The
 * coupon-schedule calculation is left to FinanceHelper.Price, whose result goes through
 * CalcHelper.Result.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the price per 100 face value of a security paying periodic interest.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Price")]
    public class PriceFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "PRICE";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 6;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 7;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 6;
        }

        public override object Evaluate(object[] args)
        {
            // maturity starts at DateTime.MinValue because the ?? chain can skip the call that
            // sets it, and the compiler needs it assigned.
            DateTime settlement, maturity = DateTime.MinValue;
            CalcError error = DateHelper.TryDate(args[0], out settlement) ?? DateHelper.TryDate(args[1], out maturity);
            if (error != null)
            {
                return error;
            }
            double[] v = { 0, 0, 0, 0, 0 };
            // The arguments are repacked so that an absent trailing basis is passed as
            // CalcMissingArgument.Value.
            error = CalcHelper.GetNumbers(new object[] { args.Length > 2 ? args[2] : CalcMissingArgument.Value, args.Length > 3 ? args[3] : CalcMissingArgument.Value, args.Length > 4 ? args[4] : CalcMissingArgument.Value, args.Length > 5 ? args[5] : CalcMissingArgument.Value, args.Length > 6 ? args[6] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            double rate = v[0], yld = v[1], redemption = v[2];
            // The casts truncate, so a frequency of 2.7 becomes 2 and passes, while 3 is rejected.
            int frequency = (int)v[3], basis = (int)v[4];
            // && binds tighter than ||, so the three frequency tests together mean the frequency
            // is not 1, 2 or 4. Settlement must come strictly before maturity and redemption must
            // be strictly positive, while rate and yield may be 0.
            if (settlement >= maturity || rate < 0 || yld < 0 || redemption <= 0 || frequency != 1 && frequency != 2 && frequency != 4 || basis < 0 || basis > 4)
            {
                return CalcError.Number;
            }
            return CalcHelper.Result(FinanceHelper.Price(settlement, maturity, rate, yld, redemption, frequency, basis));
        }
    }
}
