/*
 * Implements VDB, which reads five to seven arguments (cost, salvage, life, start and end period,
 * an optional factor and an optional no-switch flag), checks them, and sums depreciation period by
 * period over the span from start to end. Each whole period's depreciation is the
 * declining-balance amount, or straight line when that is larger and switching is allowed. It is
 * capped so that book value never drops below salvage, and partial periods at either end count in
 * proportion.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the depreciation of an asset over a span of periods by declining balance, switching to straight line when that is larger unless no_switch is TRUE.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Vdb")]
    public class VdbFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "VDB";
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
                return 7;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 4;
        }

        public override object Evaluate(object[] args)
        {
            // The sixth entry, 2, is the factor the loop uses unless GetNumbers replaces it from a
            // given argument.
            double[] v = { 0, 0, 0, 0, 0, 2 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            double cost = v[0], salvage = v[1], life = v[2], start = v[3], end = v[4], factor = v[5];
            bool noSwitch = false;
            if (CalcHelper.IsGiven(args, 6))
            {
                error = CalcHelper.TryBool(args[6], out noSwitch);
                if (error != null)
                {
                    return error;
                }
            }
            // Among other checks, end may not pass life or come before start; any violation gives
            // CalcError.Number.
            if (cost < 0 || salvage < 0 || life <= 0 || start < 0 || end < start || end > life || factor <= 0)
            {
                return CalcError.Number;
            }
            double value = cost;
            double total = 0;
            // Whole periods run from 0 to the ceiling of end, so an end of 2.5 still visits period
            // 2. Periods before start also run, because the book value must be reduced through
            // them.
            for (int p = 0; p < (int)Math.Ceiling(end); p++)
            {
                double ddb = value * factor / life;
                // Straight line spreads what remains above salvage over the periods still left,
                // life - p.
                double sl = (value - salvage) / (life - p);
                double d = !noSwitch && sl > ddb ? sl : ddb;
                // The result is clamped to the range 0 to (value - salvage), so book value never
                // goes below salvage.
                d = Math.Max(0, Math.Min(d, value - salvage));
                double from = Math.Max(start, p);
                double to = Math.Min(end, p + 1);
                // Only the overlap of the period [p, p+1] with [start, end] counts. Example: cost
                // 1000, salvage 100, life 5, factor 2 gives, in period 0, ddb 400 and sl 180, so d
                // is 400. With start 0.5 and end 1 the total is 400 × 0.5 = 200.
                if (to > from)
                {
                    total += d * (to - from);
                }
                // The whole period's depreciation leaves the book value even when only part of it
                // was counted, so the next period starts from the right balance.
                value -= d;
            }
            return total;
        }
    }
}
