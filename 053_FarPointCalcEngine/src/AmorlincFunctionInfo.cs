/*
 * Implements AMORLINC. After reading and validating the same arguments as AMORDEGRC, it charges
 * cost × rate per period, prorating period 0 by the year fraction between purchase and the end of
 * the first period. Charging stops once the value reaches salvage.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the linear depreciation of an asset for an accounting period, the first period prorated.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Amorlinc")]
    public class AmorlincFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "AMORLINC";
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
            // Only basis (index 6) may be missing.
            return argument == 6;
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0, 0, 0, 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            double cost = v[0], salvage = v[3], period = Math.Truncate(v[4]), rate = v[5];
            int basis = (int)v[6];
            DateTime purchased, first = DateTime.MinValue;
            error = DateHelper.TryDate(args[1], out purchased) ?? DateHelper.TryDate(args[2], out first);
            if (error != null)
            {
                return error;
            }
            if (cost < 0 || salvage < 0 || salvage > cost || rate <= 0 || period < 0 || basis < 0 || basis > 4 || basis == 2)
            {
                return CalcError.Number;
            }
            double firstFraction = DateHelper.YearFraction(purchased, first, basis);
            double life = 1 / rate;
            double yearly = cost * rate;
            double value = cost;
            double depreciation = 0;
            // The loop runs for periods 0 through period and keeps only the last charge; value
            // carries the remaining book value from pass to pass.
            for (int p = 0; p <= period; p++)
            {
                // Example: cost 1000, rate 0.2 and fraction 0.25 charge 50 in period 0 and 200 in
                // each later period.
                depreciation = p == 0 ? yearly * firstFraction : yearly;
                // Each charge is capped at value − salvage and floored at 0, so once salvage is
                // reached the result is 0.
                depreciation = Math.Max(0, Math.Min(depreciation, value - salvage));
                value -= depreciation;
            }
            return depreciation;
        }
    }
}
