/*
 * Validates cost, salvage, life, period and first-year months, derives a fixed yearly rate from
 * salvage and cost, then steps through the periods, accumulating depreciation until it reaches the
 * requested one.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the fixed-declining balance depreciation of an asset for a period; the first year counts the given months (12 when left out).
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Db")]
    public class DbFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DB";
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
            double[] v = { 0, 0, 0, 0, 12 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // Period and month are truncated, so a period of 2.9 is period 2.
            double cost = v[0], salvage = v[1], life = v[2], period = Math.Truncate(v[3]), month = Math.Truncate(v[4]);
            // period may be life + 1, to hold the months left over from a short first year.
            if (cost < 0 || salvage < 0 || life <= 0 || period <= 0 || month < 1 || month > 12 || period > life + 1)
            {
                return CalcError.Number;
            }
            // The rate is rounded to three decimals: cost 1000, salvage 100 and life 5 give 1 -
            // 0.1^0.2 = 0.369. A zero cost gives rate 0 instead of dividing 0 by 0.
            double rate = cost == 0 ? 0 : Math.Round(1 - Math.Pow(salvage / cost, 1 / life), 3);
            double total = 0;
            // The first period covers only month / 12 of a year: 369 for the example above with 12
            // months.
            double depreciation = cost * rate * month / 12;
            if (period == 1)
            {
                return depreciation;
            }
            total = depreciation;
            for (int p = 2; p <= period; p++)
            {
                // Each later period depreciates the value still remaining, 631 * 0.369 = 232.84
                // for period 2. Period life + 1 takes only the (12 - month) months left over,
                // which gives 0 when month is 12.
                depreciation = p == life + 1 ? (cost - total) * rate * (12 - month) / 12 : (cost - total) * rate;
                total += depreciation;
            }
            return depreciation;
        }
    }
}
